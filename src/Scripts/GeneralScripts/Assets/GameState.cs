using System.Collections.Generic;

/// <summary>
/// The state of the game being played: players, board, phase, turns and results.
/// </summary>
public class GameState
{
    public static GameState GameStateInstance { get; private set; }

    public GameState(List<PlayerSetupData> playersData, Board board, bool goodTokens, int gamesAmountInSet, bool mountainsExpansionRules, bool multiplayerGame)
    {
        throw new System.NotImplementedException("issue 4");
    }

    public PlayerInfo[] Players { get; private set; }

    public int NumberOfPlayers { get; private set; }

    public PlayerInfo CurrentPlayer { get; private set; }

    public GamePhase GamePhase { get; private set; }

    public Board Board { get; private set; }

    public bool MultiplayerGame { get; private set; }

    public int GamesAmountInSet { get; private set; }

    public int GameNumber { get; private set; }

    public bool IsCurrentGameEnded { get; private set; }

    public bool IsSetOfGamesEnded { get; private set; }

    public bool GoodsTokenGame { get; private set; }

    public bool MountainsBuildersSettlersGame { get; private set; }

    public bool SeaMapRulesApplied { get; private set; }

    public bool IsAnyActionExpected { get; private set; }

    public bool IsCardSelectionOperationExpected { get; private set; }

    public ComplexPlayerTurnInfo LastCompletedTurn { get; private set; }

    public PlayerInfo PlayerSelectedToStartGame { get; private set; }

    public long StartTimeInMiliseconds { get; private set; }

    public PlayerInfo[] GetPlayersInOrder()
    {
        throw new System.NotImplementedException("issue 4");
    }

    public int GetBidLevelOfPlayer(int playerId)
    {
        throw new System.NotImplementedException("issue 4");
    }

    public PlayerInfo[] GetPlayersInWinOrder(int gameId, out PlayerGameResult[] results)
    {
        throw new System.NotImplementedException("issue 4");
    }

    public PlayerInfo[] GetPlayerInWinOrderInSet(out PlayerGameResult[] results)
    {
        throw new System.NotImplementedException("issue 4");
    }

    public int GetPlayersVictoryPoints(int playerId)
    {
        throw new System.NotImplementedException("issue 4");
    }

    public int GetPlayersVictoryPointsAtBeginningOfHisLastTurn(int playerId)
    {
        throw new System.NotImplementedException("issue 4");
    }

    public int GetNumberOfHumanPlayersInGame()
    {
        throw new System.NotImplementedException("issue 4");
    }
}
