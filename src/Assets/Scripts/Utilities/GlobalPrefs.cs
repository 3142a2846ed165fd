/*
 * Wraps PlayerPrefs with typed accessors for settings, purchases, login data and achievement
 * counters. getBool and setBool store booleans as ints, where any non-zero value reads as true.
 * increaseCounter updates counters by reading, adding and writing back. Per-item flags use a key
 * prefix followed by an id. firstLaunch is set by recordLaunch when the runtime calls it on load,
 * and IsFirstLaunch only reads that field.
 */
using UnityEngine;

/// <summary>
/// The player's persistent settings and counters, kept in PlayerPrefs.
/// </summary>
public static class GlobalPrefs
{
    #region Keys

    /// <summary>
    /// Keys ending in a prefix get an id appended, so tutorial message 4 uses
    /// "TutorialMessageShowed_4".
    /// </summary>
    private const string tutorialMessageShowedKeyPrefix = "TutorialMessageShowed_";
    private const string mapPreferredKey = "MapPreferred";
    private const string languageKey = "Language";
    private const string launchedBeforeKey = "LaunchedBefore";
    private const string startedGamesKey = "StartedGamesCounter";
    private const string lastSavedGameWasOnlineKey = "LastSavedGameWasOnline";
    private const string productBoughtKeyPrefix = "ProductBought_";
    private const string lastGlobalChatMessageTimestampKey = "LastGlobalChatMessageTimestamp";
    private const string humanPlayerColorKey = "HumanPlayerColor";
    private const string userLoggedAtLeastOnceKey = "UserLoggedAtLeastOnce";
    private const string autoLoginKey = "AutoLogin";
    private const string facebookLoginKey = "FacebookLogin";
    private const string informAboutNewsKey = "InformAboutNews";
    private const string usernameForAutologinKey = "UsernameForAutologin";
    private const string passwordForAutologinKey = "PasswordForAutologin";
    private const string recruitedTroopsKey = "RecruitedTroopsCounter";
    private const string builtCitiesKey = "BuiltCitiesCounter";
    private const string finishedGamesKey = "FinishedGamesCounter";
    private const string wonGamesKey = "WonGamesCounter";
    private const string wonGamesInRowKey = "WonGamesInRowCounter";
    private const string wonGamesByTiebreakKey = "WonGamesByTiebreakCounter";
    private const string totalVPsKey = "TotalVPsCounter";
    private const string achievementUnlockedKeyPrefix = "AchievementUnlocked_";

    #endregion

    /// <summary>
    /// Whether this run is the first one; it stays false until recordLaunch runs.
    /// </summary>
    private static bool firstLaunch = false;

    #region Tutorial, maps and language

    public static bool WasTutorialMessageShowed(int id)
    {
        return getBool(tutorialMessageShowedKeyPrefix + id, false);
    }

    public static void SetTutorialMessageAsShowed(int id)
    {
        setBool(tutorialMessageShowedKeyPrefix + id, true);
    }

    public static int MapPreferred
    {
        get
        {
            // Map 1 is returned when nothing is stored. This class has no setter for it.
            return PlayerPrefs.GetInt(mapPreferredKey, 1);
        }
    }

    public static Language Language
    {
        get
        {
            // The Language value is cast back from the stored int, with English when no value is
            // stored.
            return (Language)PlayerPrefs.GetInt(languageKey, (int)Language.English);
        }
    }

    /// <summary>
    /// True during the first run of the game on this device.
    /// </summary>
    public static bool IsFirstLaunch
    {
        get
        {
            return firstLaunch;
        }
    }

    // Every run is recorded as it starts, whether or not it reads IsFirstLaunch.
    [RuntimeInitializeOnLoadMethod]
    private static void recordLaunch()
    {
        // The flag must be read before it is written below. Swapping the two lines would make
        // every run look like a repeat launch.
        firstLaunch = !getBool(launchedBeforeKey, false);
        setBool(launchedBeforeKey, true);
    }

    #endregion

    #region Saves and purchases

    public static void IncreaseStartedGamesCounter()
    {
        increaseCounter(startedGamesKey, 1);
    }

    /// <summary>
    /// Reads false until a value has been set.
    /// </summary>
    public static bool LastSavedGameWasOnline
    {
        get
        {
            return getBool(lastSavedGameWasOnlineKey, false);
        }
        set
        {
            setBool(lastSavedGameWasOnlineKey, value);
        }
    }

    public static bool IsProductBought(string id)
    {
        // Each product has its own flag key, which is false until SetProductAsBought writes it.
        return getBool(productBoughtKeyPrefix + id, false);
    }

    public static void SetProductAsBought(string id)
    {
        setBool(productBoughtKeyPrefix + id, true);
    }

    #endregion

    #region Chat

    /// <summary>
    /// The time of the last global chat message seen, in milliseconds since the Unix epoch.
    /// </summary>
    public static long LastGlobalChatMessageTimestamp
    {
        get
        {
            // PlayerPrefs has no long type, so the value is stored as an invariant-culture string,
            // and an unset key reads "0". A stored string that is not a number makes long.Parse
            // throw.
            return long.Parse(PlayerPrefs.GetString(lastGlobalChatMessageTimestampKey, "0"), System.Globalization.CultureInfo.InvariantCulture);
        }
        set
        {
            PlayerPrefs.SetString(lastGlobalChatMessageTimestampKey, value.ToString(System.Globalization.CultureInfo.InvariantCulture));
        }
    }

    #endregion

