using UnityEngine;

/// <summary>
/// A region of the board: its tokens, cities and troops, and its neighbours.
/// </summary>
public class Region : MonoBehaviour
{
    public RegionView RegionView { get; private set; }

    public Continent Continent { get; private set; }

    public bool IsStartCity { get; private set; }

    public bool MountainToken { get; private set; }

    public int MountainCityPlayerIndex { get; private set; } = -1;

    public bool HasGoodToken { get; private set; }

    public GoodType GoodToken { get; private set; }

    public int NumberOfCoinsInRegion { get; private set; }

    public int GetNumberOfCitiesOfPlayerInRegion(int playerId)
    {
        throw new System.NotImplementedException("issue 4");
    }

    public int GetNumberOfTroopsOfPlayerInRegion(int playerId)
    {
        throw new System.NotImplementedException("issue 4");
    }

    public int GetWinningPlayerInRegion()
    {
        throw new System.NotImplementedException("issue 4");
    }

    public bool IsRegionWaterNeighbourOfRegion(Region otherRegion)
    {
        throw new System.NotImplementedException("issue 4");
    }

    public bool CanPlayerRecruitInRegion(int playerId, int settlersTargetPlayerId)
    {
        throw new System.NotImplementedException("issue 4");
    }
}
