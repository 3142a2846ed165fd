/*
 * Builds a board at run time from a JSON text asset in Resources. For each requested map number it
 * instantiates continent and region prefabs under a new map object, then links the water
 * neighbours. Regions of all maps go into one list in build order, and a region's place in that
 * list is the ID used by ComplexGameInfo.Regions and ActionData. Maps are laid side by side along
 * x, and the board is shifted so the row is centred on the origin.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Text.Json;
using UnityEngine;

/// <summary>
/// The board of a game, on the GameObject named "Board": its maps, continents and regions.
/// </summary>
public class Board : MonoBehaviour
{
    private const string mapsDataPath = "Maps";
    private const string continentPrefabPath = "Board/Continent";
    private const string regionPrefabPath = "Board/Region";

    // A region's ID is its index here.
    private List<Region> regions = new List<Region>();

    /// <summary>
    /// Builds the board of the maps (1..7) from the maps data file, the maps side by side, centred on the origin.
    /// </summary>
    public static Board CreateBoard(List<int> mapNumbers)
    {
        Board board = new GameObject("Board").AddComponent<Board>();
        board.Maps = new List<Map>();
        Vector2 size = Vector2.zero;
        using (JsonDocument document = JsonDocument.Parse(Resources.Load<TextAsset>(mapsDataPath).text))
        {
            // The outer loop follows the requested order, which fixes map positions and region
            // IDs. A number listed twice builds its map twice, and a number missing from the file
            // builds nothing.
            foreach (int mapNumber in mapNumbers)
            {
                foreach (JsonElement mapData in document.RootElement.GetProperty("maps").EnumerateArray())
                {
                    if (mapData.GetProperty("number").GetInt32() == mapNumber)
                    {
                        Vector2 mapSize = readVector(mapData.GetProperty("size"));
                        // Each map's centre sits half its width past the maps before it. Widths 10
                        // and 6 put the centres at 5 and 13 and make the row 16 wide.
                        board.createMap(mapData, mapNumber, new Vector3(size.x + mapSize.x / 2f, 0f, 0f));
                        size = new Vector2(size.x + mapSize.x, Mathf.Max(size.y, mapSize.y));
                    }
                }
            }
        }
        // Shifts the board along x only, so a row 16 wide spans -8 to 8.
        board.transform.position = new Vector3(-size.x / 2f, 0f, 0f);
        board.BoardSize = size;

        return board;
    }

    public Vector2 BoardSize { get; private set; }

    public List<Map> Maps { get; private set; }

    public List<Region> GetRegions()
    {
        return regions;
    }

    public List<Continent> GetContinents()
    {
        List<Continent> continents = new List<Continent>();
        foreach (Map map in Maps)
        {
            continents.AddRange(map.continents);
        }

        return continents;
    }

    public int GetContinentsNumberControlledByPlayer(int playerId)
    {
        return GetContinents().FindAll(continent => continent.GetWinningPlayerOnContinent() == playerId).Count;
    }

    public Region GetStartRegion()
    {
        return regions.Find(region => region.IsStartCity);
    }

    private void createMap(JsonElement mapData, int mapNumber, Vector3 position)
    {
        Map map = new GameObject(mapData.GetProperty("name").GetString()).AddComponent<Map>();
        map.transform.SetParent(transform, false);
        map.transform.localPosition = position;
        // Stored from 0, and GameState adds 1 back when it saves the map numbers.
        map.MapPrefabNumber = mapNumber - 1;
        // Only the key's presence counts, not its value; the same holds for start and mountain.
        map.IsSeaMap = mapData.TryGetProperty("sea", out _);
        Maps.Add(map);

        // The file lists a map's regions in the order of their IDs, counted from 0 in each map.
        int firstRegionId = regions.Count;
        // Kept for the second pass, which links water after the whole map exists, because a
        // neighbour may come later in the file.
        List<JsonElement> regionsData = new List<JsonElement>();
        foreach (JsonElement continentData in mapData.GetProperty("continents").EnumerateArray())
        {
            Continent continent = Instantiate(Resources.Load<GameObject>(continentPrefabPath), map.transform).GetComponent<Continent>();
            continent.name = continentData.GetProperty("name").GetString();
            continent.Id = continentData.GetProperty("id").GetInt32();
            map.continents.Add(continent);
            foreach (JsonElement regionData in continentData.GetProperty("regions").EnumerateArray())
            {
                Region region = Instantiate(Resources.Load<GameObject>(regionPrefabPath), continent.transform).GetComponent<Region>();
                region.name = "Region " + regions.Count;
                // The region entry itself holds the position, either as an [x, y] array or as an
                // object with x and y.
                region.transform.localPosition = readVector(regionData);
                region.RegionView = region.GetComponent<RegionView>();
                region.Continent = continent;
                region.IsStartCity = regionData.TryGetProperty("start", out _);
                // A fresh entry for each region. GameState's constructor replaces it when a game
                // is loaded.
                region.Info = new ComplexGameInfo.RegionInfo();
                region.Info.MountainToken = regionData.TryGetProperty("mountain", out _);
                JsonElement token;
                region.Info.HasGoodToken = regionData.TryGetProperty("token", out token);
                // Enum.Parse expects the type's name. With no token, the field is set to Universal
                // and HasGoodToken stays false.
                region.Info.GoodToken = region.Info.HasGoodToken ? Enum.Parse<GoodType>(token.GetString()) : GoodType.Universal;
                continent.GetRegions().Add(region);
                regions.Add(region);
                regionsData.Add(regionData);
            }
        }

        for (int i = 0; i < regionsData.Count; i++)
        {
            JsonElement water;
            if (regionsData[i].TryGetProperty("water", out water))
            {
                foreach (JsonElement neighbourId in water.EnumerateArray())
                {
                    // Neighbour IDs count from the map's first region, so with 12 regions in
                    // earlier maps, neighbour 3 is region 15. Each link goes one way only.
                    addWaterConnection(regions[firstRegionId + i], regions[firstRegionId + neighbourId.GetInt32()]);
                }
            }
        }
    }

    private static Vector2 readVector(JsonElement data)
    {
        if (data.ValueKind == JsonValueKind.Array)
        {
            return new Vector2(data[0].GetSingle(), data[1].GetSingle());
        }

        return new Vector2(data.GetProperty("x").GetSingle(), data.GetProperty("y").GetSingle());
    }

    // In the editor each map's regions get their water connections as RegionView's serialized data
    // (waterConnectionsInfo: the target region and the ship's way from this region's centre, in its local units).
    private static void addWaterConnection(Region region, Region target)
    {
        region.waterNeighbours.Add(target);
        // This is the difference of world positions. The ship's way runs from 30% to 70% of it, so
        // a target 10 units to the right gives 3 and 7.
        Vector2 way = target.transform.position - region.transform.position;
        // Reflection reaches RegionView's non-public nested type and fields by name, so renaming
        // them there fails only at run time.
        object connection = Activator.CreateInstance(typeof(RegionView).GetNestedType("WaterConnectionInfo", BindingFlags.NonPublic));
        connection.GetType().GetField("targetRegion").SetValue(connection, target);
        connection.GetType().GetField("startCords").SetValue(connection, way * 0.3f);
        connection.GetType().GetField("endCords").SetValue(connection, way * 0.7f);
        ((IList)typeof(RegionView).GetField("waterConnectionsInfo", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(region.RegionView)).Add(connection);
    }
}
