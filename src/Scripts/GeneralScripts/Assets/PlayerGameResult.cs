using System;
using System.Collections.Generic;

/// <summary>
/// A player's result in one game or in the set of games.
/// </summary>
[Serializable]
public class PlayerGameResult
{
    public int TotalVPs { get; set; }

    public int Money { get; set; }

    public int TroopsOnBoard { get; set; }

    public int OwnedRegions { get; set; }

    public int Place { get; set; }

    public List<GoodInfo> OwnedGoods { get; set; }
}
