using System.Collections.Generic;
using System.Text.Json;
using UnityEngine;

/// <summary>
/// The game's constants: player colours and sprites, maps' data, in-app ids and time strings.
/// </summary>
public static class GlobalConsts
{
    public const int maxNoPlayers = 5;

    private const int firstMapNumber = 1;
    private const int lastFreeMapNumber = 2;
    private const int lastMapNumber = 7;

    private const string mapsDataPath = "Maps";
    private const string mapInAppIdPrefix = "com.quanovo.territory.map";
    private const string mountainsExpansionInAppId = "com.quanovo.territory.mountains";

    private static Dictionary<int, MapData> mapsData = null;

    #region Player colours

    public static Color GetColorFromPlayerColor(PlayerColor playerColor)
    {
        switch (playerColor)
        {
            case PlayerColor.Blue:
                return new Color(0.16f, 0.4f, 0.86f);
            case PlayerColor.Red:
                return new Color(0.86f, 0.18f, 0.15f);
            case PlayerColor.Green:
                return new Color(0.2f, 0.65f, 0.25f);
            case PlayerColor.Yellow:
                return new Color(0.95f, 0.8f, 0.15f);
            case PlayerColor.Purple:
                return new Color(0.55f, 0.25f, 0.7f);
            default:
                return Color.white;
        }
    }

    public static Sprite GetCitySptiteFromPlayerColor(PlayerColor playerColor)
    {
        return getUISprite("city_", playerColor);
    }

    public static Sprite GetActivePlayerSptiteFromPlayerColor(PlayerColor playerColor)
    {
        return getUISprite("active_player_", playerColor);
    }

    public static Sprite GetCrestIconSptiteFromPlayerColor(PlayerColor playerColor)
    {
        return getUISprite("crest_", playerColor);
    }

    public static Sprite GetPlayerIconSpriteFromPlayerColor(PlayerColor playerColor)
    {
        return getUISprite("player_icon_", playerColor);
    }

    public static Sprite GetGraphicsSpriteOfGoodOnMap(GoodType goodType)
    {
        return QuanovoAtlasesCollector.Instance.UIAtlas.GetSpriteByName("good_" + goodType);
    }

    #endregion

    #region Maps and in-apps

    /// <summary>
    /// The name, description and sprite of map 1..7 from the maps data file, and whether it is bought.
    /// </summary>
    public static MapData GetMapData(int mapNumber)
    {
        MapData result = new MapData();
        result.MapName = string.Empty;
        result.MapDescription = string.Empty;
        result.MapSpriteName = string.Empty;

        MapData mapData;
        if (loadMapsData().TryGetValue(mapNumber, out mapData))
        {
            result.MapName = mapData.MapName;
            result.MapDescription = mapData.MapDescription;
            result.MapSpriteName = mapData.MapSpriteName;
        }
        result.IsBought = IsMapBought(mapNumber);

        return result;
    }

    /// <summary>
    /// The product id of a map; maps 1 and 2 are free and have none (an empty string).
    /// </summary>
    public static string GetMapInAppID(int mapNumber)
    {
        if (mapNumber > lastFreeMapNumber && mapNumber <= lastMapNumber)
        {
            return mapInAppIdPrefix + mapNumber;
        }

        return string.Empty;
    }

    public static string GetMountainsExpansionInAppID()
    {
        return mountainsExpansionInAppId;
    }

    public static bool IsMapBought(int mapNumber)
    {
        if (mapNumber >= firstMapNumber && mapNumber <= lastFreeMapNumber)
        {
            return true;
        }

        return IsBought(GetMapInAppID(mapNumber));
    }

    public static bool IsBought(string inAppId)
    {
        return GlobalPrefs.IsProductBought(inAppId);
    }

    #endregion

    #region Time

    /// <summary>
    /// A time span as minutes and seconds, e.g. "3:00".
    /// </summary>
    public static string GetTimeString(System.TimeSpan timeSpan)
    {
        return string.Format("{0}:{1:00}", (int)timeSpan.TotalMinutes, timeSpan.Seconds);
    }

    /// <summary>
    /// The milliseconds elapsed from startTimeInMiliseconds (since the Unix epoch) until now.
    /// </summary>
    public static long GetTimeLeftFromTimeInMiliseconds(long startTimeInMiliseconds)
    {
        return System.DateTimeOffset.UtcNow.ToUnixTimeMilliseconds() - startTimeInMiliseconds;
    }

    #endregion

    #region Private methods

    private static Sprite getUISprite(string spriteNamePrefix, PlayerColor playerColor)
    {
        return QuanovoAtlasesCollector.Instance.UIAtlas.GetSpriteByName(spriteNamePrefix + playerColor);
    }

    private static Dictionary<int, MapData> loadMapsData()
    {
        if (mapsData != null)
        {
            return mapsData;
        }

        Dictionary<int, MapData> loadedMapsData = new Dictionary<int, MapData>();
        TextAsset mapsDataFile = Resources.Load<TextAsset>(mapsDataPath);
        if (mapsDataFile == null)
        {
            Debug.LogError("Maps data file not found: " + mapsDataPath);
            return loadedMapsData;
        }

        JsonDocumentOptions options = new JsonDocumentOptions();
        options.AllowTrailingCommas = true;
        options.CommentHandling = JsonCommentHandling.Skip;

        using (JsonDocument document = JsonDocument.Parse(mapsDataFile.text, options))
        {
            JsonElement maps;
            if (document.RootElement.ValueKind == JsonValueKind.Object && document.RootElement.TryGetProperty("maps", out maps) && maps.ValueKind == JsonValueKind.Array)
            {
                foreach (JsonElement map in maps.EnumerateArray())
                {
                    JsonElement number;
                    if (map.ValueKind == JsonValueKind.Object && map.TryGetProperty("number", out number) && number.ValueKind == JsonValueKind.Number)
                    {
                        MapData mapData = new MapData();
                        mapData.MapName = getStringProperty(map, "name");
                        mapData.MapDescription = getStringProperty(map, "description");
                        mapData.MapSpriteName = getStringProperty(map, "sprite");
                        loadedMapsData[number.GetInt32()] = mapData;
                    }
                }
            }
        }

        mapsData = loadedMapsData;

        return mapsData;
    }

    private static string getStringProperty(JsonElement element, string propertyName)
    {
        JsonElement property;
        if (element.TryGetProperty(propertyName, out property) && property.ValueKind == JsonValueKind.String)
        {
            return property.GetString();
        }

        return string.Empty;
    }

    #endregion
}
