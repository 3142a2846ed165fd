/*
 * Holds shared lookups for UI and game code: colours and UI atlas sprites per player colour, map
 * data read from a JSON resource, in-app product ids and their purchase state, and time
 * formatting. Sprite lookups build a name from a prefix plus the enum member's name and ask the UI
 * atlas for it. A map's purchase state goes from GetMapInAppID to IsBought, which reads
 * GlobalPrefs.
 */
using System.Text.Json;
using UnityEngine;

/// <summary>
/// The game's constants: player colours and sprites, maps' data, in-app ids and time strings.
/// </summary>
public static class GlobalConsts
{
    /// <summary>
    /// Upper bound on the number of players, used to size per-player arrays.
    /// </summary>
    public const int maxNoPlayers = 5;

    /// <summary>
    /// Maps numbered up to and including this one are free: they have no product id and always
    /// count as bought.
    /// </summary>
    private const int lastFreeMapNumber = 2;

    private const string mapsDataPath = "Maps";
    private const string mapInAppIdPrefix = "com.quanovo.territory.map";
    private const string mountainsExpansionInAppId = "com.quanovo.territory.mountains";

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

    /// <summary>
    /// The sprite name is the prefix plus the enum member's name, so PlayerColor.Red gives
    /// "city_Red".
    /// </summary>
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
        // Uses the same naming scheme as getUISprite, with the good type's name after "good_".
        return QuanovoAtlasesCollector.Instance.UIAtlas.GetSpriteByName("good_" + goodType);
    }

    #endregion

    #region Maps and in-apps

    /// <summary>
    /// The name, description and sprite of map 1..7 from the maps data file, and whether it is bought.
    /// </summary>
    public static MapData GetMapData(int mapNumber)
    {
        MapData mapData = new MapData();
        // The resource is loaded and parsed again on every call.
        using (JsonDocument document = JsonDocument.Parse(Resources.Load<TextAsset>(mapsDataPath).text))
        {
            foreach (JsonElement map in document.RootElement.GetProperty("maps").EnumerateArray())
            {
                // The loop has no break, so if several entries share a number, the last one's
                // fields win. With no match, the three texts stay null.
                if (map.GetProperty("number").GetInt32() == mapNumber)
                {
                    mapData.MapName = map.GetProperty("name").GetString();
                    mapData.MapDescription = map.GetProperty("description").GetString();
                    mapData.MapSpriteName = map.GetProperty("sprite").GetString();
                }
            }
        }
        // Purchase state comes from the stored prefs, not from the JSON.
        mapData.IsBought = IsMapBought(mapNumber);

        return mapData;
    }

    /// <summary>
    /// The product id of a map; maps 1 and 2 are free and have none (an empty string).
    /// </summary>
    public static string GetMapInAppID(int mapNumber)
    {
        if (mapNumber > lastFreeMapNumber)
        {
            // The number is appended to the prefix, so map 3 gives the prefix followed by "3".
            return mapInAppIdPrefix + mapNumber;
        }

        // Free maps, and zero or negative numbers, all get the empty string.
        return string.Empty;
    }

    public static string GetMountainsExpansionInAppID()
    {
        return mountainsExpansionInAppId;
    }

    public static bool IsMapBought(int mapNumber)
    {
        // Free maps return early, so their empty id is never looked up.
        if (mapNumber <= lastFreeMapNumber)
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
        // Minutes are total minutes and are not capped at 59: 75 seconds gives "1:15" and 65
        // minutes gives "65:00".
        return string.Format("{0}:{1:00}", (int)timeSpan.TotalMinutes, timeSpan.Seconds);
    }

    /// <summary>
    /// The milliseconds elapsed from startTimeInMiliseconds (since the Unix epoch) until now.
    /// </summary>
    public static long GetTimeLeftFromTimeInMiliseconds(long startTimeInMiliseconds)
    {
        // A start time in the future gives a negative result.
        return System.DateTimeOffset.UtcNow.ToUnixTimeMilliseconds() - startTimeInMiliseconds;
    }

    #endregion

    #region Private methods

    private static Sprite getUISprite(string spriteNamePrefix, PlayerColor playerColor)
    {
        return QuanovoAtlasesCollector.Instance.UIAtlas.GetSpriteByName(spriteNamePrefix + playerColor);
    }

    #endregion
}
