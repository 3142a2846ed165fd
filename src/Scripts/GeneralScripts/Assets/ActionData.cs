using System;

/// <summary>
/// The data of one move: the regions it goes from and to, a decision and a target player.
/// </summary>
[Serializable]
public class ActionData
{
    [field: NonSerialized]
    public Region SourceRegion { get; set; }

    [field: NonSerialized]
    public Region TargetRegion { get; set; }

    public bool Decision { get; set; }

    public int TargetId { get; set; }
}
