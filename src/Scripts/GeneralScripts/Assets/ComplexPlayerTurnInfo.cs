using System;
using System.Collections.Generic;

/// <summary>
/// A player's turn: the moves done, in order.
/// </summary>
[Serializable]
public class ComplexPlayerTurnInfo
{
    public List<MoveInfo> DoneMoves { get; set; }
}
