using System;

/// <summary>
/// The saved game: a plain-data snapshot of a GameState.
/// </summary>
[Serializable]
public class ComplexGameInfo
{
    public ComplexGameInfo(GameState gameState)
    {
        throw new NotImplementedException("issue 4");
    }

    public bool IsGameUnfinished()
    {
        throw new NotImplementedException("issue 4");
    }

    public static void SetupGameFromGameInfo(ComplexGameInfo complexGameInfo)
    {
        throw new NotImplementedException("issue 4");
    }
}
