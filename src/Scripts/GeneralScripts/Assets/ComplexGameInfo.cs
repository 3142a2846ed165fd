using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.Serialization.Formatters.Binary;

/// <summary>
/// The saved game: a plain-data snapshot of a GameState (regions by ID, their index in the board's regions).
/// A saved game, a multiplayer log and a game set up by hand all start through SetupGameFromGameInfo.
/// </summary>
[Serializable]
public class ComplexGameInfo
{
    public List<int> MapNumbers;
    public PlayerInfo[] Players;
    public RegionInfo[] Regions;
    public bool GoodTokens;
    public bool MountainsExpansionRules;
    public bool MultiplayerGame;
    public int GamesAmountInSet = 1;
    public int GameNumber = 1;
    public bool IsCurrentGameEnded;
    // The results of the set's games before the current one, each indexed by player ID.
    public List<PlayerGameResult[]> GamesResults = new List<PlayerGameResult[]>();
    public GamePhase GamePhase = GamePhase.Bid;
    public int CurrentPlayerId;
    public int PlayerSelectedToStartGameId = -1;
    // Indexed by player ID; a bid of -1 is no bid.
    public int[] Bids;
    public int[] VictoryPointsAtTurnStart;
    // Player IDs in turn order.
    public int[] PlayersOrder;
    public bool IsAnyActionExpected;
    public bool IsCardSelectionOperationExpected;
    public ComplexPlayerTurnInfo LastCompletedTurn;
    public long StartTimeInMiliseconds;

    internal ComplexGameInfo()
    {
    }

    public ComplexGameInfo(GameState gameState)
    {
        ComplexGameInfo snapshot = copy(gameState.Info);
        foreach (FieldInfo field in typeof(ComplexGameInfo).GetFields())
        {
            field.SetValue(this, field.GetValue(snapshot));
        }
    }

    public bool IsGameUnfinished()
    {
        return !IsCurrentGameEnded || GameNumber < GamesAmountInSet;
    }

    public static void SetupGameFromGameInfo(ComplexGameInfo complexGameInfo)
    {
        ComplexGameInfo state = copy(complexGameInfo);
        new GameState(state, Board.CreateBoard(state.MapNumbers));
    }

    private static T copy<T>(T value)
    {
        using (MemoryStream stream = new MemoryStream())
        {
            BinaryFormatter formatter = new BinaryFormatter();
            formatter.Serialize(stream, value);
            stream.Position = 0;
            return (T)formatter.Deserialize(stream);
        }
    }

    /// <summary>
    /// A region's part of the game, indexed by player ID where it is per player.
    /// </summary>
    [Serializable]
    public class RegionInfo
    {
        public int[] Troops = new int[GlobalConsts.maxNoPlayers];
        public int[] Cities = new int[GlobalConsts.maxNoPlayers];
        public int Coins;
        public bool HasGoodToken;
        public GoodType GoodToken;
        public bool MountainToken;
        public int MountainCityPlayerIndex = -1;
    }
}
