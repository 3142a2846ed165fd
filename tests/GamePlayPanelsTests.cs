/*
 * Drives the GamePlay HUD panels through their public methods, then reads back what a player would
 * see: the active texts and shown sprite names under a panel, joined into one string, and a
 * panel's anchored position as one number. The first test works on a game from BoardTests.Game and
 * moves from the bid results, through the current player panel, to the expected actions panel. The
 * second loads the GamePlay scene and collects every choice event into one list, so the order of
 * the answers can be checked at once. Driver.RunFrame and RunSeconds advance the scene so that
 * animations settle before each reading.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Host;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    /// <summary>The GamePlay scene's HUD panels, called as the game controller calls them.</summary>
    public class GamePlayPanelsTests
    {
        private static List<ActionInfo> Actions(params ActionType[] types)
        {
            // Every action gets an amount of 1 except PlaceNewArmies, which gets 3. For example,
            // Actions(PlaceNewArmies, BuildCity) yields amounts 3 and 1, and the panels print
            // these after each action sprite.
            return types.Select(type => new ActionInfo { ActionType = type, Amount = type == ActionType.PlaceNewArmies ? 3 : 1 }).ToList();
        }

        /// <summary>
        /// A shared four-action turn. The expected actions panel lists only the first three of
        /// these, as the assertion after ShowAndSetupWindow shows.
        /// </summary>
        private static readonly List<ActionInfo> turn = Actions(ActionType.PlaceNewArmies, ActionType.BuildCity, ActionType.MoveArmiesOverWater, ActionType.DecideIfClaimBuilders);

        // What a person sees under an object: its active texts and the sprites of its shown images, in order.
        private static string Shown(World world, string path)
        {
            // A Text component wins over an Image on the same object, so an object with an empty
            // Text is dropped by the final filter even if it also has an image. Images that are
            // disabled, or have no sprite, add nothing.
            return string.Join(" ", Show.Descendants(world.Find(path)).Where(go => go.activeInHierarchy)
                .Select(go => go.GetComponent<Text>()?.text ?? (go.GetComponent<Image>()?.enabled == true ? go.GetComponent<Image>().sprite?.name : null)).Where(s => !string.IsNullOrEmpty(s)));
        }

        private static float Position(World world, string path)
        {
            // x and y are added so that one number tracks a panel whichever axis it slides on. 0
            // is the resting place checked below, while -10 and 210 are the shown and closed
            // places of the expected actions panel.
            Vector2 position = ((RectTransform)world.Find(path).transform).anchoredPosition;
            return position.x + position.y;
        }

        [Fact]
        public void BidResultsCurrentPlayerAndExpectedActionsShowTheGame()
        {
            using (var world = BoardTests.Game())
            {
                EndBidWindow endBid = world.Get<EndBidWindow>("Canvas/End Bid Window");
                endBid.PresentBidResults();
                Driver.RunFrame();
                // Each row reads place, crest sprite, name and two numbers, in place order: Cid
                // first, Ann second, Bob third.
                Assert.Equal("1 crest_Green Cid 4 -4 2 crest_Blue Ann 2 0 3 crest_Red Bob 0 0", Shown(world, "End Bid Window/Players"));
                world.Click("End Bid Window/OK Button");
                Assert.False(endBid.IsWindowVisbile);

                PlayerInfo ann = GameState.GameStateInstance.CurrentPlayer;
                // With all 3 cities and 18 troops placed, the counters read 3/3 and 18/18, and
                // each counter shows a red_glow image, as the next assertion expects.
                ann.TroopsOnBoardNumber = 18;
                ann.CitiesOnBoardNumber = 3;
                CurrentPlayerPanel current = world.Get<CurrentPlayerPanel>("Current Player Panel");
                current.Refresh();
                Driver.RunSeconds(1f);
                Assert.Equal((0f, "player_icon_Blue crest_Blue Ann red_glow 3/3 red_glow 18/18 red_glow 0"), (Position(world, "Current Player Panel"), Shown(world, "Current Player Panel")));
                int iconClicks = 0;
                current.OnPlayerIconClicked += sender => iconClicks++;
                world.Click("Current Player Panel/Player Icon Button");
                Assert.Equal(1, iconClicks);
                current.SwitchToPlayer(GameState.GameStateInstance.Players[1]);
                // Fifteen frames in, the panel has slid out past -200. A further second brings it
                // back to 0, showing the new player.
                Driver.RunFrames(15);
                Assert.True(Position(world, "Current Player Panel") < -200f);
                Driver.RunSeconds(1f);
                Assert.Equal((0f, "player_icon_Red crest_Red Bob 1/3 2/18 5"), (Position(world, "Current Player Panel"), Shown(world, "Current Player Panel")));
                // Switching to null and then refreshing must still leave the panel at its resting
                // place.
                current.SwitchToPlayer(null);
                Driver.RunSeconds(1f);
                current.Refresh();
                Driver.RunSeconds(1f);
                Assert.Equal(0f, Position(world, "Current Player Panel"));

                ExpectedActionsPanel expected = world.Get<ExpectedActionsPanel>("Expected Actions Panel");
                expected.ShowAndSetupWindow(turn, PlayerColor.Blue, true);
                Driver.RunSeconds(1f);
                Assert.Equal("action_PlaceNewArmies 3 card_red_glow action_BuildCity 1 card_red_glow action_MoveArmiesOverWater 1", Shown(world, "Expected Actions Panel/Actions"));
                Assert.Equal(-10f, Position(world, "Expected Actions Panel"));
                // Of these five actions, DecideIfClaimBuilders is not listed, so four BuildCity
                // cards remain.
                expected.SetupWindow(Actions(ActionType.BuildCity, ActionType.BuildCity, ActionType.BuildCity, ActionType.DecideIfClaimBuilders, ActionType.BuildCity), PlayerColor.Blue, true);
                Driver.RunSeconds(1f);
                Assert.Equal(string.Join(" ", Enumerable.Repeat("action_BuildCity 1 card_red_glow", 4)), Shown(world, "Expected Actions Panel/Actions"));
                expected.CloseWindow();
                Driver.RunSeconds(1f);
                // CloseWindow slides the panel out to 210.
                Assert.Equal(210f, Position(world, "Expected Actions Panel"));
            }
        }

        [Fact]
        public void ChoicePanelsMenuExtraActionsAndFirstPlayerChooser()
        {
            using (var world = new World("GamePlay"))
            {
                // Events from three panels and the menu all append to this one list, so the final
                // order proves which handler fired for which click.
                var chosen = new List<object>();
                ChooseActionsPanel actions = world.Get<ChooseActionsPanel>("Canvas/Choose Actions Panel");
                actions.OnActionsSetSelected += id => chosen.Add(id);
                actions.ShowWindowAndSetupActionsToChoose(new List<List<ActionInfo>> { Actions(ActionType.PlaceNewArmies), Actions(ActionType.BuildCity) });
                Driver.RunFrame();
                Assert.Equal("Choose your actions action_PlaceNewArmies 3 action_BuildCity 1", Shown(world, "Canvas/Choose Actions Panel"));
                // Clicking the second set reports 1, the first value asserted below.
                world.Click("Choose Actions Panel/Actions Set 2");

                var players = new[] { "Ann", "Bob", "Cid" }.Select((name, i) => new PlayerInfo { ID = i, Name = name, PlayerColor = PlayerInfo.GetPlayerColorFromIndex(i) }).ToArray();
                ChoosePlayerPanel choosePlayer = world.Get<ChoosePlayerPanel>("Canvas/Choose Player Panel");
                choosePlayer.OnPlayerSelected += id => chosen.Add(id);
                // Only the players with IDs 0 and 2 are offered. Clicking the Player 3 slot
                // reports ID 2, which is Cid.
                choosePlayer.ShowWindowAndSetupPlayersToChoose(new List<int> { 0, 2 }, players);
                Driver.RunFrame();
                Assert.Equal("player_icon_Blue Ann player_icon_Green Cid", Shown(world, "Choose Player Panel/Players"));
                world.Click("Choose Player Panel/Players/Player 3");

                ConfirmPassPanel confirmPass = world.Get<ConfirmPassPanel>("Canvas/Confirm Pass Panel");
                confirmPass.OnUserSelectPassConfirmationOption += pass => chosen.Add(pass);
                confirmPass.ShowWindow();
                world.Click("Confirm Pass Panel/No Button");
                confirmPass.ShowWindow();
                world.Click("Confirm Pass Panel/Yes Button");
                // The list holds 1 from the actions set, 2 from the player, then false for No and
                // true for Yes. Each answer also hides its panel.
                Assert.Equal(new object[] { 1, 2, false, true }, chosen);
                Assert.False(world.Visible("Canvas/Choose Actions Panel") || choosePlayer.IsVisbile || confirmPass.IsWindowVisbile);

                PopUpGameplayMenu menu = PopUpGameplayMenu.Instance;
                // Every event of the menu, whatever its name, gets the same handler that adds its
                // argument to the list, so each button click is counted once.
                foreach (var buttonEvent in typeof(PopUpGameplayMenu).GetEvents())
                {
                    buttonEvent.AddEventHandler(menu, new PopUpGameplayMenu.OnGameplayMenuButtonClickedHandler(chosen.Add));
                }
                foreach (string button in new[] { "Main menu", "Start again", "Surrender", "Replay", "Help", "Settings" })
                {
                    menu.Show(false, true, true);
                    world.Click("PopUp Gameplay Menu/" + button + " Button");
                    Assert.False(menu.IsVisbile);
                }
                // Four earlier answers plus one per menu button: 4 + 6 = 10.
                Assert.Equal(10, chosen.Count);

                // The Extra Cards object is switched on by hand before it is set up.
                world.Find("Canvas/Extra Cards Anchor/Extra Cards").SetActive(true);
                ExtraActionsSetView extra = world.Get<ExtraActionsSetView>("Extra Cards");
                // A cost of 2 with the flag set shows a coin with coin_value2 and a fully opaque
                // red glow on the cost icon. The second Setup, with 0 and false, shows neither the
                // coin nor the glow.
                extra.Setup(Actions(ActionType.PlaceNewArmies, ActionType.MoveArmiesOverWater), 2, true);
                Driver.RunSeconds(1f);
                Assert.Equal("action_PlaceNewArmies 3 card_red_glow action_MoveArmiesOverWater 1 card_red_glow <b>Additional payment</b> coin coin_red_glow coin_value2", Shown(world, "Extra Cards"));
                Assert.Equal(1f, world.Get<Image>("Cost Icon/Red Glow").color.a);
                extra.Setup(Actions(ActionType.BuildCity), 0, false);
                Driver.RunSeconds(1f);
                Assert.Equal("action_BuildCity 1 <b>Additional payment</b>", Shown(world, "Extra Cards"));

                SelectFirstPlayerControlsPanel chooser = world.Get<SelectFirstPlayerControlsPanel>("Canvas/Select First Player Panel");
                Choose(chooser, new PlayerInfo { Name = "Ann" }, true);
                Assert.Equal("Ann, choose the player who starts.", Shown(world, "Select First Player Panel/Label"));
                Choose(chooser, new PlayerInfo { Name = "Bob" }, false);
                Assert.Equal("Bob is choosing the player who starts.", Shown(world, "Select First Player Panel/Label"));
                Choose(chooser, null, false);
                Assert.False(world.Visible("Canvas/Select First Player Panel"));
            }
        }

        // Who chooses the first player is set by the game's controller, which the first commit does not hold.
        private static void Choose(PlayerOrderControlsPanel panel, PlayerInfo player, bool interactable)
        {
            // Private members of PlayerOrderControlsPanel are reached by reflection. The field and
            // method names must match exactly, or GetField or GetMethod returns null and the test
            // throws.
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.NonPublic;
            typeof(PlayerOrderControlsPanel).GetField("currentPlayer", flags).SetValue(panel, player);
            typeof(PlayerOrderControlsPanel).GetField("interactable", flags).SetValue(panel, interactable);
            // The label and buttons are redrawn only when this method runs, so it is called after
            // both fields are set. A null player leaves the panel hidden.
            typeof(PlayerOrderControlsPanel).GetMethod("refreshLabelsAndButtons", flags).Invoke(panel, null);
        }
    }
}
