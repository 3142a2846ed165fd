/*
 * Runs one game on top of a ComplexGameInfo and a board whose regions share that info's region
 * entries. Both constructors end in the internal one, which binds each region to its entry by
 * index, recounts each player's troops and cities from the regions, and makes the new object the
 * current game. Most properties read straight from the info. Victory points, rankings and places
 * are worked out on each call from the board and the stored results. Every ranking goes through
 * getPlayersInOrderOfResults, which sorts a copy of the players with compareResults and writes
 * each result's Place.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// The game being played: players, board, phase, turns and results. Its state is a ComplexGameInfo whose
/// region entries the board's regions share; everything else is computed from it.
/// </summary>
public class GameState
{
    private static GameState instance;

    /// <summary>
    /// The current game: the last one built, while its board exists.
    /// </summary>
    public static GameState GameStateInstance
    {
        get
        {
            // Board is a Unity object, so once it has been destroyed it compares equal to null and
            // no game counts as current.
            return instance != null && instance.Board != null ? instance : null;
        }
    }

    /// <summary>
    /// For a new game, newGameInfo leaves Regions null, so the board's own region entries become
    /// the info's.
    /// </summary>
    public GameState(List<PlayerSetupData> playersData, Board board, bool goodTokens, int gamesAmountInSet, bool mountainsExpansionRules, bool multiplayerGame)
        : this(newGameInfo(playersData, board, goodTokens, gamesAmountInSet, mountainsExpansionRules, multiplayerGame), board)
    {
    }

    /// <summary>
    /// For a loaded game, the info's region entries must follow the board's region order, since
    /// region i takes entry i.
    /// </summary>
    internal GameState(ComplexGameInfo info, Board board)
    {
        Info = info;
        Board = board;
        List<Region> regions = board.GetRegions();
        if (info.Regions == null)
        {
            // Gathers the entries that Board.createMap made, so from here on the info and the
            // regions hold the same objects.
            info.Regions = regions.ConvertAll(region => region.Info).ToArray();
        }
        for (int i = 0; i < regions.Count; i++)
        {
            // Each region shares its entry, so a change made through a region shows in the info
            // and in any snapshot taken of it.
            regions[i].Info = info.Regions[i];
        }
        foreach (PlayerInfo player in info.Players)
        {
            // The counts are rebuilt from the regions rather than kept from the saved players. For
            // example, regions holding 3 and 2 of a player's troops give him 5.
            player.TroopsOnBoardNumber = 0;
            player.CitiesOnBoardNumber = 0;
            foreach (Region region in regions)
            {
                player.TroopsOnBoardNumber += region.GetNumberOfTroopsOfPlayerInRegion(player.ID);
                player.CitiesOnBoardNumber += region.GetNumberOfCitiesOfPlayerInRegion(player.ID);
            }
        }
        // Set last, so GameStateInstance still returns the previous game while this one is being
        // built.
        instance = this;
    }

    internal ComplexGameInfo Info { get; private set; }

    public PlayerInfo[] Players
    {
        get
        {
            return Info.Players;
        }
    }

    public int NumberOfPlayers
    {
        get
        {
            return Info.Players.Length;
        }
    }

    public PlayerInfo CurrentPlayer
    {
        get
        {
            // Player IDs equal indexes into Players, because newGameInfo gives player i the ID i.
            return Info.Players[Info.CurrentPlayerId];
        }
    }

    public GamePhase GamePhase
    {
        get
        {
            return Info.GamePhase;
        }
    }

    public Board Board { get; private set; }

    public bool MultiplayerGame
    {
        get
        {
            return Info.MultiplayerGame;
        }
    }

    public int GamesAmountInSet
    {
        get
        {
            return Info.GamesAmountInSet;
        }
    }

    public int GameNumber
    {
        get
        {
            return Info.GameNumber;
        }
    }

    public bool IsCurrentGameEnded
    {
        get
        {
            return Info.IsCurrentGameEnded;
        }
    }

    public bool IsSetOfGamesEnded
    {
        get
        {
            return !Info.IsGameUnfinished();
        }
    }

    public bool GoodsTokenGame
    {
        get
        {
            return Info.GoodTokens;
        }
    }

    public bool MountainsBuildersSettlersGame
    {
        get
        {
            return Info.MountainsExpansionRules;
        }
    }

    public bool SeaMapRulesApplied
    {
        get
        {
            return Board.Maps.Exists(map => map.IsSeaMap);
        }
    }

    public bool IsAnyActionExpected
    {
        get
        {
            return Info.IsAnyActionExpected;
        }
    }

    public bool IsCardSelectionOperationExpected
    {
        get
        {
            return Info.IsCardSelectionOperationExpected;
        }
    }

    public ComplexPlayerTurnInfo LastCompletedTurn
    {
        get
        {
            return Info.LastCompletedTurn;
        }
    }

    public PlayerInfo PlayerSelectedToStartGame
    {
        get
        {
            return Info.PlayerSelectedToStartGameId < 0 ? null : Info.Players[Info.PlayerSelectedToStartGameId];
        }
    }

    public long StartTimeInMiliseconds
    {
        get
        {
            return Info.StartTimeInMiliseconds;
        }
    }

    public PlayerInfo[] GetPlayersInOrder()
    {
        // PlayersOrder holds IDs, and each is turned into its player. With the order {2, 0, 1},
        // player 2 comes first.
        return Array.ConvertAll(Info.PlayersOrder, playerId => Info.Players[playerId]);
    }

    public int GetBidLevelOfPlayer(int playerId)
    {
        return Info.Bids[playerId];
    }

    /// <summary>
    /// The players in the order of their result in game gameId (from 0); results (by player ID) is null while
    /// that game has none.
    /// </summary>
    public PlayerInfo[] GetPlayersInWinOrder(int gameId, out PlayerGameResult[] results)
    {
        results = null;
        if (gameId < Info.GamesResults.Count)
        {
            results = Info.GamesResults[gameId];
        }
        else if (gameId == GameNumber - 1 && IsCurrentGameEnded)
        {
            // When a game has no stored entry, its results are built from the board, but only once
            // the current game has ended. GameNumber counts from 1, so game 3 has gameId 2.
            results = Array.ConvertAll(Players, player => new PlayerGameResult
            {
                TotalVPs = GetPlayersVictoryPoints(player.ID),
                Money = player.Money,
                TroopsOnBoard = player.TroopsOnBoardNumber,
                OwnedRegions = Board.GetRegions().FindAll(region => region.GetWinningPlayerInRegion() == player.ID).Count,
                OwnedGoods = player.OwnedGoods
            });
        }

        // When results is null, the players come back in ID order and no Place is set.
        return getPlayersInOrderOfResults(results);
    }

    /// <summary>
    /// The same for the whole set, each figure summed over its games; no results until the set has ended.
    /// </summary>
    public PlayerInfo[] GetPlayerInWinOrderInSet(out PlayerGameResult[] results)
    {
        results = null;
        // Once the set has ended, every gameId has results. In a set of 3 ending in game 3, games
        // 0 and 1 come from the stored list and game 2 is built from the board.
        if (IsSetOfGamesEnded)
        {
            results = Array.ConvertAll(Players, player => new PlayerGameResult());
            for (int gameId = 0; gameId < GamesAmountInSet; gameId++)
            {
                PlayerGameResult[] gameResults;
                // Besides returning the results, this call writes the Place of that game's
                // results.
                GetPlayersInWinOrder(gameId, out gameResults);
                for (int i = 0; i < results.Length; i++)
                {
                    // Both arrays follow the order of Players, so index i is player i. Goods are
                    // not summed, so OwnedGoods stays null in the set's results.
                    results[i].TotalVPs += gameResults[i].TotalVPs;
                    results[i].Money += gameResults[i].Money;
                    results[i].TroopsOnBoard += gameResults[i].TroopsOnBoard;
                    results[i].OwnedRegions += gameResults[i].OwnedRegions;
                }
            }
        }

        return getPlayersInOrderOfResults(results);
    }

    /// <summary>
    /// Regions and continents controlled, one point each, and the goods' points.
    /// </summary>
    public int GetPlayersVictoryPoints(int playerId)
    {
        // Each region won and each continent controlled scores one point.
        int victoryPoints = Board.GetRegions().FindAll(region => region.GetWinningPlayerInRegion() == playerId).Count
            + Board.GetContinentsNumberControlledByPlayer(playerId);
        // Universal goods are first turned into the types where they fill sets, then each type
        // scores up to its full set. With 2 Ruby and 3 Universal, one Universal tops Ruby up to 3
        // and two become Carrot, so goods score 3 + 2 = 5.
        foreach (GoodInfo good in GoodInfo.GetGoodsCollectionAfterOptimalTransfromOfUniversalGoods(Info.Players[playerId].OwnedGoods))
        {
            victoryPoints += Math.Min(good.Amount, GoodInfo.GetMaxAmountOfGoodInSetForGoodType(good.GoodType));
        }

        return victoryPoints;
    }

    public int GetPlayersVictoryPointsAtBeginningOfHisLastTurn(int playerId)
    {
        return Info.VictoryPointsAtTurnStart[playerId];
    }

    public int GetNumberOfHumanPlayersInGame()
    {
        return Array.FindAll(Players, player => player.PlayerType == PlayerType.Human).Length;
    }

    private static ComplexGameInfo newGameInfo(List<PlayerSetupData> playersData, Board board, bool goodTokens, int gamesAmountInSet, bool mountainsExpansionRules, bool multiplayerGame)
    {
        ComplexGameInfo info = new ComplexGameInfo();
        // Stored from 1, which undoes createMap's minus one, so CreateBoard rebuilds the same maps
        // from these numbers.
        info.MapNumbers = board.Maps.ConvertAll(map => map.MapPrefabNumber + 1);
        info.Players = new PlayerInfo[playersData.Count];
        info.Bids = new int[playersData.Count];
        info.VictoryPointsAtTurnStart = new int[playersData.Count];
        info.PlayersOrder = new int[playersData.Count];
        for (int i = 0; i < playersData.Count; i++)
        {
            info.Players[i] = new PlayerInfo { ID = i, Name = playersData[i].Name, PlayerColor = playersData[i].PlayerColor, PlayerType = playersData[i].PlayerType };
            info.Players[i].OwnedGoods = new List<GoodInfo>();
            info.Players[i].OwnedGoodsFromTokens = new List<GoodInfo>();
            // A bid of -1 means no bid yet, and the first order is by ID.
            info.Bids[i] = -1;
            info.PlayersOrder[i] = i;
        }
        info.GoodTokens = goodTokens;
        info.GamesAmountInSet = gamesAmountInSet;
        info.MountainsExpansionRules = mountainsExpansionRules;
        info.MultiplayerGame = multiplayerGame;
        info.StartTimeInMiliseconds = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();

        return info;
    }

    // Surrendered players come last and never tie; the others by victory points, then money, troops on the
    // board and regions owned. Exact ties share a place.
    private PlayerInfo[] getPlayersInOrderOfResults(PlayerGameResult[] results)
    {
        // Sorts a copy, so the order of Players never changes.
        PlayerInfo[] players = (PlayerInfo[])Players.Clone();
        if (results != null)
        {
            // Array.Sort is not stable, so equal results fall back to the lower ID first and the
            // order is the same on every call.
            Array.Sort(players, (a, b) => compareResults(a, b, results) != 0 ? compareResults(a, b, results) : a.ID - b.ID);
            for (int i = 0; i < players.Length; i++)
            {
                // Tied players share the place of the first tied player, and the next player skips
                // a place: A ahead, B and C equal after A, then D gives places 1, 2, 2, 4.
                results[players[i].ID].Place = i > 0 && compareResults(players[i - 1], players[i], results) == 0 ? results[players[i - 1].ID].Place : i + 1;
            }
        }

        return players;
    }

    private static int compareResults(PlayerInfo a, PlayerInfo b, PlayerGameResult[] results)
    {
        PlayerGameResult x = results[a.ID];
        PlayerGameResult y = results[b.ID];
        // Each entry is negative when a should come first. False sorts before true for
        // Surrendered, and y minus x puts the larger figure first: a with 7 VPs against b with 5
        // gives -2.
        int[] differences = { a.Surrendered.CompareTo(b.Surrendered), y.TotalVPs - x.TotalVPs, y.Money - x.Money,
            y.TroopsOnBoard - x.TroopsOnBoard, y.OwnedRegions - x.OwnedRegions, a.Surrendered ? a.ID - b.ID : 0 };

        // The first non-zero entry decides. When every entry is zero, Array.Find returns 0, which
        // means a tie.
        return Array.Find(differences, difference => difference != 0);
    }
}
