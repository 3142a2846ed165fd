/*
 * Holds a player's identity, money, goods and piece counts. The on-board counts are set by
 * GameState from the regions, and the pieces still available are derived from them.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// A player of the game and what he holds.
/// </summary>
[Serializable]
public class PlayerInfo
{
    public int ID { get; set; }

    public string Name { get; set; }

    public PlayerColor PlayerColor { get; set; }

    public PlayerType PlayerType { get; set; }

    public int Money { get; set; }

    public int CitiesOnBoardNumber { get; set; }

    public int TroopsOnBoardNumber { get; set; }

    public int AvailableTroops
    {
        get
        {
            // With 5 troops on the board, 13 are still available.
            return 18 - TroopsOnBoardNumber;
        }
    }

    public int AvailableCities
    {
        get
        {
            return 3 - CitiesOnBoardNumber;
        }
    }

    public bool Surrendered { get; set; }

    public List<GoodInfo> OwnedGoods { get; set; }

    public List<GoodInfo> OwnedGoodsFromTokens { get; set; }

    public bool PlayerUsedWaterConnection { get; set; }

    public bool PlayerUsedAddShipToRegularMovementAction { get; set; }

    public static PlayerColor GetPlayerColorFromIndex(int index)
    {
        // Index 0 gives Blue, because the colours start right after NoColor.
        return (PlayerColor)(index + 1);
    }
}
