using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The board of a game, on the GameObject named "Board": its maps, continents and regions.
/// </summary>
public class Board : MonoBehaviour
{
    public static Board CreateBoard(List<int> mapNumbers)
    {
        throw new System.NotImplementedException("issue 4");
    }

    public Vector2 BoardSize { get; private set; }

    public List<Map> Maps { get; private set; }

    public List<Region> GetRegions()
    {
        throw new System.NotImplementedException("issue 4");
    }

    public List<Continent> GetContinents()
    {
        throw new System.NotImplementedException("issue 4");
    }

    public int GetContinentsNumberControlledByPlayer(int playerId)
    {
        throw new System.NotImplementedException("issue 4");
    }

    public Region GetStartRegion()
    {
        throw new System.NotImplementedException("issue 4");
    }
}
