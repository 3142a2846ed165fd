using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    /// <summary>The board's pieces and animations and the camera, on a game set up in the GamePlay scene.</summary>
    public class BoardTests
    {
        // Map 1, Ann (blue), Bob (red) and Cid (green), good tokens and mountains rules, after the bid; set up from its snapshot as a loaded game is.
        internal static World Game()
        {
            // The world starts with no scene, so the GamePlay scene is only loaded once the game
            // info below is complete.
            var world = new World(null);
            var players = new[] { "Ann", "Bob", "Cid" }.Select((name, i) => new PlayerSetupData { Name = name, PlayerColor = PlayerInfo.GetPlayerColorFromIndex(i) }).ToList();
            var info = new ComplexGameInfo(new GameState(players, Board.CreateBoard(new List<int> { 1 }), true, 1, true, false));
            // Troops and Cities are indexed by player: 0 is Ann (Blue), 1 is Bob (Red), 2 is Cid
            // (Green), as the piece names in the tests show.
            info.Regions[6].Troops = new[] { 2, 1, 0, 0, 0 };
            info.Regions[6].Cities[1] = 1;
            info.Regions[5].Troops[1] = 1;
            info.Regions[1].Troops[2] = 3;
            info.Regions[1].Cities[2] = 1;
            // Marks Cid's city here as the mountain city, which adds ic_mountain_city to his city
            // and ic_lock to his troops.
            info.Regions[1].MountainCityPlayerIndex = 2;
            info.Regions[7].Coins = 2;
            info.Bids = new[] { 2, -1, 4 };
            // Cid, Ann, Bob: the same ranking the end-of-bid window lists.
            info.PlayersOrder = new[] { 2, 0, 1 };
            info.GamePhase = GamePhase.Action;
            // Bob's 5 shows on the current player panel when it switches to him.
            info.Players[1].Money = 5;
            Driver.LoadScene("GamePlay");
            ComplexGameInfo.SetupGameFromGameInfo(info);
            // One second of frames lets the board build its pieces before anything is read.
            Driver.RunSeconds(1f);
            return world;
        }

        private static Region Region(int id)
        {
            return GameState.GameStateInstance.Board.GetRegions()[id];
        }

        // What the game controller changes when a move is done.
        private static ComplexGameInfo.RegionInfo Model(int id)
        {
            // Info is not public. Changing the model alone leaves the pieces as they were until
            // RefreshRegionView or an animation runs.
            return (ComplexGameInfo.RegionInfo)typeof(Region).GetProperty("Info", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(Region(id));
        }

        private static MoveInfo Move(int amount, int source, int target)
        {
            // A source of -1 marks a placement, which has no region to come from.
            return new MoveInfo { ActionInfo = new ActionInfo { Amount = amount }, ActionData = new ActionData { SourceRegionId = source, TargetRegionId = target } };
        }

        // Each piece in a region: its sprite, amount and icons ("hidden" while transparent).
        private static string Pieces(int id)
        {
            // Glow and Selection are not pieces. The renderer is looked for on Body, then Sprite,
            // then the piece itself. The amount is listed only while its Text is enabled, and
            // icons are enabled renderers named "...Icon".
            return string.Join(", ", Region(id).transform.Cast<Transform>().Where(piece => piece.name != "Glow" && piece.name != "Selection")
                .Select(piece => (piece, sprite: (piece.Find("Body") ?? piece.Find("Sprite") ?? piece).GetComponent<SpriteRenderer>())).Where(p => p.sprite != null)
                .Select(p => string.Join(" ", new[] { p.sprite.sprite.name, p.piece.GetComponentInChildren<Text>()?.enabled == true ? p.piece.GetComponentInChildren<Text>().text : "", p.sprite.color.a < 1f ? "hidden" : "" }
                    .Concat(p.piece.GetComponentsInChildren<SpriteRenderer>().Where(s => s.enabled && s.name.EndsWith("Icon")).Select(s => s.sprite.name)).Where(s => s != ""))));
        }

        private static Vector3 Position(int id, string sprite)
        {
            // Last picks the most recent body when several share a sprite.
            return Region(id).GetComponentsInChildren<SpriteRenderer>().Last(s => s.name == "Body" && s.sprite.name == sprite).transform.position;
        }

        /// <summary>
        /// Offsets from a marker: a city sits at marker + City, troops at marker + Troops.
        /// </summary>
        private static readonly Vector3 City = new Vector3(0.308f, 0.069f), Troops = new Vector3(-0.39f, 0f);

        private static Vector3 Marker(int i)
        {
            return Region(6).transform.Find("PositionMarker " + i).position;
        }

        // Pieces sit by their markers: the start city at marker 0, each player at the first free one, freed when he has nothing left.
        [Fact]
        public void RegionsShowTheGameAndItsChangesAtThePlayersMarkers()
        {
            using (var world = Game())
            {
                Assert.Equal("start_city, city_Red 1, troops_Blue 2, troops_Red 1", Pieces(6));
                // Red's city and troops share marker 1 and Blue takes marker 2; the start city
                // alone sits at marker 0.
                Assert.Equal(new[] { Marker(0), Marker(1) + City, Marker(1) + Troops, Marker(2) + Troops }, new[] { "start_city", "city_Red", "troops_Red", "troops_Blue" }.Select(piece => Position(6, piece)));
                Assert.Equal("city_Green 1 ic_mountain_city, troops_Green 3 ic_lock", Pieces(1));
                Assert.Equal("good_Carrot, coins_chest, coins_chest", Pieces(7));
                Assert.True(world.Visible("Region 1/Mountain Token PositionMarker"));
                Assert.False(world.Visible("Region 0/Mountain Token PositionMarker"));

                Model(6).Troops[0] = 0;
                Model(6).Troops[2] = 4;
                Model(7).Coins = 1;
                Region(6).RegionView.RefreshRegionView();
                Region(7).RegionView.RefreshRegionView();
                Driver.RunFrame();
                Assert.Equal("start_city, city_Red 1, troops_Red 1, troops_Green 4", Pieces(6));
                // Blue has no troops left, so Green takes marker 2, which Blue gave up.
                Assert.Equal(Marker(2) + Troops, Position(6, "troops_Green"));
                // Chests are not removed when coins go down; the extra one turns transparent.
                Assert.Equal("good_Carrot, coins_chest, coins_chest hidden", Pieces(7));
            }
        }

        [Fact]
        public void MovesPlacementsBuildsAndLossesAreAnimatedThenShown()
        {
            using (var world = Game())
            {
                Model(6).Troops[0] = 1;
                Model(3).Troops[0] = 1;
                Region(6).RegionView.ShowMoveAnimation(0, Move(1, 6, 3));
                Driver.RunFrames(10);
                // The model already says one Blue troop went to region 3, and after 10 frames the
                // source shows it.
                Assert.Equal("start_city, city_Red 1, troops_Blue 1, troops_Red 1", Pieces(6));

                Model(5).Troops[1] = 0;
                Model(9).Troops[1] = 1;
                Region(5).RegionView.ShowMoveAnimation(1, Move(1, 5, 9));
                Region(5).RegionView.RefreshRegionView();
                Driver.RunFrames(10);
                // A move between regions 5 and 9 travels as a ship in the mover's colour.
                Assert.Equal("ship_Red", world.Get<SpriteRenderer>("Ship(Clone)/Sprite").sprite.name);
                // The arriving troops stay transparent until the ship has landed.
                Assert.Equal("troops_Red hidden", Pieces(9));

                Model(1).Troops[2] = 5;
                Region(1).RegionView.ShowPlaceNewArmiesAnimation(2, Move(2, -1, 1), -1);
                Region(1).RegionView.RefreshRegionView();
                Model(3).Cities[0] = 1;
                Region(3).RegionView.ShowBuildCityAnimation(0);
                Model(6).Troops[1] = 0;
                Region(6).RegionView.ShowDestroyArmiesAnimation(1);
                Region(6).RegionView.RefreshRegionView();
                Transform city = Region(3).GetComponentInChildren<CityView>().transform;
                // A new city starts at zero scale while the dust plays, then grows.
                Assert.Equal((0f, true), (city.Find("Body").localScale.x, city.Find("Build Dust").GetComponent<ParticleSystem>().isPlaying));

                Driver.RunSeconds(3f);
                Assert.Equal((Vector3.one, false), (city.Find("Body").localScale, Driver.Find("Ship(Clone)") != null));
                // Region 5 is empty once Bob's troop left, region 9 shows it, and region 6 has
                // lost Bob's troop to the destroy animation.
                Assert.Equal("troops_Blue 1, city_Blue 1 |  | troops_Red 1 | city_Green 1 ic_mountain_city, troops_Green 5 ic_lock | start_city, city_Red 1, troops_Blue 1",
                    string.Join(" | ", new[] { 3, 5, 9, 1, 6 }.Select(Pieces)));

                Model(1).Cities[2] = 0;
                Region(1).RegionView.ShowDestroyCityAnimation(2);
                Driver.RunFrame();
                // The mountain icon goes with the city, while the lock stays on the troops.
                Assert.Equal("troops_Green 5 ic_lock", Pieces(1));
            }
        }

        [Fact]
        public void ArrowsGlowsSelectionFlagsAndCoinsAnimate()
        {
            using (var world = Game())
            {
                RegionView view = Region(6).RegionView;
                view.ShowArrowsAnimationToRegions(0, PlayerColor.Blue, new List<Region> { Region(3), Region(8) });
                Driver.RunSeconds(0.5f);
                List<GameObject> arrows = Driver.Roots.Where(root => root.GetComponent<MoveArrow>() != null).ToList();
                // Two target regions give 6 arrows in all.
                Assert.Equal(6, arrows.Count);
                Assert.All(arrows, arrow => Assert.Equal("arrow_Blue", arrow.GetComponentInChildren<SpriteRenderer>().sprite.name));
                view.StopArrowsAnimation();

                view.SetGlow(true, Color.red);
                view.SetSelectionState(true);
                Region(6).Continent.GetComponent<ContinentView>().SetGlow(true, Color.green);
                CityFlags flags = view.GetComponentInChildren<CityFlags>();
                flags.Setup(Color.blue, 2);
                Region(7).RegionView.ShowCoinsExplosionAnimation();
                Driver.RunSeconds(1.5f);
                // Stopping removes the arrows within the 1.5 s that follow.
                Assert.DoesNotContain(Driver.Roots, root => root.GetComponent<MoveArrow>() != null);
                Assert.Equal((Color.red, 0.6f, true), (world.Get<SpriteRenderer>("Region 6/Glow").color, world.Get<SpriteRenderer>("Region 6/Selection").color.a, world.Get<SpriteMask>("Region 6/Selection").enabled));
                Assert.Equal(Color.green, world.Get<SpriteRenderer>("Heartland/Glow").color);
                // Setup(blue, 2) shows the first two flags in blue and leaves the third off.
                Assert.Equal(new[] { true, true, false }, flags.GetComponentsInChildren<SpriteRenderer>().Select(flag => flag.enabled && flag.color == Color.blue));
                // The explosion hides both chests and leaves the good.
                Assert.Equal("good_Carrot, coins_chest hidden, coins_chest hidden", Pieces(7));
            }
        }

        private static void Drag(float x, float y)
        {
            // Every drag starts at the centre of the 1280x720 screen. The 1.5 s afterwards let the
            // inertia run out.
            Driver.MouseDown(new Vector2(640f, 360f));
            Driver.MouseMove(new Vector2(640f + x, 360f + y));
            Driver.MouseUp(new Vector2(640f + x, 360f + y));
            Driver.RunSeconds(1.5f);
        }

        private static Touch Finger(int id, float x)
        {
            return new Touch { fingerId = id, position = new Vector2(x, 360f) };
        }

        [Fact]
        public void CameraDragsZoomsScrollsAndZoomsOutUnlessAPopUpIsShown()
        {
            using (var world = Game())
            {
                Camera camera = Camera.main;
                CameraScroll scroll = CameraScroll.CameraScrollInstance;
                // -6 on the wheel brings the orthographic size to 11, as the pinch check below
                // relies on.
                Driver.Scroll(-6f);
                Driver.MouseDown(new Vector2(640f, 360f));
                Driver.MouseMove(new Vector2(645f, 360f));
                // A 5 px move starts the drag state but does not yet count as a drag, so map
                // clicks still go through.
                Assert.Equal((CameraState.draging, false, false), (scroll.State, scroll.WasDragged, CameraScroll.ShouldClickOnMapBeIgnored()));
                Driver.MouseMove(new Vector2(540f, 360f));
                // At size 11 the view is 22 units over 720 px, so dragging 100 px left moves the
                // camera 100 * 22 / 720 ≈ 3.056 units right.
                Assert.Equal(100f * 22f / 720f, camera.transform.position.x, 3);
                Assert.True(scroll.WasDragged && CameraScroll.ShouldClickOnMapBeIgnored());
                Driver.MouseUp(new Vector2(540f, 360f));
                Assert.Equal(CameraState.inertiaDrag, scroll.State);
                Driver.RunSeconds(1.5f);
                // Inertia carries the camera past where the drag left it (≈ 3.056), beyond 4.
                Assert.True(scroll.State == CameraState.none && camera.transform.position.x > 4f);

                Driver.SetTouches(Finger(0, 500f), Finger(1, 700f));
                Driver.RunFrame();
                Driver.SetTouches(Finger(0, 400f), Finger(1, 800f));
                Driver.RunFrame();
                // Fingers 200 px apart spread to 400: size 11 - 200 / 720 * 11.5 ≈ 7.806.
                Assert.Equal((CameraState.pinchZoom, 11f - 200f / 720f * 11.5f), (scroll.State, camera.orthographicSize));
                Driver.SetTouches();

                scroll.StartScrollAnimationToRegion(Region(3).RegionView, Region(6).RegionView);
                Driver.RunFrame();
                // Map clicks are ignored while the scroll animation runs.
                Assert.True(CameraScroll.ShouldClickOnMapBeIgnored());
                Driver.RunSeconds(3f);
                Assert.Equal(new Vector3(-5f, 0f, -10f), camera.transform.position);

                PopUpGameplayMenu.Instance.Show(false, true, true);
                Driver.RunFrame();
                Assert.True(camera.GetComponent<GameplayController>().IsAnyPopUpActive);
                Drag(-300f, 0f);
                Driver.Scroll(-2f);
                // With a pop-up open, neither the drag nor the wheel moves the camera.
                Assert.Equal(new Vector3(-5f, 0f, -10f), camera.transform.position);
                PopUpGameplayMenu.Instance.Close();
                Assert.False(camera.GetComponent<GameplayController>().IsAnyPopUpActive);

                scroll.StartZoomOut();
                Driver.RunSeconds(3f);
                // Zooming out returns to size 14 at the centre.
                Assert.Equal((CameraState.none, 14f, new Vector3(0f, 0f, -10f)), (scroll.State, camera.orthographicSize, camera.transform.position));

                // Key frames set in the editor; the last two are close enough to be joined.
                typeof(CameraScroll).GetField("keyFrames", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(scroll, new List<Vector2> { new Vector2(0f, -4f), new Vector2(0f, 4f), new Vector2(1f, 4f) });
                scroll.StartAnimation();
                Driver.RunSeconds(3f);
                // The path ends on (0, 4), so the joined pair ends there rather than at (1, 4).
                Assert.Equal((CameraState.none, 0f), (scroll.State, (float)System.Math.Round(Vector3.Distance(camera.transform.position, new Vector3(0f, 4f, -10f)), 3)));
            }
        }

        // The view (the whole screen, 16:9) stays on the 60x36 board, centred where the board is smaller.
        [Theory]
        [InlineData(-20f, 5.5f)]
        [InlineData(20f, 17f)]
        public void CameraKeepsTheViewOnTheBoardBetweenItsZoomLimits(float wheel, float size)
        {
            using (var world = Game())
            {
                // -20 zooms in as far as it goes (size 5.5) and +20 out as far as it goes (17).
                Driver.Scroll(wheel);
                // Half the board is 30 x 18 and half the view is size * 16/9 x size. At 5.5 the
                // camera can reach (20.22, 12.5). At 17 the view is wider than the board (30.22 >
                // 30), so x stays 0 and y can reach 1.
                var edge = new Vector3(Mathf.Max(0f, 30f - size * 16f / 9f), Mathf.Max(0f, 18f - size));
                foreach (float direction in new[] { 1f, -1f })
                {
                    // 3000 px in both axes goes past every edge. Dragging right and up moves the
                    // camera to -edge.
                    Drag(3000f * direction, 3000f * direction);
                    Assert.Equal(size, Camera.main.orthographicSize);
                    Assert.Equal(0f, Vector3.Distance(Camera.main.transform.position, new Vector3(0f, 0f, -10f) - edge * direction), 3);
                }
            }
        }
    }
}
