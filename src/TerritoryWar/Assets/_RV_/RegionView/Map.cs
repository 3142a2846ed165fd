using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One map of the board, with its continents.
/// </summary>
public class Map : MonoBehaviour
{
    internal List<Continent> continents = new List<Continent>();

    public int MapPrefabNumber { get; internal set; }

    public bool IsSeaMap { get; internal set; }

    public Continent GetContinent(int id)
    {
        return continents.Find(continent => continent.Id == id);
    }
}
