using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A region of the board: its tokens, cities and troops (its part of the game's state), and its water neighbours.
/// </summary>
public class Region : MonoBehaviour
{
    internal List<Region> waterNeighbours = new List<Region>();

    internal ComplexGameInfo.RegionInfo Info { get; set; }

    public RegionView RegionView { get; internal set; }

    public Continent Continent { get; internal set; }

    public bool IsStartCity { get; internal set; }

    public bool MountainToken
    {
        get
        {
            return Info.MountainToken;
        }
    }

    public int MountainCityPlayerIndex
    {
        get
        {
            return Info.MountainCityPlayerIndex;
        }
    }

    public bool HasGoodToken
    {
        get
        {
            return Info.HasGoodToken;
        }
    }

    public GoodType GoodToken
    {
        get
        {
            return Info.GoodToken;
        }
    }

    public int NumberOfCoinsInRegion
    {
        get
        {
            return Info.Coins;
        }
    }

    public int GetNumberOfCitiesOfPlayerInRegion(int playerId)
    {
        return Info.Cities[playerId];
    }

    public int GetNumberOfTroopsOfPlayerInRegion(int playerId)
    {
        return Info.Troops[playerId];
    }

    /// <summary>
    /// The player with the most troops here, each city counting as one; -1 when nobody is here or on a tie.
    /// </summary>
    public int GetWinningPlayerInRegion()
    {
        int[] strengths = new int[GlobalConsts.maxNoPlayers];
        for (int i = 0; i < strengths.Length; i++)
        {
            strengths[i] = Info.Troops[i] + Info.Cities[i];
        }

        return GetLeader(strengths);
    }

    public bool IsRegionWaterNeighbourOfRegion(Region otherRegion)
    {
        return waterNeighbours.Contains(otherRegion);
    }

    /// <summary>
    /// A player recruits in the start region and where he, or the player his settlers go to, has a city.
    /// </summary>
    public bool CanPlayerRecruitInRegion(int playerId, int settlersTargetPlayerId)
    {
        return IsStartCity || Info.Cities[playerId] > 0 || (settlersTargetPlayerId >= 0 && Info.Cities[settlersTargetPlayerId] > 0);
    }

    /// <summary>
    /// The index of the single highest positive value; -1 when all are 0 or the highest is shared.
    /// </summary>
    internal static int GetLeader(int[] values)
    {
        int leader = -1;
        int best = 0;
        for (int i = 0; i < values.Length; i++)
        {
            if (values[i] > best)
            {
                best = values[i];
                leader = i;
            }
            else if (values[i] == best)
            {
                leader = -1;
            }
        }

        return leader;
    }
}
