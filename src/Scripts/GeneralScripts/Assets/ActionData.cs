using System;

/// <summary>
/// The data of one move: the regions it goes from and to (kept by region ID, the index in the board's regions),
/// a decision and a target player.
/// </summary>
[Serializable]
public class ActionData
{
    public int SourceRegionId = -1;

    public int TargetRegionId = -1;

    public Region SourceRegion
    {
        get
        {
            return findRegion(SourceRegionId);
        }
    }

    public Region TargetRegion
    {
        get
        {
            return findRegion(TargetRegionId);
        }
    }

    public bool Decision { get; set; }

    public int TargetId { get; set; }

    private static Region findRegion(int regionId)
    {
        return regionId < 0 ? null : GameState.GameStateInstance.Board.GetRegions()[regionId];
    }
}
