/*
 * Awards achievements to the single local player of a game at two points. CheckOnHumanEndTurn
 * scans the moves of the last completed turn and the board. CheckOnEndGame runs once the game has
 * ended and scans the final results, the win counters and the board. Both first resolve the player
 * through getPlayerFromGameForAchievements and do nothing when it returns null. Running totals
 * such as recruited troops, built cities, wins and victory points live in GlobalPrefs, so
 * thresholds add up across games. Every award goes through unlockAchievement, which stores the ID
 * and raises OnAnchievementUnlocked only on the first unlock.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

/// <summary>
/// Holds no progress of its own apart from the event; all unlock state and counters are read from
/// and written to GlobalPrefs.
/// </summary>
public class AchievementsManager : MonoBehaviour{

	/// <summary>
	/// Upper bound of the 1-based numbering used by the static helpers, which gives A_001 through
	/// A_075; every ID unlocked in this class falls in that range.
	/// </summary>
	public const int AchievementsCount = 75;

	/// <summary>
	/// Raised by unlockAchievement with this manager as sender, only when an ID goes from locked to
	/// unlocked, so listeners never see the same achievement twice.
	/// </summary>
	public event OnAnchievementUnlockedHanlder OnAnchievementUnlocked;

	/// <summary>
	/// Walks the DoneMoves of the last completed turn in order, collecting per-turn totals and
	/// flags, then adds the totals to the lifetime counters and tests each threshold. Nothing is
	/// checked or counted when the turn info or its move list is null.
	/// </summary>
	public void CheckOnHumanEndTurn(){
		GameState gameState = GameState.GameStateInstance;
		PlayerInfo playerForAchievements = getPlayerFromGameForAchievements(gameState);
		if(playerForAchievements != null){
			Debug.Log("Sprawdzanie osiągnieć na koniec tury.");
			int recTroops = 0;
			int builtCities = 0;
			// Becomes true when any over-water move goes between regions that are water
			// neighbours.
			bool makeTheMostPromPlace = false;
			ComplexPlayerTurnInfo lastCompletedTurnInfo = gameState.LastCompletedTurn;
			PlayerInfo[] players = gameState.Players;
			// Turn flags used only by the mountains, builders and settlers checks near the end.
			bool builtCityInHomeRegion = false, 
			decidedToBuildTunnel = false, 
			decidedIfClaimBuilders = false,
			choosedRegionsForBuilders = false;
			// Stays -1 until an AddSettlersToActions move is seen. Because moves are scanned in
			// order, a PlaceNewArmies move made before that move still sees -1 and is not
			// recorded.
			int chosenRegionsID = -1;
			// Parallel lists: chosenTroopsRegions[k] is a placement's region and
			// chosenMoveIndex[k] is that move's index in DoneMoves. Both are added together so
			// their entries stay aligned.
			List<Region> chosenTroopsRegions = new List<Region>();
			List<int> chosenMoveIndex = new List<int>();

			if(lastCompletedTurnInfo != null && lastCompletedTurnInfo.DoneMoves != null){
				for(int i = 0; i < lastCompletedTurnInfo.DoneMoves.Count; i++){
					switch(lastCompletedTurnInfo.DoneMoves[i].ActionInfo.ActionType){
					case ActionType.PlaceNewArmies :
						recTroops += lastCompletedTurnInfo.DoneMoves[i].ActionInfo.Amount;
						// The city count is taken from the board as it is now, after the whole
						// turn, not as it was at that move.
						if(chosenRegionsID != -1 
							&& lastCompletedTurnInfo.DoneMoves[i].ActionData.TargetRegion.GetNumberOfCitiesOfPlayerInRegion(playerForAchievements.ID) > 0){
							chosenTroopsRegions.Add(lastCompletedTurnInfo.DoneMoves[i].ActionData.TargetRegion);
							chosenMoveIndex.Add(i);
						}
						break;
					case ActionType.BuildCity :
						builtCities += lastCompletedTurnInfo.DoneMoves[i].ActionInfo.Amount;
						// The |= keeps the flag true once any BuildCity move targets a region
						// whose MountainCityPlayerIndex equals the player's ID.
						builtCityInHomeRegion |= playerForAchievements.ID == lastCompletedTurnInfo.DoneMoves[i].ActionData.TargetRegion.MountainCityPlayerIndex;
						break;
					case ActionType.MoveArmiesOverWater :
						// Once one qualifying move is found, later over-water moves are not
						// tested.
						if(!makeTheMostPromPlace){
							makeTheMostPromPlace = lastCompletedTurnInfo.DoneMoves[i].ActionData.SourceRegion.IsRegionWaterNeighbourOfRegion(
								lastCompletedTurnInfo.DoneMoves[i].ActionData.TargetRegion);
						}
						break;
					case ActionType.DecideIfClaimBuilders :
						decidedIfClaimBuilders = true;
						// If several decision moves occur, the last one decides the value.
						decidedToBuildTunnel = lastCompletedTurnInfo.DoneMoves[i].ActionData.Decision;
						break;
					case ActionType.AddSettlersToActions :
						chosenRegionsID = lastCompletedTurnInfo.DoneMoves[i].ActionData.TargetId;
						choosedRegionsForBuilders = true;
						break;
					}
				}


				// The counters are increased before they are read back, so this turn counts toward
				// the thresholds. For example, 45 stored plus 7 recruited gives 52, which unlocks
				// A_005 only.
				GlobalPrefs.IncreaseRecruitedTroopsCounter(recTroops);
				GlobalPrefs.IncreaseBuiltCitiesCounterBy(builtCities);
				int amountOfRecruitedTroops = GlobalPrefs.AmountOfRecruitedTroops;
				#region Wykonaj kamieniołom
				// The tiers are nested, so reaching 1000 also attempts A_005 and A_006; repeats
				// are ignored by unlockAchievement.
				if(amountOfRecruitedTroops >= 50){
					unlockAchievement("A_005");
					if(amountOfRecruitedTroops >= 200){
						unlockAchievement("A_006");
						if(amountOfRecruitedTroops >= 1000){
							unlockAchievement("A_007");
						}
					}
				}
				#endregion

				#region Zbudowane miasta
				int amountOfBuiltCities = GlobalPrefs.AmountOfBuiltCities;
				if(amountOfBuiltCities >= 10){
					unlockAchievement("A_014");
					if(amountOfBuiltCities >= 50){
						unlockAchievement("A_015");
						if(amountOfBuiltCities >= 120){
							unlockAchievement("A_016");
						}
					}
				}
				#endregion

				#region Zostań Włączem Nr Jeden
				if(makeTheMostPromPlace){
					unlockAchievement("A_008");
				}
				#endregion

				// Largest troop count among the other players. It starts at 0, so with no rivals
				// the test below needs only 6 troops.
				int maxPLayersTroopsNumber = 0;
				for(int i = 0; i < players.Length; i++){
					if(playerForAchievements != players[i] && maxPLayersTroopsNumber < players[i].TroopsOnBoardNumber){
						maxPLayersTroopsNumber = players[i].TroopsOnBoardNumber;
					}
				}
				#region Osaczenie
				// For example, if the strongest rival has 10 troops on board, the player needs at
				// least 16.
				if((maxPLayersTroopsNumber + 6) <= playerForAchievements.TroopsOnBoardNumber){
					unlockAchievement("A_010");
				}
				#endregion

				#region Bogactwo
				// Only basic good types are tested, and the amount on the board excludes goods
				// from tokens. For example, 7 owned minus 2 from tokens gives 5, which must
				// strictly exceed that type's set maximum. The loop stops at the first match.
				List<GoodInfo> playerOwnedGoods = playerForAchievements.OwnedGoods;
				List<GoodInfo> playerOwnedGoodsFromTokens = playerForAchievements.OwnedGoodsFromTokens;
				for(int i = 0; i < playerOwnedGoods.Count; i++){
					if(GoodInfo.IsGoodTypeBasic(playerOwnedGoods[i].GoodType)){
						int boardPlayerAmountOfGood = playerOwnedGoods[i].Amount - GoodInfo.GetAmountOfGoodInCollection(playerOwnedGoodsFromTokens,playerOwnedGoods[i].GoodType);
						if(boardPlayerAmountOfGood > GoodInfo.GetMaxAmountOfGoodInSetForGoodType(playerOwnedGoods[i].GoodType)){
							unlockAchievement("A_035");
							break;
						}
					}
				}
				#endregion

				#region Punkty zwycięstwa w turze
				// The two checks are independent. A gain from 10 to 18 VPs in one turn unlocks
				// both A_057 and A_058.
				int vpsAtTurnStart = gameState.GetPlayersVictoryPointsAtBeginningOfHisLastTurn(playerForAchievements.ID);
				int currentVPs = gameState.GetPlayersVictoryPoints(playerForAchievements.ID);
				if(currentVPs >= vpsAtTurnStart + 6){
					unlockAchievement("A_057");
				}
				if(currentVPs >= vpsAtTurnStart + 8){
					unlockAchievement("A_058");
				}
				#endregion

				#region Budowniczy, Dekarz Oraz Bohater
				if(gameState.MountainsBuildersSettlersGame){
					#region Budowniczy
					if(builtCityInHomeRegion){
						unlockAchievement("A_065");
					}
					#endregion

					#region Dekarz
					// The region scan runs only when the player has at least 3 cities on board. It
					// counts regions that carry a MountainToken and whose MountainCityPlayerIndex
					// is the player's.
					if(playerForAchievements.CitiesOnBoardNumber >= 3){
						List<Region> allRegions = gameState.Board.GetRegions();
						int amountOfPlayerMountains = 0;
						for(int i = 0; i < allRegions.Count; i++){
							if(allRegions[i].MountainToken && allRegions[i].MountainCityPlayerIndex == playerForAchievements.ID){
								amountOfPlayerMountains++;
							}
						}
						if(amountOfPlayerMountains >= 3){
							unlockAchievement("A_066");
						}
					}
					#endregion

					#region Bohater
					// Each recorded placement region is tested in turn. If the player can no
					// longer recruit there, the flag is set at once. Otherwise, for regions that
					// are not the start city, the BuildCity moves are walked backward to find when
					// the player's current cities there were built. The loop stops at the first
					// region that sets the flag.
					if(choosedRegionsForBuilders && chosenTroopsRegions.Count > 0){
						bool deathOfRegion = false;
						for(int i = 0; i < chosenTroopsRegions.Count; i++){
							if(chosenTroopsRegions[i].CanPlayerRecruitInRegion(playerForAchievements.ID, -1)){
								if(!chosenTroopsRegions[i].IsStartCity) {
									if(builtCities >= 0){
										int playersCitiesInRegion = chosenTroopsRegions[i].GetNumberOfCitiesOfPlayerInRegion(playerForAchievements.ID);

										#region Odlicz od zbudowanych miast, te które wybudowano po wybraniu regionu
										// Subtracts BuildCity amounts for this region from the end
										// of the turn backward until the player's current count is
										// used up. Example: 1 city now, a build of 1 at move 5 and
										// a placement at move 3 leave 0 at j = 5, and 3 < 5 sets
										// the flag.
										for(int j = lastCompletedTurnInfo.DoneMoves.Count - 1; j >= 0; j--){
											if(lastCompletedTurnInfo.DoneMoves[j].ActionInfo.ActionType == ActionType.BuildCity
											   && (lastCompletedTurnInfo.DoneMoves[j].ActionData.TargetRegion == chosenTroopsRegions[i])){
												playersCitiesInRegion -= lastCompletedTurnInfo.DoneMoves[j].ActionInfo.Amount;
												if(playersCitiesInRegion <= 0){
													if(chosenMoveIndex[i] < j){
														deathOfRegion = true;
													}
													break;
												}
											}
										}
										#endregion
										if(deathOfRegion){
											break;
										}
									}
								}
							} else {
								// A recorded region where recruiting is no longer possible counts
								// without the backward scan.
								deathOfRegion = true;
								break;
							}
						}
						if(deathOfRegion) {
							unlockAchievement("A_068");
						}
					}
					#endregion

					#region I Co Z teraz zrobisz, Polubienie z górami, Oddanie nieudolności
					// A_069 needs the last decision to be true, and A_070 also needs a settlers
					// choice. A_071 needs a decision move whose last value was false.
					if(decidedToBuildTunnel){
						unlockAchievement("A_069");
					}
					if(decidedToBuildTunnel && choosedRegionsForBuilders){
						unlockAchievement("A_070");
					}
					if(decidedIfClaimBuilders && !decidedToBuildTunnel){
						unlockAchievement("A_071");
					}
					#endregion

				}
				#endregion
			}
		} 
	}

	/// <summary>
	/// Runs only when the game has ended. Results are requested for index GameNumber - 1, while the
	/// set section below requests indexes 0 to GamesAmountInSet - 1 in the same way.
	/// </summary>
	public void CheckOnEndGame(){
		GameState gameState = GameState.GameStateInstance;
		PlayerInfo playerForAchievements = getPlayerFromGameForAchievements(gameState);
		if(playerForAchievements != null && gameState.IsCurrentGameEnded){
			Debug.Log("Sprawdzanie osiągnieć na koniec gry.");
			PlayerGameResult[] playersGameResults = null;
			PlayerInfo[] playersInWinOrder = gameState.GetPlayersInWinOrder(gameState.GameNumber - 1 , out playersGameResults);
			if(playersGameResults != null){

				// Results are indexed by player ID, not by place.
				PlayerGameResult playerGameResult = playersGameResults[playerForAchievements.ID];
				PlayerGameResult secondPlayerGameResult = null;
				// getWinnerForResults returns null on a shared first place, so a tie for first is
				// not a win here and resets the streak counter below.
				PlayerInfo gameWinner = getWinnerForResults(playersInWinOrder, playersGameResults, out secondPlayerGameResult);
				bool isPlayerGameWinner = object.ReferenceEquals(playerForAchievements, gameWinner);

				List<GoodInfo> playerOwnedGoods = GoodInfo.GetOptimalTransformOfUniversalGoodsInGoodsCollection(playerGameResult.OwnedGoods);
				// Used by the full-set checks further down, which run whether or not the player
				// won.
				List<GoodInfo> goodsAfterUniversalsTransform = GoodInfo.GetGoodsCollectionAfterOptimalTransfromOfUniversalGoods(playerGameResult.OwnedGoods);

				// Counted for every finished game, won or lost.
				GlobalPrefs.IncreaseFinishedGamesCounter();

				if(isPlayerGameWinner){
					GlobalPrefs.IncreaseWonGamesCounter();
					GlobalPrefs.IncreaseWonGamesInRowCounter();


					#region Fantastyczne Medina
					// Nested tiers at 1, 10, 100 and 500 lifetime wins, with the counter already
					// including this game.
					int amountOfWonGames = GlobalPrefs.AmountOfWonGames;
					if(amountOfWonGames >= 1){
						unlockAchievement("A_001");
						if(amountOfWonGames >= 10){
							unlockAchievement("A_002");
							if(amountOfWonGames >= 100){
								unlockAchievement("A_003");
								if(amountOfWonGames >= 500){
									unlockAchievement("A_004");
								}
							}
						}
					}
					#endregion

					#region Efektywny Maszynista
					// These read the player's live board counts, not the stored game result.
					if(playerForAchievements.CitiesOnBoardNumber == 3 && playerForAchievements.TroopsOnBoardNumber == 18){
						unlockAchievement("A_009");
					}
					#endregion

					#region Minimalista
					if(playerForAchievements.TroopsOnBoardNumber == 7){
						unlockAchievement("A_011");
					}
					#endregion

					#region Razem Można
					if(!playerForAchievements.PlayerUsedWaterConnection){
						unlockAchievement("A_012");
					}
					#endregion

					#region Dominacja
					// Kept for the sea-map check below, which needs at least 4 controlled
					// continents.
					int continentsNumber = gameState.Board.GetContinentsNumberControlledByPlayer(playerForAchievements.ID);
					if(continentsNumber >= 3){
						unlockAchievement("A_013");
					}
					#endregion

					#region Niewiarygodne
					// A_017 is attempted for each continent of at least 3 regions where the player
					// holds every region. A continent with zero player regions clears
					// allContinentsControlled, so A_020 needs at least one region on every
					// continent.
					List<Continent> continents = gameState.Board.GetContinents();
					bool allContinentsControlled = true;
					for(int i = 0; i < continents.Count; i++){
						int regionNumber = continents[i].GetRegionsNumberControlledByPlayer(playerForAchievements.ID);
						if(continents[i].NumberOfRegions >= 3 && regionNumber == continents[i].NumberOfRegions){
							unlockAchievement("A_017");
						}
						if(regionNumber == 0){
							allContinentsControlled = false;
						}

					}
					#endregion

					#region Neutralizator
					if(gameState.Board.GetContinentsNumberControlledByPlayer(playerForAchievements.ID) == 0){
						unlockAchievement("A_018");
					}
					#endregion

					#region Osąd Ostateczny
					// A_019 needs zero of the player's troops in every region of the start
					// region's continent.
					List<Region> regions = gameState.Board.GetStartRegion().Continent.GetRegions();
					bool finalJudgmentAchieved = true;
					for(int i = 0; i < regions.Count; i++){
						if(regions[i].GetNumberOfTroopsOfPlayerInRegion(playerForAchievements.ID) != 0){
							finalJudgmentAchieved = false;
							break;
						}
					}
					if(finalJudgmentAchieved){
						unlockAchievement("A_019");
					}
					if(allContinentsControlled){
						unlockAchievement("A_020");
					}
					#endregion

					#region Topografista, Plotkarz, Szczęśliwiec i Pasmo porażek
					bool playerStartedGame = playerForAchievements == gameState.PlayerSelectedToStartGame;
					bool wonSingle = true;
					// Second in win order, while the winner sits at index 0 as in
					// getWinnerForResults.
					PlayerInfo playerWithLastChance = playersInWinOrder[1];
					// Stays true only if every other player is AIHard; one AIMedium opponent makes
					// it false.
					for(int i = 0; i < playersInWinOrder.Length; i++){
						if(playersInWinOrder[i] != playerForAchievements && playersInWinOrder[i].PlayerType != PlayerType.AIHard){
							wonSingle = false;
							break;
						}
					}
					if(gameState.NumberOfPlayers == 2){
						// Mathf.Abs makes the order of the two results irrelevant. For example, 24
						// against 13 gives 11, which passes, and the runner-up's AI type picks
						// A_022, A_023 or A_024.
						if(Mathf.Abs(playersGameResults[0].TotalVPs - playersGameResults[1].TotalVPs) >= 10){
							switch(playerWithLastChance.PlayerType){
							case PlayerType.AIEasy : unlockAchievement("A_022");
								break;
							case PlayerType.AIMedium : unlockAchievement("A_023");
								break;
							case PlayerType.AIHard : unlockAchievement("A_024");
								break;
							}
						}
						if(wonSingle){
							unlockAchievement("A_039");
							if(playerStartedGame){
								unlockAchievement("A_043");
							}
						}
					} else if(gameState.NumberOfPlayers == 3){
						if(wonSingle){
							unlockAchievement("A_040");
							if(playerStartedGame){
								unlockAchievement("A_044");
							}
						}
					} else if(gameState.NumberOfPlayers == 4){
						if(wonSingle){
							unlockAchievement("A_041");
							if(playerStartedGame){
								unlockAchievement("A_045");
							}
						}
					} else if(gameState.NumberOfPlayers == 5){
						if(wonSingle){
							unlockAchievement("A_042");
							if(playerStartedGame){
								unlockAchievement("A_046");
							}
						}
					}
					#endregion

					#region Idealista
					// Amounts per good type from the stored result. A_032 needs every slot above
					// zero; any empty slot blocks it.
					int[] goodsInSet = GoodInfo.GetArrayOfAmountOfGoodsFromCollection(playerGameResult.OwnedGoods , false);
					if(goodsInSet[GoodInfo.GetIndexFromGoodType(GoodType.Universal , true)] == 0){
						unlockAchievement("A_029");
					}
					if(goodsInSet[GoodInfo.GetIndexFromGoodType(GoodType.Ruby , true)] == 0){
						unlockAchievement("A_030");
					}
					if(goodsInSet[GoodInfo.GetIndexFromGoodType(GoodType.Carrot , true)] == 0 &&
						goodsInSet[GoodInfo.GetIndexFromGoodType(GoodType.Iron , true)] == 0 ){
						unlockAchievement("A_031");
					}
					bool noOptimalGood = true;
					for(int i = 0 ; i < goodsInSet.Length ; i++){
						if(goodsInSet[i] == 0) {
							noOptimalGood = false;
							break;
						}
					}
					if(noOptimalGood){
						unlockAchievement("A_032");
					}
					#endregion

					#region Dzwon , Medalik , Nacięcie i Odbitka
					// Tie on VPs with the second-placed result, settled by money, then troops,
					// then regions. At most one of A_047, A_048 or A_049 can apply, and every such
					// tie counts toward A_050 at 10.
					if(playerGameResult.TotalVPs == secondPlayerGameResult.TotalVPs){
						if(playerGameResult.Money != secondPlayerGameResult.Money){
							unlockAchievement("A_047");
						}
						if(playerGameResult.Money == secondPlayerGameResult.Money && 
							playerGameResult.TroopsOnBoard != secondPlayerGameResult.TroopsOnBoard){
							unlockAchievement("A_048");
						}
						if(playerGameResult.Money == secondPlayerGameResult.Money && 
							playerGameResult.TroopsOnBoard == secondPlayerGameResult.TroopsOnBoard &&
							playerGameResult.OwnedRegions != secondPlayerGameResult.OwnedRegions){
							unlockAchievement("A_049");
						}
						GlobalPrefs.IncreaseWonGamesByTiebreakCounter();
						if(GlobalPrefs.AmountOfWonGamesByTiebreak >= 10){
							unlockAchievement("A_050");
						}
					}
					#endregion

					#region Original , Ryzykant i Asceta
					// A_051 needs 5 or more money at the end; A_052 needs exactly 0.
					if(playerGameResult.Money >= 5){
						unlockAchievement("A_051");
					}
					if(playerGameResult.Money == 0){
						unlockAchievement("A_052");
					}
					#endregion

					#region Z Pomocą , Zmotywowany i Niewidzialny
					if(gameState.MultiplayerGame){
						unlockAchievement("A_055");
					}
					// The value returned for the game's start time is compared with 8 × 60 × 1000
					// = 480,000 ms.
					if(GlobalConsts.GetTimeLeftFromTimeInMiliseconds(gameState.StartTimeInMiliseconds) <= 8L * 60L * 1000L){
						unlockAchievement("A_056");
					}
					// The streak was already increased for this win above, so the fifth
					// consecutive win qualifies.
					if(GlobalPrefs.AmountOfWonGamesInRow >= 5){
						unlockAchievement("A_062");
					}
					#endregion

					#region Gra po zachodzie słonka i Lęk Wysokości
					// Takes the first board map whose MapPrefabNumber is 3; each of its two
					// continents is checked only if found.
					Map map4 = null;
					for(int i = 0; i < gameState.Board.Maps.Count;i++){
						if(gameState.Board.Maps[i].MapPrefabNumber == 3){
							map4 = gameState.Board.Maps[i];
							break;
						}
					}
					if(map4 != null){
						Continent mapSlope = map4.GetContinent(1);
						Continent mapMountains = map4.GetContinent(3);
						if(mapSlope != null && mapSlope.GetWinningPlayerOnContinent() == playerForAchievements.ID){
							unlockAchievement("A_063");
						}
						if(mapMountains != null && mapMountains.GetWinningPlayerOnContinent() == playerForAchievements.ID){
							unlockAchievement("A_064");
						}
					}
					#endregion

					#region Morski Głos Wolności 
					// A_072 goes to any winner under sea-map rules. The other three add a
					// condition each, with A_073 reusing the continent count from above.
					if(gameState.SeaMapRulesApplied){
						unlockAchievement("A_072");

						if(continentsNumber >= 4){
							unlockAchievement("A_073");
						}

						if(!playerForAchievements.PlayerUsedAddShipToRegularMovementAction){
							unlockAchievement("A_074");
						}

						if(gameState.MountainsBuildersSettlersGame){
							unlockAchievement("A_075");
						}
					}
					#endregion
				} else {
					// Any game without a sole win by this player resets the streak.
					GlobalPrefs.ResetWonGamesInRowCounter();
				}

				#region Set
				// Runs whether the player won this game or not, but only when a set of exactly 3
				// games has ended. The out parameter secondPlayerResultsInSet only receives values
				// that are not used here.
				if(gameState.IsSetOfGamesEnded && gameState.GamesAmountInSet == 3){
					PlayerGameResult[] playersGameResultsInSet = null;
					PlayerGameResult secondPlayerResultsInSet = null;
					
					PlayerInfo[] playersInSetWinOrder = gameState.GetPlayerInWinOrderInSet(out playersGameResultsInSet);
					int playerWinAmountInSet = 0;
					// Counts the set's games where this player was the sole winner: all 3 gives
					// A_053, while none together with being sole set winner gives A_054.
					for(int i = 0; i < gameState.GamesAmountInSet; i++){
						PlayerGameResult[] iPlayerResults;
						PlayerInfo[] iPlayersInWinOrder = gameState.GetPlayersInWinOrder(i, out iPlayerResults);
						PlayerInfo iGameWinner = getWinnerForResults(iPlayersInWinOrder, iPlayerResults, out secondPlayerResultsInSet);
						if(object.ReferenceEquals(playerForAchievements, iGameWinner)){
							playerWinAmountInSet++;
						}
					}
					PlayerInfo setWinner = getWinnerForResults(playersInSetWinOrder, playersGameResultsInSet, out secondPlayerResultsInSet);

					if(playerWinAmountInSet == gameState.GamesAmountInSet){
						unlockAchievement("A_053");
					} else if(playerWinAmountInSet == 0 && object.ReferenceEquals(playerForAchievements, setWinner)) {
						unlockAchievement("A_054");
					}
				}
				#endregion

				#region I Po Co To Komu
				if(gameState.GoodsTokenGame){
					List<Region> allRegions = gameState.Board.GetRegions();
					bool noTokenControlledByOthers = true;
					for(int i = 0; i < allRegions.Count; i++){
						// A_021 needs the player to be the winning player in every region that has
						// a good token.
						if(allRegions[i].HasGoodToken && allRegions[i].GetWinningPlayerInRegion() != playerForAchievements.ID){
							noTokenControlledByOthers = false;
							break;
						}
					}
					if(noTokenControlledByOthers){
						unlockAchievement("A_021");
					}
				}
				#endregion

				#region Zatroskany o egzystencję
				// Counts good types, after the optimal universal transform, that reach their set
				// maximum. For example, two full sets give A_025, and a third adds A_026. A full
				// Carrot set gives A_027 either way.
				int optimalGoodsWithFullSetNumber = 0;
				bool anyOptimalGoodIsFruit = false;
				for(int i = 0; i < goodsAfterUniversalsTransform.Count; i ++){
					if(GoodInfo.GetMaxAmountOfGoodInSetForGoodType(goodsAfterUniversalsTransform[i].GoodType) <= goodsAfterUniversalsTransform[i].Amount){
						optimalGoodsWithFullSetNumber++;
						if(goodsAfterUniversalsTransform[i].GoodType == GoodType.Carrot){
							anyOptimalGoodIsFruit = true;
						}
					}
				}
				if(optimalGoodsWithFullSetNumber >= 2){
					unlockAchievement("A_025");
					if(optimalGoodsWithFullSetNumber >= 3){
						unlockAchievement("A_026");
					}
				}
				if(anyOptimalGoodIsFruit){
					unlockAchievement("A_027");
				}
				#endregion

				#region Więcej niemal oznacza mniej
				if(playerGameResult.OwnedRegions >= 12){
					unlockAchievement("A_028");
				}
				#endregion

				#region Ponadprzeciętny
				bool otherPlayerOptimalSet = false;
				bool otherPlayerHasUniversal = false;
				// Uses the other players' live OwnedGoods. Each flag stops being tested once it
				// turns true, and A_033 or A_034 is granted only if no rival trips it.
				for(int i = 0; i < playersInWinOrder.Length; i++){
					if(playersInWinOrder[i] != playerForAchievements){
						if(!otherPlayerHasUniversal){
							otherPlayerHasUniversal = GoodInfo.GetAmountOfGoodInCollection(playersInWinOrder[i].OwnedGoods , GoodType.Universal) > 0;
						}
						if(!otherPlayerOptimalSet){
							List<GoodInfo> otherPlayerGoodsAfterUniversalsTransform = GoodInfo.GetGoodsCollectionAfterOptimalTransfromOfUniversalGoods(playersInWinOrder[i].OwnedGoods);
							for(int j = 0 ; j < otherPlayerGoodsAfterUniversalsTransform.Count ; j++){
								if(GoodInfo.GetMaxAmountOfGoodInSetForGoodType(otherPlayerGoodsAfterUniversalsTransform[j].GoodType) <= otherPlayerGoodsAfterUniversalsTransform[j].Amount){
									otherPlayerOptimalSet = true;
									break;
								}
							}
						}
					}
				}
				if(!otherPlayerOptimalSet){
					unlockAchievement("A_033");
				}
				if(!otherPlayerHasUniversal){
					unlockAchievement("A_034");
				}

				#endregion

				#region Masterklasa , Genialne i Najlepsza dekada
				// Per-game tiers at 20, 25 and 30 VPs. The lifetime total then has this game added
				// before its 100, 500 and 1000 tiers are tested.
				if(playerGameResult.TotalVPs >= 20){
					unlockAchievement("A_036");
					if(playerGameResult.TotalVPs >= 25){
						unlockAchievement("A_037");
						if(playerGameResult.TotalVPs >= 30){
							unlockAchievement("A_038");
						}
					}
				}
				GlobalPrefs.IncreaseTotalVPsCounterBy(playerGameResult.TotalVPs);
				int totalVPsNumber = GlobalPrefs.AmountOfTotalVPs;
				if(totalVPsNumber >= 100){
					unlockAchievement("A_059");
					if(totalVPsNumber >= 500){
						unlockAchievement("A_060");
						if( totalVPsNumber >= 1000){
							unlockAchievement("A_061");
						}
					}
				}
				#endregion

				#region Wszystkie góry
				if(gameState.MountainsBuildersSettlersGame){
					List<Region> allRegions = gameState.Board.GetRegions();
					int mountainsNumber = 0;
					int playerMountainsNumber = 0;
					// Counts every region with a MountainToken and those where the player is the
					// winning player; with no mountain regions, 0 == 0 still unlocks A_067.
					for(int i = 0; i < allRegions.Count; i++){
						if(allRegions[i].MountainToken){
							mountainsNumber++;
							if(allRegions[i].GetWinningPlayerInRegion() == playerForAchievements.ID){
								playerMountainsNumber++;
							}
						}
					}
					if(playerMountainsNumber == mountainsNumber){
						unlockAchievement("A_067");
					}
				}
				#endregion

			}

		} 
	}

	/// <summary>
	/// Title and description come from the localisation keys ID + "_Title" and ID + "_Desc".
	/// Unlocked is read from GlobalPrefs at call time, and every ID gets the same two sprites.
	/// </summary>
	public static ComplexAchievementData GetAchievementDataForAchievementID(string achievementId){
		ComplexAchievementData result;
		result.ID = achievementId;
		result.Title = Localization.Get(achievementId + "_Title");
		result.Description = Localization.Get(achievementId + "_Desc");
		result.Unlocked = GlobalPrefs.IsAchievementUnlocked(achievementId);
		result.IconSprite = QuanovoAtlasesCollector.Instance.UIAtlas.GetSpriteByName("ic_achievements_unlocked");
		result.IconLockedSprite = QuanovoAtlasesCollector.Instance.UIAtlas.GetSpriteByName("ic_achievements_lock");

		return result;
	}

	/// <summary>
	/// Returns IDs in numeric order, A_001 first.
	/// </summary>
	public static List<string> GetAllAchievementsIDs(){
		List<string> allAchievements = new List<string>();
		for(int i = 1; i <= AchievementsCount; i++){
			allAchievements.Add(GetAchievementIDForNumber(i));
		}
		return allAchievements;
	}
	/// <summary>
	/// "D3" pads to three digits, so 5 gives "A_005" and 75 gives "A_075".
	/// </summary>
	public static string GetAchievementIDForNumber(int number){
		return "A_" + number.ToString("D3");
	}

	/// <summary>
	/// Only IDs numbered 1 to AchievementsCount are counted.
	/// </summary>
	public static int GetNumberOfUnlockedAchievements(){
		int result = 0;
		for(int i = 1; i <= AchievementsCount; i++){
			if(GlobalPrefs.IsAchievementUnlocked(GetAchievementIDForNumber(i))){
				result ++;
			}
		}
		return result;
	}

	public bool IsAchievementUnlocked(string achievementId){
		return GlobalPrefs.IsAchievementUnlocked(achievementId);
	}

	/// <summary>
	/// With exactly one Human player, that player is used. Otherwise a player is returned only in a
	/// multiplayer game with an active helper and a local index other than -1. A local game with
	/// two humans therefore returns null and no achievements are checked.
	/// </summary>
	private PlayerInfo getPlayerFromGameForAchievements(GameState gameState){
		PlayerInfo result = null;
		if(gameState != null){
			int humanPlayersInGame = gameState.GetNumberOfHumanPlayersInGame();
			if(humanPlayersInGame == 1){
				for(int i = 0; i < gameState.Players.Length; i++){
					if(gameState.Players[i].PlayerType == PlayerType.Human){
						result = gameState.Players[i];
						break;
					}
				}
			} else {
				if(gameState.MultiplayerGame && MultiplayerHelper.IsMultiplayerHelperInstanceActive){
					int playerInGameId = MultiplayerHelper.Instance.GetLocalPlayerInGameId();
					if(playerInGameId != -1){
						result = gameState.Players[playerInGameId];
					}
				}
			}
		}
		return result;
	}

	/// <summary>
	/// Returns playersInWinOrder[0] only when exactly one result has Place 1. secondPlayerResults
	/// ends as the last result with Place 2, or null if there is none. Places {1, 1, 3} give a null
	/// winner and a null second result.
	/// </summary>
	private PlayerInfo getWinnerForResults(PlayerInfo[] playersInWinOrder , PlayerGameResult[] playersGameResults , out PlayerGameResult secondPlayerResults){
		PlayerInfo result = null;
		secondPlayerResults = null;
		int placesOfFirstCounter = 0;
		for(int i = 0; i < playersGameResults.Length; i++){
			if(playersGameResults[i].Place == 1){
				placesOfFirstCounter++;
			} else if(playersGameResults[i].Place == 2){
				secondPlayerResults = playersGameResults[i];
			}
		}
		if(placesOfFirstCounter == 1){
			result = playersInWinOrder[0];
		}
		return result;
	}

	/// <summary>
	/// Checks, stores, then notifies, so a second call for the same ID does nothing.
	/// </summary>
	private void unlockAchievement(string achievementId){
		if(!IsAchievementUnlocked(achievementId)){
			GlobalPrefs.UnlockAchievement(achievementId);
			if(OnAnchievementUnlocked != null){
				OnAnchievementUnlocked(this , GetAchievementDataForAchievementID(achievementId));
			}
		}
	}

	#region EventHandler Declarations
	/// <summary>
	/// Signature of OnAnchievementUnlocked; the data argument is built by
	/// GetAchievementDataForAchievementID.
	/// </summary>
	public delegate void OnAnchievementUnlockedHanlder(object sender , ComplexAchievementData achievmentData);
	#endregion

}