    #region Player preferences and login

    public static PlayerSetupData GetHumanPlayerPreferredData()
    {
        PlayerSetupData playerData = new PlayerSetupData();
        playerData.PlayerType = PlayerType.Human;

        // Only the colour is read from prefs, with Blue by default. Every other field stays as the
        // new object has it.
        playerData.PlayerColor = (PlayerColor)PlayerPrefs.GetInt(humanPlayerColorKey, (int)PlayerColor.Blue);

        return playerData;
    }

    public static void SetHumanPlayerPreferredData(PlayerSetupData playerData)
    {
        // Only the colour is persisted.
        PlayerPrefs.SetInt(humanPlayerColorKey, (int)playerData.PlayerColor);
    }

    public static void SetUserAsLogedAtLeastOnce()
    {
        setBool(userLoggedAtLeastOnceKey, true);
    }

    /// <summary>
    /// This and the following login flags read false until they are set.
    /// </summary>
    public static bool AutoLogin
    {
        get
        {
            return getBool(autoLoginKey, false);
        }
        set
        {
            setBool(autoLoginKey, value);
        }
    }

    public static bool FacebookLogin
    {
        get
        {
            return getBool(facebookLoginKey, false);
        }
        set
        {
            setBool(facebookLoginKey, value);
        }
    }

    public static bool InformAboutNews
    {
        get
        {
            return getBool(informAboutNewsKey, false);
        }
        set
        {
            setBool(informAboutNewsKey, value);
        }
    }

    public static string UsernameForAutologin
    {
        get
        {
            // Reads an empty string until a value has been set; the same holds for the password
            // below.
            return PlayerPrefs.GetString(usernameForAutologinKey, string.Empty);
        }
        set
        {
            PlayerPrefs.SetString(usernameForAutologinKey, value);
        }
    }

    public static string PasswordForAutologin
    {
        get
        {
            return PlayerPrefs.GetString(passwordForAutologinKey, string.Empty);
        }
        set
        {
            PlayerPrefs.SetString(passwordForAutologinKey, value);
        }
    }

    #endregion

    #region Achievement counters

    public static void IncreaseRecruitedTroopsCounter(int amount)
    {
        // Counters start from 0 when the key is missing and accumulate across runs.
        increaseCounter(recruitedTroopsKey, amount);
    }

    /// <summary>
    /// Reads 0 until the counter is first increased.
    /// </summary>
    public static int AmountOfRecruitedTroops
    {
        get
        {
            return PlayerPrefs.GetInt(recruitedTroopsKey, 0);
        }
    }

    public static void IncreaseBuiltCitiesCounterBy(int amount)
    {
        increaseCounter(builtCitiesKey, amount);
    }

    public static int AmountOfBuiltCities
    {
        get
        {
            return PlayerPrefs.GetInt(builtCitiesKey, 0);
        }
    }

    public static void IncreaseFinishedGamesCounter()
    {
        increaseCounter(finishedGamesKey, 1);
    }

    public static void IncreaseWonGamesCounter()
    {
        increaseCounter(wonGamesKey, 1);
    }

    public static int AmountOfWonGames
    {
        get
        {
            return PlayerPrefs.GetInt(wonGamesKey, 0);
        }
    }

    public static void IncreaseWonGamesInRowCounter()
    {
        // Grows with each win until ResetWonGamesInRowCounter sets the counter back to 0.
        increaseCounter(wonGamesInRowKey, 1);
    }

    public static void ResetWonGamesInRowCounter()
    {
        // Writes 0 directly; reading it back gives the same 0 as a missing key.
        PlayerPrefs.SetInt(wonGamesInRowKey, 0);
    }

    public static int AmountOfWonGamesInRow
    {
        get
        {
            return PlayerPrefs.GetInt(wonGamesInRowKey, 0);
        }
    }

    public static void IncreaseWonGamesByTiebreakCounter()
    {
        increaseCounter(wonGamesByTiebreakKey, 1);
    }

    public static int AmountOfWonGamesByTiebreak
    {
        get
        {
            return PlayerPrefs.GetInt(wonGamesByTiebreakKey, 0);
        }
    }

    public static void IncreaseTotalVPsCounterBy(int amount)
    {
        increaseCounter(totalVPsKey, amount);
    }

    public static int AmountOfTotalVPs
    {
        get
        {
            return PlayerPrefs.GetInt(totalVPsKey, 0);
        }
    }

    public static bool IsAchievementUnlocked(string id)
    {
        return getBool(achievementUnlockedKeyPrefix + id, false);
    }

    public static void UnlockAchievement(string id)
    {
        // Only ever sets the flag true; nothing in this class clears it.
        setBool(achievementUnlockedKeyPrefix + id, true);
    }

    #endregion

    #region Private methods

    private static bool getBool(string key, bool defaultValue)
    {
        // A missing key returns the default encoded as 1 or 0. Any other non-zero stored int reads
        // as true.
        return PlayerPrefs.GetInt(key, defaultValue ? 1 : 0) != 0;
    }

    private static void setBool(string key, bool value)
    {
        PlayerPrefs.SetInt(key, value ? 1 : 0);
    }

    private static void increaseCounter(string key, int amount)
    {
        // Reads, adds and writes back. The amount may be negative, and a sum past int.MaxValue
        // wraps around, since C# arithmetic is unchecked by default.
        PlayerPrefs.SetInt(key, PlayerPrefs.GetInt(key, 0) + amount);
    }

    #endregion
}
