using UnityEngine;

/// <summary>
/// One map of the board, with its continents.
/// </summary>
public class Map : MonoBehaviour
{
    public int MapPrefabNumber { get; private set; }

    public Continent GetContinent(int id)
    {
        throw new System.NotImplementedException("issue 4");
    }
}
