using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A continent of a map: a group of regions.
/// </summary>
public class Continent : MonoBehaviour
{
    public int NumberOfRegions { get; private set; }

    public List<Region> GetRegions()
    {
        throw new System.NotImplementedException("issue 4");
    }

    public int GetRegionsNumberControlledByPlayer(int playerId)
    {
        throw new System.NotImplementedException("issue 4");
    }

    public int GetWinningPlayerOnContinent()
    {
        throw new System.NotImplementedException("issue 4");
    }
}
