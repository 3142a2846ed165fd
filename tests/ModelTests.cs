/*
 * Checks the game model, and where a view is involved, the GamePlay scene: setting up games,
 * saving and loading them, scoring regions, continents and goods, ranking players, and the
 * results, achievements and tutorial views. Most tests build a game with SetUp, which edits a
 * ComplexGameInfo snapshot through a lambda and then builds the live game from it. Each test
 * therefore states only what differs from a fresh game. Regions and players are addressed by
 * index, and troop counts are given per player in player order. Assertions read from
 * GameState.GameStateInstance, which each setup replaces.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    /// <summary>The game model, saved games and scene loading, results, achievements and the tutorial.</summary>
    public class ModelTests
    {
        // A game as the program sets one up: a new game on the map, its snapshot changed, then set up from it.
        private static GameState SetUp(int map, int gamesInSet, Action<ComplexGameInfo> change, params PlayerType[] types)
        {
            // Players are named Player 0, Player 1 and so on, with colors taken from their index.
            var players = types.Select((type, i) => new PlayerSetupData { Name = "Player " + i, PlayerColor = PlayerInfo.GetPlayerColorFromIndex(i), PlayerType = type }).ToList();
            GameState game = new GameState(players, Board.CreateBoard(new List<int> { map }), true, gamesInSet, false, false);
            var info = new ComplexGameInfo(game);
            // The first game's board is destroyed. The snapshot keeps its data, and setting up
            // from the snapshot builds the board the tests use.
            UnityEngine.Object.Destroy(game.Board.gameObject);
            change(info);
            ComplexGameInfo.SetupGameFromGameInfo(info);
            // The game built from the snapshot is a new instance, so callers must use this one and
            // not the game made above.
            return GameState.GameStateInstance;
        }

        private static void Troops(ComplexGameInfo info, int region, params int[] troops)
        {
            // Counts go into the region's Troops array starting at player 0. Troops(info, 0, 2, 1)
            // gives player 0 two troops and player 1 one, and later players keep what they had.
            troops.CopyTo(info.Regions[region].Troops, 0);
        }

        private static MoveInfo Move(ActionType type, int amount, int source = -1, int target = -1)
        {
            // -1 is the default region id when a move names no source or target.
            return new MoveInfo { ActionInfo = new ActionInfo { ActionType = type, Amount = amount }, ActionData = new ActionData { SourceRegionId = source, TargetRegionId = target } };
        }

        // The GamePlay scene with the results, tutorial and achievements.
        private static World GamePlay(World world = null)
        {
            // A passed world is reused, so a test can load GamePlay a second time and keep the
            // prefs of the first run.
            world = world ?? new World(null);
            Driver.LoadScene("GamePlay");
            return world;
        }

        private static string Text(World world, string path)
        {
            return world.Get<Text>(path).text;
        }

        [Fact]
        public void NewGameLoadsGamePlayWithTheBoardAndTheGameBehindTheLoader()
        {
            using (var world = new World())
            {
                NewGameData data = NewGameData.Instance;
                (data.MapNumber, data.GoodTokens, data.ThreeGamesSet, data.MountainsExpansionRules, data.MultiplayerGame) = (4, true, true, false, false);
                data.PlayersData = new List<PlayerSetupData> { new PlayerSetupData { Name = "Ann", PlayerColor = PlayerColor.Green }, new PlayerSetupData { Name = "Bot", PlayerType = PlayerType.AIHard } };
                // The loader canvas is instantiated on demand, hence the (Clone) suffix in its
                // name.
                SceneLoader.Instance.LoadNewGame(data);
                CanvasGroup loader = world.Get<CanvasGroup>("Scene Loader Canvas(Clone)");
                float maxAlpha = 0f;
                // The highest alpha over 60 frames shows that the loader fully covered the screen
                // at some point. By the end it has faded back to 0 and no longer blocks raycasts.
                for (int i = 0; i < 60; i++)
                {
                    Driver.RunFrame();
                    maxAlpha = Mathf.Max(maxAlpha, loader.alpha);
                }

                Assert.Equal(1f, maxAlpha);
                Assert.Equal(0f, loader.alpha);
                Assert.False(loader.blocksRaycasts);
                Assert.Equal("Loading...", Text(world, "Loading Label"));
                Assert.Equal("GamePlay", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
                // The started games counter goes from 0 to 1 for this one new game.
                Assert.Equal(1, PlayerPrefs.GetInt("StartedGamesCounter"));
                GameState game = GameState.GameStateInstance;
                Assert.Same(world.Get<Board>("Board"), game.Board);
                // Map number 4 from the new game data becomes prefab number 3.
                Assert.Equal(3, game.Board.Maps.Single().MapPrefabNumber);
                Assert.Equal("Slope", game.Board.Maps[0].GetContinent(1).name);
                Assert.Equal("Mountains", game.Board.Maps[0].GetContinent(3).name);
                Assert.True(game.Board.GetStartRegion().IsStartCity);
                Assert.Equal(new Vector2(60f, 36f), game.Board.BoardSize);
                Assert.Equal(GamePhase.Bid, game.GamePhase);
                Assert.Equal(new[] { "0 Ann", "1 Bot" }, game.Players.Select(p => p.ID + " " + p.Name));
                // Every player starts with 3 cities and 18 troops available.
                Assert.All(game.Players, p => Assert.Equal((3, 18), (p.AvailableCities, p.AvailableTroops)));
                // The three-games flag gives 3 games in the set, and this is game 1.
                Assert.Equal((true, 3, false, false, 1), (game.GoodsTokenGame, game.GamesAmountInSet, game.MountainsBuildersSettlersGame, game.MultiplayerGame, game.GameNumber));
            }
        }

        [Fact]
        public void AnAutosavedGameIsContinuedAsItWas()
        {
            using (var world = new World())
            {
                // The world starts with no autosave, so there is nothing to continue.
                Assert.False(GameDataManager.IsAnyGameToContinue());
                GameState game = SetUp(3, 1, info =>
                {
                    Troops(info, 0, 2, 1);
                    info.Regions[0].Cities[1] = 1;
                    info.Players[1].Money = 7;
                    info.Players[0].OwnedGoods.Add(new GoodInfo { GoodType = GoodType.Ruby, Amount = 2 });
                    info.GamePhase = GamePhase.Action;
                    info.LastCompletedTurn = new ComplexPlayerTurnInfo { DoneMoves = new List<MoveInfo> { Move(ActionType.MoveArmiesOverWater, 1, 0, 2) } };
                }, PlayerType.Human, PlayerType.AIEasy);
                // A single-player game autosaves to AUTOSAVE.gam in the world's data directory.
                GameDataManager.MakeAutoSave();
                Assert.True(File.Exists(Path.Combine(world.DataDir, "AUTOSAVE.gam")));
                Assert.True(GameDataManager.IsAnyGameToContinue());

                SceneLoader.Instance.LoadMainMenu();
                Driver.RunSeconds(1f);
                // Continue loads the autosave into a new game instance.
                world.Click("Main Menu/Continue Button", 2f);

                GameState loaded = GameState.GameStateInstance;
                Assert.NotSame(game, loaded);
                Region region = loaded.Board.GetRegions()[0];
                Assert.Equal((2, 1, 1), (region.GetNumberOfTroopsOfPlayerInRegion(0), region.GetNumberOfTroopsOfPlayerInRegion(1), region.GetNumberOfCitiesOfPlayerInRegion(1)));
                // Player 0's two troops all sit in region 0, and player 1's one city is the one
                // placed there.
                Assert.Equal((2, 1, 7), (loaded.Players[0].TroopsOnBoardNumber, loaded.Players[1].CitiesOnBoardNumber, loaded.Players[1].Money));
                Assert.Equal((2, GamePhase.Action), (GoodInfo.GetAmountOfGoodInCollection(loaded.Players[0].OwnedGoods, GoodType.Ruby), loaded.GamePhase));
                Assert.True(loaded.SeaMapRulesApplied);
                MoveInfo move = loaded.LastCompletedTurn.DoneMoves.Single();
                // Region ids in the saved turn resolve to the loaded board's own Region objects,
                // so the move's source is the same object as region 0.
                Assert.Same(region, move.ActionData.SourceRegion);
                Assert.True(move.ActionData.SourceRegion.IsRegionWaterNeighbourOfRegion(move.ActionData.TargetRegion));

                // Loading the menu with the Help window opens Help directly and leaves no game
                // instance.
                SceneLoader.Instance.LoadMainMenu(WindowToLoad.Help);
                Driver.RunSeconds(2f);
                Assert.True(world.Visible("Help Window") && !world.Visible("Main Menu"));
                Assert.Null(GameState.GameStateInstance);

                // A multiplayer game autosaves to its own file and records that the last save was
                // online.
                SetUp(1, 1, info => info.MultiplayerGame = true, PlayerType.Human, PlayerType.Human);
                GameDataManager.MakeAutoSave();
                Assert.True(File.Exists(Path.Combine(world.DataDir, "AUTOSAVE_MULTI.gam")));
                Assert.True(PlayerPrefs.GetInt("LastSavedGameWasOnline") == 1);
            }
        }

        [Fact]
        public void ResultsShowEachGameOfTheSetInWinOrderWithTies()
        {
            using (var world = GamePlay())
            {
                SetUp(1, 3, info =>
                {
                    // These are game 1's results for players 0 to 2. Players 0 and 1 match on VPs,
                    // money and troops, and differ only in regions: 3 against 2.
                    info.GamesResults.Add(new[]
                    {
                        new PlayerGameResult { TotalVPs = 9, Money = 2, TroopsOnBoard = 4, OwnedRegions = 3 },
                        new PlayerGameResult { TotalVPs = 9, Money = 2, TroopsOnBoard = 4, OwnedRegions = 2 },
                        new PlayerGameResult { TotalVPs = 12, Money = 0, TroopsOnBoard = 9, OwnedRegions = 6 }
                    });
                    // Game 2 is the current, ended game, and its results come from the board set
                    // below.
                    info.GameNumber = 2;
                    info.IsCurrentGameEnded = true;
                    // Player 1 ends with 3 + 1 = 4 troops on the board and player 2 with 2, each
                    // winning one region.
                    Troops(info, 5, 0, 3);
                    Troops(info, 6, 0, 1, 2);
                }, PlayerType.Human, PlayerType.AIEasy, PlayerType.AIMedium);
                EndGamePanel panel = world.Get<EndGamePanel>("End Game Panel");
                // Index 1 selects game 2 of the set.
                panel.PresentEndGamePanel(1);
                Driver.RunFrame();

                Assert.Equal(1f, world.Get<CanvasGroup>("End Game Panel").alpha);
                // A set of games shows tabs instead of a single title, and a next game button
                // instead of start again.
                Assert.True(world.Visible("End Game Panel/Window/Tabs") && !world.Visible("End Game Panel/Window/Title"));
                Assert.True(world.Visible("Next Game Button") && !world.Visible("Start Again Button"));
                Assert.False(world.Get<Button>("Game 2 Tab").interactable);
                // Each shown row: its labels, then its visible tie markers and highlights.
                string[] Rows() => world.Find("Results").GetComponentsInChildren<PlayerResultDataView>().Where(r => r.gameObject.activeSelf)
                    .Select(r => string.Join(" ", r.GetComponentsInChildren<Text>().Select(t => t.text)) + " |"
                        + string.Concat(r.GetComponentsInChildren<Image>().Select(i => " " + i.name))).ToArray();
                // Each row reads place, name, VPs, money, troops and regions. Players 1 and 2 tie
                // on 1 VP and 0 money, and player 1's 4 troops against 2 put it first.
                Assert.Equal(new[] { "1 Player 1 1 0 4 1 | Draw Money Draw Troops Highlight", "2 Player 2 1 0 2 1 | Draw Money Draw Troops Highlight", "3 Player 0 0 0 0 0 |" }, Rows());

                Assert.True(world.Visible("Game 1 Tab"));
                world.Click("Game 1 Tab");
                // In game 1, player 2's 12 VPs come first. Players 0 and 1 tie on 9 VPs, 2 money
                // and 4 troops, and player 0's 3 regions against 2 place it second.
                Assert.Equal(new[] { "1 Player 2 12 0 9 6 |", "2 Player 0 9 2 4 3 | Draw Money Draw Troops Draw Regions Highlight", "3 Player 1 9 2 4 2 | Draw Money Draw Troops Draw Regions Highlight" }, Rows());
                Assert.False(world.Visible("No Result Yet"));

                world.Click("Game 3 Tab");
                // Game 3 has not been played, so its tab shows no rows, and the set tab also shows
                // no result yet.
                Assert.True(world.Visible("No Result Yet"));
                Assert.Empty(Rows());
                world.Click("Set Tab");
                Assert.True(world.Visible("No Result Yet"));
            }
        }

        [Fact]
        public void AchievementsUnlockOnceAndCountersAddUpAcrossGames()
        {
            using (var world = GamePlay())
            {
                AchievementsManager manager = world.Get<AchievementsManager>("Achievements Manager");
                var unlocked = new List<ComplexAchievementData>();
                // Each unlock is recorded, so a duplicate across the two games would show.
                manager.OnAnchievementUnlocked += (sender, data) => unlocked.Add(data);
                for (int game = 0; game < 2; game++)
                {
                    // Both games are set up the same way, so any condition met in the first is met
                    // again in the second.
                    SetUp(1, 1, info =>
                    {
                        Troops(info, 5, 4);
                        Troops(info, 9, 0, 1);
                        info.IsCurrentGameEnded = true;
                        // Placing 30 new armies in each game, over two games, gives the 60
                        // recruited troops asserted below.
                        info.LastCompletedTurn = new ComplexPlayerTurnInfo { DoneMoves = new List<MoveInfo> { Move(ActionType.PlaceNewArmies, 30, -1, 5), Move(ActionType.MoveArmiesOverWater, 1, 9, 5) } };
                    }, PlayerType.Human, PlayerType.AIHard);
                    // Both checks run once per game, the turn check first.
                    manager.CheckOnHumanEndTurn();
                    manager.CheckOnEndGame();
                }

                string[] ids = unlocked.Select(data => data.ID).ToArray();
                // No ID appears twice, even though the same conditions held in both games.
                Assert.Equal(ids.Distinct(), ids);
                Assert.Contains("A_001", ids);
                Assert.Contains("A_005", ids);
                Assert.Contains("A_008", ids);
                Assert.DoesNotContain("A_013", ids);
                ComplexAchievementData first = unlocked.First(data => data.ID == "A_001");
                Assert.True(first.Unlocked);
                Assert.Equal(Localization.Get("A_001_Title"), first.Title);
                Assert.True(GlobalPrefs.IsAchievementUnlocked("A_008"));
                // Counters persist in the global prefs and add up: 30 + 30 troops, and one win per
                // game.
                Assert.Equal((60, 2), (GlobalPrefs.AmountOfRecruitedTroops, GlobalPrefs.AmountOfWonGames));
            }
        }

        [Fact]
        public void TutorialShowsTheUnseenMessagesOfThePhaseOneAfterAnother()
        {
            using (var world = GamePlay())
            {
                // The phase is left as the new game set it, so the messages of that phase are
                // shown.
                SetUp(2, 1, info => { }, PlayerType.Human, PlayerType.AIEasy);
                Driver.RunSeconds(1f);
                TutorialController tutorial = world.Get<TutorialController>("Tutorial Controller");

                Assert.True(tutorial.CheckIfThereIsAnyMessageToShow());
                Assert.Equal(Localization.Get("HelpContentTitle_1"), Text(world, "Tutorial Message/Title"));
                Assert.Equal(Localization.Get("Tutorial_P0_0_Message"), Text(world, "Tutorial Message/Paragraph 0"));
                // The first paragraph has no icon; the second shows the user region icon.
                Assert.False(world.Visible("Tutorial Message/Paragraph 0/Icon"));
                Assert.Equal("ic_user_region", world.Get<Image>("Tutorial Message/Paragraph 1/Icon").sprite.name);
                // Each OK shows the next unseen message, three in all for this phase.
                world.Click("Tutorial Message/OK Button");
                Assert.Equal(Localization.Get("HelpContentTitle_2"), Text(world, "Tutorial Message/Title"));
                world.Click("Tutorial Message/OK Button");
                Assert.Equal(Localization.Get("Tutorial_P2_Title"), Text(world, "Tutorial Message/Title"));
                world.Click("Tutorial Message/OK Button");
                Assert.False(world.Visible("Tutorial Message"));
                Assert.False(tutorial.CheckIfThereIsAnyMessageToShow());
                // Messages up to 2 are marked as seen and message 3 is not, so the next phase
                // starts with message 3.
                Assert.True(GlobalPrefs.WasTutorialMessageShowed(2) && !GlobalPrefs.WasTutorialMessageShowed(3));

                // The scene is loaded again in the same world, so the seen flags carry over.
                GamePlay(world);
                SetUp(2, 1, info => info.GamePhase = GamePhase.Action, PlayerType.Human, PlayerType.AIEasy);
                Driver.RunSeconds(1f);
                tutorial = world.Get<TutorialController>("Tutorial Controller");
                Assert.True(tutorial.CheckIfThereIsAnyMessageToShow());
                Assert.Equal(Localization.Get("Tutorial_P3_Title"), Text(world, "Tutorial Message/Title"));
                // This paragraph joins two message strings with a space.
                Assert.Equal(Localization.Get("Tutorial_P3_0_Message0") + " " + Localization.Get("Tutorial_P3_0_Message1"), Text(world, "Tutorial Message/Paragraph 0"));
                world.Click("Tutorial Message/OK Button");
                Assert.Equal(Localization.Get("Tutorial_P4_Title"), Text(world, "Tutorial Message/Title"));
                world.Click("Tutorial Message/OK Button");
                Assert.False(world.Visible("Tutorial Message"));
                // After the action phase messages, every tutorial message counts as shown.
                Assert.True(tutorial.AreAllTutorialMessagesShowed());
            }
        }

        [Fact]
        public void RegionsGoToTheMostTroopsAndContinentsToTheMostRegionsNobodyOnATie()
        {
            using (new World(null))
            {
                GameState game = SetUp(1, 1, info =>
                {
                    Troops(info, 0, 2, 1);
                    info.Regions[0].Cities[1] = 1;
                    info.Regions[1].Cities[1] = 1;
                    Troops(info, 2, 3);
                    Troops(info, 3, 0, 0, 1);
                    Troops(info, 5, 1);
                    Troops(info, 6, 2);
                    Troops(info, 7, 0, 1);
                    Troops(info, 9, 0, 2);
                    Troops(info, 10, 0, 0, 2);
                }, PlayerType.Human, PlayerType.AIEasy, PlayerType.AIMedium);

                // Cities count along with troops. In region 0, player 0's 2 troops tie with player
                // 1's troop and city, giving -1, while in region 1 player 1's lone city wins.
                // Empty or tied regions give -1.
                Assert.Equal(new[] { -1, 1, 0, 2, -1, 0, 0, 1, -1, 1, 2, -1, -1 }, game.Board.GetRegions().Select(r => r.GetWinningPlayerInRegion()));
                // Only one continent goes to a player, player 0; the other two give -1.
                Assert.Equal(new[] { -1, 0, -1 }, game.Board.GetContinents().Select(c => c.GetWinningPlayerOnContinent()));
                Assert.Equal((1, 0), (game.Board.GetContinentsNumberControlledByPlayer(0), game.Board.GetContinentsNumberControlledByPlayer(1)));
                // Here the totals equal regions won plus one for the continent. Player 0 wins
                // regions 2, 5 and 6 plus the continent, for 4. Player 1 wins regions 1, 7 and 9,
                // for 3. Player 2 wins regions 3 and 10, for 2.
                Assert.Equal(new[] { 4, 3, 2 }, game.Players.Select(p => game.GetPlayersVictoryPoints(p.ID)));
            }
        }

        [Theory]
        [InlineData("RRIUUU", "Ruby 3, Carrot 2, Iron 1", 6)]
        [InlineData("RRRRCU", "Ruby 4, Carrot 2", 5)]
        [InlineData("RRRCCCCIIIIIU", "Ruby 4, Carrot 4, Iron 5", 12)]
        public void GoodsScoreUpToTheirFullSetWithUniversalGoodsTurnedIntoTheBestTypes(string goods, string transformed, int victoryPoints)
        {
            using (new World(null))
            {
                // Each letter becomes one unit of the good whose value is the letter's index in
                // URCI, all owned by player 0.
                GameState game = SetUp(1, 1, info => info.Players[0].OwnedGoods.AddRange(goods.Select(type => new GoodInfo { GoodType = (GoodType)"URCI".IndexOf(type), Amount = 1 })), PlayerType.Human, PlayerType.AIEasy);

                // For RRIUUU, two Rubies, one Iron and three universal goods become Ruby 3, Carrot
                // 2 and Iron 1, scoring 6 VPs. For RRRRCU, the universal good goes to Carrot and
                // Ruby stays at 4.
                List<GoodInfo> after = GoodInfo.GetGoodsCollectionAfterOptimalTransfromOfUniversalGoods(game.Players[0].OwnedGoods);
                Assert.Equal(transformed, string.Join(", ", after.Select(g => g.GoodType + " " + g.Amount)));
                Assert.Equal(victoryPoints, game.GetPlayersVictoryPoints(0));
            }
        }

        [Fact]
        public void TiesAreBrokenByMoneyTroopsAndRegionsExactTiesShareAPlaceSurrenderedPlayersNever()
        {
            using (new World(null))
            {
                PlayerGameResult Result(int vps, int money, int troops, int regions) => new PlayerGameResult { TotalVPs = vps, Money = money, TroopsOnBoard = troops, OwnedRegions = regions };
                GameState game = SetUp(1, 3, info =>
                {
                    // These are game 1's results for players 0 to 4. Player 4 has the most VPs but
                    // surrenders below.
                    info.GamesResults.Add(new[] { Result(8, 1, 5, 2), Result(10, 2, 0, 0), Result(8, 1, 6, 0), Result(10, 3, 0, 0), Result(12, 0, 0, 0) });
                    // In game 2, players 0, 1 and 4 tie exactly on 5 VPs, with nothing else.
                    info.GamesResults.Add(new[] { Result(5, 0, 0, 0), Result(5, 0, 0, 0), Result(4, 1, 1, 1), Result(4, 1, 1, 2), Result(5, 0, 0, 0) });
                    info.Players[4].Surrendered = true;
                    info.GameNumber = 3;
                    info.IsCurrentGameEnded = true;
                }, PlayerType.Human, PlayerType.AIEasy, PlayerType.AIEasy, PlayerType.AIEasy, PlayerType.AIEasy);

                string Order(PlayerInfo[] players, PlayerGameResult[] results) => string.Join(" ", players.Select(p => p.ID + ":" + results[p.ID].Place));
                PlayerGameResult[] results;
                // Players 3 and 1 tie on 10 VPs, and money of 3 against 2 puts player 3 first.
                // Players 2 and 0 tie on 8 VPs and 1 money, and troops of 6 against 5 decide
                // before regions of 0 against 2. Surrendered player 4 is last despite 12 VPs.
                Assert.Equal("3:1 1:2 2:3 0:4 4:5", Order(game.GetPlayersInWinOrder(0, out results), results));
                // Players 0 and 1 tie exactly and share place 1, so the next place is 3. Player
                // 3's 2 regions beat player 2's 1.
                Assert.Equal("0:1 1:1 3:3 2:4 4:5", Order(game.GetPlayersInWinOrder(1, out results), results));
                // Over the set, player 1 has 10 + 5 = 15, player 3 has 14, player 0 has 13 and
                // player 2 has 12.
                Assert.Equal("1:1 3:2 0:3 2:4 4:5", Order(game.GetPlayerInWinOrderInSet(out results), results));
                Assert.Equal(15, results[1].TotalVPs);
                // Game 3 of a three-game set has ended, so the set has ended.
                Assert.True(game.IsSetOfGamesEnded);
            }
        }

        [Serializable]
        private class NotASavedGame
        {
            /// <summary>
            /// Counts how many instances were rebuilt from a stream; the OnDeserialized method adds
            /// one each time.
            /// </summary>
            public static int Made;

            [System.Runtime.Serialization.OnDeserialized]
            private void Count(System.Runtime.Serialization.StreamingContext context) { Made++; }
        }

        [Fact]
        public void SavedGamesAndTurnsRoundTripAsStringsAndABadFileGivesNoGame()
        {
            using (new World(null))
            {
                GameState game = SetUp(7, 3, info =>
                {
                    Troops(info, 4, 0, 5);
                    info.Regions[4].Coins = 2;
                    info.Regions[4].MountainCityPlayerIndex = 1;
                    info.Players[1].OwnedGoodsFromTokens.Add(new GoodInfo { GoodType = GoodType.Iron, Amount = 1 });
                    info.Bids = new[] { 2, -1 };
                    info.PlayersOrder = new[] { 1, 0 };
                    info.GameNumber = 3;
                    info.IsCurrentGameEnded = true;
                }, PlayerType.Human, PlayerType.AIEasy);

                ComplexGameInfo read = GameDataManager.LoadGameFromFormatedString(GameDataManager.SaveGameToFormatedString(new ComplexGameInfo(game)));
                // Game 3 of 3 is ended, so the game read back is not unfinished.
                Assert.False(read.IsGameUnfinished());
                ComplexGameInfo.SetupGameFromGameInfo(read);
                GameState loaded = GameState.GameStateInstance;
                Region region = loaded.Board.GetRegions()[4];
                // The troops, coins and mountain city owner of region 4 come back as set.
                Assert.Equal((5, 2, 1), (region.GetNumberOfTroopsOfPlayerInRegion(1), region.NumberOfCoinsInRegion, region.MountainCityPlayerIndex));
                Assert.Equal(1, GoodInfo.GetAmountOfGoodInCollection(loaded.Players[1].OwnedGoodsFromTokens, GoodType.Iron));
                // The saved order puts player 1 before player 0.
                Assert.Equal(new[] { "Player 1", "Player 0" }, loaded.GetPlayersInOrder().Select(p => p.Name));
                Assert.Equal((2, -1), (loaded.GetBidLevelOfPlayer(0), loaded.GetBidLevelOfPlayer(1)));

                var turn = new ComplexPlayerTurnInfo { DoneMoves = new List<MoveInfo> { Move(ActionType.BuildCity, 1, -1, 4), Move(ActionType.AddSettlersToActions, 0) } };
                // TargetId is set separately from the region fields and must survive the round
                // trip.
                turn.DoneMoves[1].ActionData.TargetId = 1;
                ComplexPlayerTurnInfo readTurn = GameDataManager.GetPlayerTurnInfoFromFormatedString(GameDataManager.ConvertPlayerTurnInfoToFormatedString(turn));
                Assert.Equal((ActionType.BuildCity, 1), (readTurn.DoneMoves[0].ActionInfo.ActionType, readTurn.DoneMoves[1].ActionData.TargetId));
                // The turn read back resolves its target to the live board's region 4 object.
                Assert.Same(region, readTurn.DoneMoves[0].ActionData.TargetRegion);

                // No autosave exists yet. A text file written in its place is then read as no
                // game, and nothing can be continued.
                Assert.Null(GameDataManager.GetAutosaveGameData());
                File.WriteAllText(GameDataManager.GetPathForAutoSaveFile(), "not a saved game");
                Assert.Null(GameDataManager.GetAutosaveGameData());
                Assert.False(GameDataManager.IsAnyGameToContinue());

                // A file or string that holds another object than a saved game or a turn: nothing of it is made.
                byte[] other;
                using (var stream = new MemoryStream())
                {
#pragma warning disable SYSLIB0011
                    // The BinaryFormatter writes an object of another serializable type; the
                    // compiler warning about that formatter is turned off around this line.
                    new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter().Serialize(stream, new NotASavedGame());
#pragma warning restore SYSLIB0011
                    other = stream.ToArray();
                }
                File.WriteAllBytes(GameDataManager.GetPathForAutoSaveFile(), other);
                // Neither the autosave reader nor the two string readers, given the same bytes as
                // Base64, return an object.
                Assert.Null(GameDataManager.GetAutosaveGameData());
                Assert.Null(GameDataManager.LoadGameFromFormatedString(Convert.ToBase64String(other)));
                Assert.Null(GameDataManager.GetPlayerTurnInfoFromFormatedString(Convert.ToBase64String(other)));
                // Made stays 0, so no NotASavedGame was built while reading.
                Assert.Equal(0, NotASavedGame.Made);
            }
        }
    }
}
