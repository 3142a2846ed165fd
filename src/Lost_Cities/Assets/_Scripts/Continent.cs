using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A continent of a map: a group of regions.
/// </summary>
public class Continent : MonoBehaviour
{
    private List<Region> regions = new List<Region>();

    public int Id { get; internal set; }

    public int NumberOfRegions
    {
        get
        {
            return regions.Count;
        }
    }

    public List<Region> GetRegions()
    {
        return regions;
    }

    public int GetRegionsNumberControlledByPlayer(int playerId)
    {
        return regions.FindAll(region => region.GetWinningPlayerInRegion() == playerId).Count;
    }

    /// <summary>
    /// The player controlling most of its regions; -1 when nobody controls any or on a tie.
    /// </summary>
    public int GetWinningPlayerOnContinent()
    {
        int[] controlledRegions = new int[GlobalConsts.maxNoPlayers];
        for (int i = 0; i < controlledRegions.Length; i++)
        {
            controlledRegions[i] = GetRegionsNumberControlledByPlayer(i);
        }

        return Region.GetLeader(controlledRegions);
    }
}
