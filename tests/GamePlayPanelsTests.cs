using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    /// <summary>The GamePlay scene's HUD panels, called as the game controller calls them.</summary>
    public class GamePlayPanelsTests
    {
        private static ActionInfo Action(ActionType type, int amount)
        {
            return new ActionInfo { ActionType = type, Amount = amount };
        }

        private static string Sprite(World world, string path)
        {
            Image image = world.Get<Image>(path);
            return image.enabled && image.sprite != null ? image.sprite.name : null;
        }

        [Fact]
        public void ChoicePanelsReportTheChoiceAndClose()
        {
            using (var world = new World("GamePlay"))
            {
                var chosen = new List<object>();
                ChooseActionsPanel actions = world.Get<ChooseActionsPanel>("Canvas/Choose Actions Panel");
                actions.OnActionsSetSelected += id => chosen.Add(id);
                actions.ShowWindowAndSetupActionsToChoose(new List<List<ActionInfo>>
                {
                    new List<ActionInfo> { Action(ActionType.PlaceNewArmies, 3) },
                    new List<ActionInfo> { Action(ActionType.BuildCity, 1) }
                });
                Driver.RunFrame();
                Assert.False(world.Visible("Choose Actions Panel/Actions Set 3"));
                Assert.Equal("action_BuildCity", Sprite(world, "Actions Set 2/Action/Card"));
                world.Click("Choose Actions Panel/Actions Set 2");
                Assert.False(world.Visible("Canvas/Choose Actions Panel"));

                var players = new[] { "Ann", "Bob", "Cid" }.Select((name, i) => new PlayerInfo { ID = i, Name = name, PlayerColor = PlayerInfo.GetPlayerColorFromIndex(i) }).ToArray();
                ChoosePlayerPanel choosePlayer = world.Get<ChoosePlayerPanel>("Canvas/Choose Player Panel");
                choosePlayer.OnPlayerSelected += id => chosen.Add(id);
                choosePlayer.ShowWindowAndSetupPlayersToChoose(new List<int> { 0, 2 }, players);
                Driver.RunFrame();
                Assert.False(world.Visible("Choose Player Panel/Players/Player 2"));
                Assert.Equal("Cid", world.Get<Text>("Players/Player 3/Name").text);
                Assert.Equal(2, world.Get<GridLayoutGroup>("Choose Player Panel/Players").constraintCount);
                world.Click("Choose Player Panel/Players/Player 3");
                Assert.False(choosePlayer.IsVisbile);
                Assert.False(Driver.Click(world.Find("Choose Player Panel/Players/Player 1")));

                ConfirmPassPanel confirmPass = world.Get<ConfirmPassPanel>("Canvas/Confirm Pass Panel");
                confirmPass.OnUserSelectPassConfirmationOption += pass => chosen.Add(pass);
                confirmPass.ShowWindow();
                world.Click("Confirm Pass Panel/No Button");
                confirmPass.ShowWindow();
                world.Click("Confirm Pass Panel/Yes Button");
                Assert.False(confirmPass.IsWindowVisbile);
                Assert.Equal(new object[] { 1, 2, false, true }, chosen);
            }
        }

        [Fact]
        public void GameplayMenuRaisesEachButtonsEventAndCloses()
        {
            using (var world = new World("GamePlay"))
            {
                PopUpGameplayMenu menu = PopUpGameplayMenu.Instance;
                var raised = new List<string>();
                menu.OnBackToMenuClicked += s => raised.Add("menu");
                menu.OnRestartGameClicked += s => raised.Add("restart");
                menu.OnSurrenderClicked += s => raised.Add("surrender");
                menu.OnReplayClicked += s => raised.Add("replay");
                menu.OnHelpClicked += s => raised.Add("help");
                menu.OnSettingsClicked += s => raised.Add("settings");
                foreach (string button in new[] { "Main menu", "Start again", "Surrender", "Replay", "Help", "Settings" })
                {
                    menu.Show(false, true, true);
                    world.Click("PopUp Gameplay Menu/" + button + " Button");
                    Assert.False(menu.IsVisbile);
                }
                menu.Show(true, false, true);
                Driver.RunFrame();
                Assert.False(world.Visible("PopUp Gameplay Menu/Start again Button"));
                world.Click("PopUp Gameplay Menu/Replay Button");
                world.Click("PopUp Gameplay Menu/Close Button");
                Assert.False(menu.IsVisbile);
                Assert.Equal(new[] { "menu", "restart", "surrender", "replay", "help", "settings" }, raised);
            }
        }

        [Fact]
        public void ExtraActionsShowTheirPaymentAndTheChooserIsNamed()
        {
            using (var world = new World("GamePlay"))
            {
                world.Find("Canvas/Extra Cards Anchor/Extra Cards").SetActive(true);
                ExtraActionsSetView extra = world.Get<ExtraActionsSetView>("Extra Cards");
                extra.Setup(new List<ActionInfo> { Action(ActionType.PlaceNewArmies, 2), Action(ActionType.MoveArmiesOverWater, 1) }, 2, true);
                Driver.RunSeconds(1f);
                Assert.Equal("action_MoveArmiesOverWater", Sprite(world, "Extra Cards/Action 2/Card"));
                Assert.Equal("card_red_glow", Sprite(world, "Extra Cards/Action 1/Unaffordable Glow"));
                Assert.Equal("coin_value2", Sprite(world, "Extra Cards/Cost Icon/Value"));
                Assert.Equal(1f, world.Get<Image>("Cost Icon/Red Glow").color.a);
                Assert.Equal("<b>Additional payment</b>", world.Get<Text>("Extra Cards/Extra Payment").text);

                extra.Setup(new List<ActionInfo> { Action(ActionType.BuildCity, 1) }, 0, false);
                Driver.RunSeconds(1f);
                Assert.False(world.Visible("Extra Cards/Action 2"));
                Assert.False(world.Visible("Extra Cards/Cost Icon"));
                Assert.Null(Sprite(world, "Extra Cards/Action 1/Unaffordable Glow"));

                SelectFirstPlayerControlsPanel chooser = world.Get<SelectFirstPlayerControlsPanel>("Canvas/Select First Player Panel");
                var ann = new PlayerInfo { ID = 0, Name = "Ann" };
                chooser.Setup(ann, true);
                Assert.Equal("Ann, choose the player who starts.", world.Get<Text>("Select First Player Panel/Label").text);
                chooser.Setup(ann, false);
                Assert.Equal("Ann is choosing the player who starts.", world.Get<Text>("Select First Player Panel/Label").text);
                chooser.Setup(null, false);
                Assert.False(world.Visible("Canvas/Select First Player Panel"));
            }
        }
    }
}
