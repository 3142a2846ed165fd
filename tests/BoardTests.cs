using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    /// <summary>The board's pieces and animations (RegionView with its views) and the camera, on a game set up in the GamePlay scene.</summary>
    public class BoardTests
    {
        // Map 1 with Ann (blue), Bob (red) and Cid (green), good tokens and the mountains rules, set up from its snapshot as a loaded game is.
        internal static World Game(Action<ComplexGameInfo> change)
        {
            var world = new World(null);
            var players = new[] { "Ann", "Bob", "Cid" }.Select((name, i) => new PlayerSetupData { Name = name, PlayerColor = PlayerInfo.GetPlayerColorFromIndex(i) }).ToList();
            var info = new ComplexGameInfo(new GameState(players, Board.CreateBoard(new List<int> { 1 }), true, 1, true, false));
            change(info);
            Driver.LoadScene("GamePlay");
            ComplexGameInfo.SetupGameFromGameInfo(info);
            Driver.RunSeconds(1f);
            return world;
        }

        internal static Region Region(int id)
        {
            return GameState.GameStateInstance.Board.GetRegions()[id];
        }

        // What the game controller changes when a move is done.
        private static ComplexGameInfo.RegionInfo Model(int id)
        {
            return (ComplexGameInfo.RegionInfo)typeof(Region).GetProperty("Info", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(Region(id));
        }

        private static MoveInfo Move(ActionType type, int amount, int source, int target)
        {
            return new MoveInfo { ActionInfo = new ActionInfo { ActionType = type, Amount = amount }, ActionData = new ActionData { SourceRegionId = source, TargetRegionId = target } };
        }

        // Each piece shown in a region: its sprite, amount and icons ("hidden" while transparent).
        private static List<string> Pieces(int id)
        {
            var pieces = new List<string>();
            foreach (Transform piece in Region(id).transform)
            {
                SpriteRenderer sprite = (piece.Find("Body") ?? piece.Find("Sprite") ?? piece).GetComponent<SpriteRenderer>();
                if (sprite != null && piece.name != "Glow" && piece.name != "Selection")
                {
                    Text amount = piece.GetComponentInChildren<Text>();
                    pieces.Add(string.Join(" ", new[] { sprite.sprite.name, amount != null && amount.enabled ? amount.text : "", sprite.color.a < 1f ? "hidden" : "" }
                        .Concat(piece.GetComponentsInChildren<SpriteRenderer>().Where(s => s.enabled && s.name.EndsWith("Icon")).Select(s => s.sprite.name))
                        .Where(s => s != "")));
                }
            }
            return pieces;
        }

        private static Vector3 Position(int id, string sprite)
        {
            return Region(id).GetComponentsInChildren<SpriteRenderer>().Last(s => s.name == "Body" && s.sprite.name == sprite).transform.position;
        }

        [Fact]
        public void RegionsShowTheGameAndItsChanges()
        {
            using (var world = Game(info =>
            {
                info.Regions[6].Troops = new[] { 2, 1, 0, 0, 0 };
                info.Regions[6].Cities[1] = 1;
                info.Regions[1].Troops[2] = 3;
                info.Regions[1].Cities[2] = 1;
                info.Regions[1].MountainCityPlayerIndex = 2;
                info.Regions[7].Coins = 2;
            }))
            {
                Assert.Equal(new[] { "start_city", "city_Red 1", "troops_Blue 2", "troops_Red 1" }, Pieces(6));
                Assert.Equal(new[] { "city_Green 1 ic_mountain_city", "troops_Green 3 ic_lock" }, Pieces(1));
                Assert.Equal(new[] { "good_Carrot", "coins_chest", "coins_chest" }, Pieces(7));
                Assert.Equal(new[] { "good_Ruby" }, Pieces(0));
                Assert.True(world.Visible("Region 1/Mountain Token PositionMarker"));
                Assert.False(world.Visible("Region 0/Mountain Token PositionMarker"));

                Model(6).Troops[0] = 0;
                Model(6).Troops[2] = 4;
                Model(7).Coins = 1;
                Region(6).RegionView.RefreshRegionView();
                Region(7).RegionView.RefreshRegionView();
                Driver.RunFrame();
                Assert.Equal(new[] { "start_city", "city_Red 1", "troops_Red 1", "troops_Green 4" }, Pieces(6));
                Assert.Equal(new[] { "good_Carrot", "coins_chest", "coins_chest hidden" }, Pieces(7));
            }
        }

        [Fact]
        public void MarkersGoToPlayersFromTheFirstFreeOneAndAreFreedWhenEmpty()
        {
            using (var world = Game(info =>
            {
                info.Regions[6].Troops = new[] { 1, 1, 0, 0, 0 };
                info.Regions[6].Cities[1] = 1;
                info.Regions[3].Troops = new[] { 1, 0, 1, 0, 0 };
            }))
            {
                Func<int, Vector3> marker = i => Region(6).transform.Find("PositionMarker " + i).position;
                Assert.Equal(marker(0), Position(6, "start_city"));
                Assert.Equal(marker(1) + new Vector3(0.308f, 0.069f), Position(6, "city_Red"));
                Assert.Equal(marker(1) + new Vector3(-0.39f, 0f), Position(6, "troops_Red"));
                Assert.Equal(marker(2) + new Vector3(-0.39f, 0f), Position(6, "troops_Blue"));
                Assert.Equal(Region(3).transform.Find("PositionMarker 0").position + new Vector3(-0.39f, 0f), Position(3, "troops_Blue"));

                Model(6).Troops[0] = 0;
                Model(6).Troops[1] = 0;
                Region(6).RegionView.RefreshRegionView();
                Model(6).Troops[2] = 2;
                Region(6).RegionView.RefreshRegionView();
                Driver.RunFrame();
                Assert.Equal(marker(2) + new Vector3(-0.39f, 0f), Position(6, "troops_Green"));
            }
        }

        [Fact]
        public void MovesPlacementsBuildsAndLossesAreAnimatedThenShown()
        {
            using (var world = Game(info =>
            {
                info.Regions[6].Troops = new[] { 2, 1, 0, 0, 0 };
                info.Regions[5].Troops[1] = 1;
                info.Regions[1].Troops[2] = 3;
                info.Regions[1].Cities[2] = 1;
            }))
            {
                Model(6).Troops[0] = 1;
                Model(3).Troops[0] = 1;
                Region(6).RegionView.ShowMoveAnimation(0, Move(ActionType.PlaceNewArmies, 1, 6, 3));
                Driver.RunFrames(10);
                Vector3 halfWay = Position(3, "troops_Blue");
                Assert.Equal(new[] { "start_city", "troops_Blue 1", "troops_Red 1" }, Pieces(6));
                Assert.Equal(SoundType.MoveArmies, FxSingleton.Instance.LastPlayed);

                Model(5).Troops[1] = 0;
                Model(9).Troops[1] = 1;
                Region(5).RegionView.ShowMoveAnimation(1, Move(ActionType.MoveArmiesOverWater, 1, 5, 9));
                Region(5).RegionView.RefreshRegionView();
                Region(9).RegionView.RefreshRegionView();
                Driver.RunFrames(10);
                Assert.Equal("ship_Red", world.Get<SpriteRenderer>("Ship(Clone)/Sprite").sprite.name);
                Assert.Equal(new[] { "troops_Red hidden" }, Pieces(9));
                Assert.Equal(SoundType.SailArmies, FxSingleton.Instance.LastPlayed);

                Model(1).Troops[2] = 5;
                Region(1).RegionView.ShowPlaceNewArmiesAnimation(2, Move(ActionType.PlaceNewArmies, 2, -1, 1), -1);
                Region(1).RegionView.RefreshRegionView();
                Model(3).Cities[0] = 1;
                Region(3).RegionView.ShowBuildCityAnimation(0);
                Model(6).Troops[1] = 0;
                Region(6).RegionView.ShowDestroyArmiesAnimation(1);
                Region(6).RegionView.RefreshRegionView();
                Transform city = Region(3).GetComponentInChildren<CityView>().transform;
                Assert.Equal(0f, city.Find("Body").localScale.x);
                Assert.True(city.Find("Build Dust").GetComponent<ParticleSystem>().isPlaying);

                Driver.RunSeconds(3f);
                Assert.NotEqual(halfWay, Position(3, "troops_Blue"));
                Assert.Equal(new[] { "troops_Blue 1", "city_Blue 1" }, Pieces(3));
                Assert.Equal(Vector3.one, city.Find("Body").localScale);
                Assert.Empty(Pieces(5));
                Assert.Equal(new[] { "troops_Red 1" }, Pieces(9));
                Assert.Null(Driver.Find("Ship(Clone)"));
                Assert.Equal(new[] { "city_Green 1", "troops_Green 5 ic_lock" }, Pieces(1));
                Assert.Equal(new[] { "start_city", "troops_Blue 1" }, Pieces(6));
            }
        }

        [Fact]
        public void ArrowsGlowsSelectionFlagsAndCoinsAnimate()
        {
            using (var world = Game(info =>
            {
                info.Regions[6].Troops[0] = 2;
                info.Regions[6].Cities[0] = 1;
                info.Regions[7].Coins = 1;
            }))
            {
                RegionView view = Region(6).RegionView;
                view.ShowArrowsAnimationToRegions(0, PlayerColor.Blue, new List<Region> { Region(3), Region(8) });
                Driver.RunSeconds(0.5f);
                List<MoveArrow> arrows = Driver.Roots.Select(root => root.GetComponent<MoveArrow>()).Where(arrow => arrow != null).ToList();
                Assert.Equal(6, arrows.Count);
                Assert.All(arrows, arrow => Assert.Equal("arrow_Blue", arrow.GetComponentInChildren<SpriteRenderer>().sprite.name));
                Assert.Contains(arrows, arrow => arrow.transform.position != Position(6, "troops_Blue"));
                view.StopArrowsAnimation();
                Driver.RunFrame();
                Assert.DoesNotContain(Driver.Roots, root => root.GetComponent<MoveArrow>() != null);

                view.SetGlow(true, Color.red);
                view.SetSelectionState(true);
                Region(6).Continent.GetComponent<ContinentView>().SetGlow(true, Color.green);
                CityFlags flags = view.GetComponentInChildren<CityView>().GetComponentInChildren<CityFlags>();
                flags.Setup(Color.blue, 2);
                Region(7).RegionView.ShowCoinsExplosionAnimation();
                Driver.RunSeconds(1.5f);
                Assert.Equal(Color.red, world.Get<SpriteRenderer>("Region 6/Glow").color);
                Assert.Equal(0.6f, world.Get<SpriteRenderer>("Region 6/Selection").color.a, 3);
                Assert.True(world.Get<SpriteMask>("Region 6/Selection").enabled);
                Assert.Equal(Color.green, world.Get<SpriteRenderer>("Heartland/Glow").color);
                Assert.Equal(new[] { true, true, false }, flags.GetComponentsInChildren<SpriteRenderer>().Select(flag => flag.enabled && flag.color == Color.blue));
                Assert.Equal(new[] { "good_Carrot", "coins_chest hidden" }, Pieces(7));
                Assert.True(world.Get<ParticleSystem>("Region 7/Coins Chest(Clone)/Particles").isPlaying);

                view.SetGlow(false, Color.red);
                view.SetSelectionState(false);
                Driver.RunSeconds(1f);
                Assert.Equal(0f, world.Get<SpriteRenderer>("Region 6/Glow").color.a);
                Assert.False(world.Get<SpriteMask>("Region 6/Selection").enabled);
            }
        }
    }
}