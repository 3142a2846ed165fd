using UnityEngine;

/// <summary>
/// The player's persistent settings and counters, kept in PlayerPrefs.
/// </summary>
public static class GlobalPrefs
{
    #region Keys

    private const string tutorialMessageShowedKeyPrefix = "TutorialMessageShowed_";
    private const string mapPreferredKey = "MapPreferred";
    private const string languageKey = "Language";
    private const string launchedBeforeKey = "LaunchedBefore";
    private const string startedGamesKey = "StartedGamesCounter";
    private const string lastSavedGameWasOnlineKey = "LastSavedGameWasOnline";
    private const string productBoughtKeyPrefix = "ProductBought_";
    private const string lastGlobalChatMessageTimestampKey = "LastGlobalChatMessageTimestamp";
    private const string humanPlayerNameKey = "HumanPlayerName";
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

    private const string defaultHumanPlayerName = "Player";

    #endregion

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
            return PlayerPrefs.GetInt(mapPreferredKey, 1);
        }
    }

    public static Language Language
    {
        get
        {
            int value = PlayerPrefs.GetInt(languageKey, (int)Language.English);

            return System.Enum.IsDefined(typeof(Language), value) ? (Language)value : Language.English;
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
        firstLaunch = !getBool(launchedBeforeKey, false);
        setBool(launchedBeforeKey, true);
    }

    #endregion

    #region Saves and purchases

    public static void IncreaseStartedGamesCounter()
    {
        increaseCounter(startedGamesKey, 1);
    }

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
        return !string.IsNullOrEmpty(id) && getBool(productBoughtKeyPrefix + id, false);
    }

    public static void SetProductAsBought(string id)
    {
        if (!string.IsNullOrEmpty(id))
        {
            setBool(productBoughtKeyPrefix + id, true);
        }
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
            long value;
            string text = PlayerPrefs.GetString(lastGlobalChatMessageTimestampKey, "0");

            return long.TryParse(text, System.Globalization.NumberStyles.Integer, System.Globalization.CultureInfo.InvariantCulture, out value) ? value : 0L;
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
        playerData.Name = PlayerPrefs.GetString(humanPlayerNameKey, defaultHumanPlayerName);
        playerData.PlayerType = PlayerType.Human;

        int color = PlayerPrefs.GetInt(humanPlayerColorKey, (int)PlayerColor.Blue);
        if (color <= (int)PlayerColor.NoColor || !System.Enum.IsDefined(typeof(PlayerColor), color))
        {
            color = (int)PlayerColor.Blue;
        }
        playerData.PlayerColor = (PlayerColor)color;

        return playerData;
    }

    public static void SetHumanPlayerPreferredData(PlayerSetupData playerData)
    {
        if (playerData != null)
        {
            PlayerPrefs.SetString(humanPlayerNameKey, string.IsNullOrEmpty(playerData.Name) ? defaultHumanPlayerName : playerData.Name);
            PlayerPrefs.SetInt(humanPlayerColorKey, (int)playerData.PlayerColor);
        }
    }

    public static void SetUserAsLogedAtLeastOnce()
    {
        setBool(userLoggedAtLeastOnceKey, true);
    }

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
            return PlayerPrefs.GetString(usernameForAutologinKey, string.Empty);
        }
        set
        {
            PlayerPrefs.SetString(usernameForAutologinKey, value ?? string.Empty);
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
            PlayerPrefs.SetString(passwordForAutologinKey, value ?? string.Empty);
        }
    }

    #endregion

    #region Achievement counters

    public static void IncreaseRecruitedTroopsCounter(int amount)
    {
        increaseCounter(recruitedTroopsKey, amount);
    }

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
        increaseCounter(wonGamesInRowKey, 1);
    }

    public static void ResetWonGamesInRowCounter()
    {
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
        return !string.IsNullOrEmpty(id) && getBool(achievementUnlockedKeyPrefix + id, false);
    }

    public static void UnlockAchievement(string id)
    {
        if (!string.IsNullOrEmpty(id))
        {
            setBool(achievementUnlockedKeyPrefix + id, true);
        }
    }

    #endregion

    #region Private methods

    private static bool getBool(string key, bool defaultValue)
    {
        return PlayerPrefs.GetInt(key, defaultValue ? 1 : 0) != 0;
    }

    private static void setBool(string key, bool value)
    {
        PlayerPrefs.SetInt(key, value ? 1 : 0);
    }

    private static void increaseCounter(string key, int amount)
    {
        if (amount > 0)
        {
            PlayerPrefs.SetInt(key, PlayerPrefs.GetInt(key, 0) + amount);
        }
    }

    #endregion
}
