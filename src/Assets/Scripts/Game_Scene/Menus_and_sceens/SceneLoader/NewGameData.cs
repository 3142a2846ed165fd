using System.Collections.Generic;

/// <summary>
/// The set-up of the next game, kept from the menu to the scene loader.
/// </summary>
public class NewGameData
{
    private static NewGameData instance;

    public static NewGameData Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new NewGameData();
            }

            return instance;
        }
    }

    private NewGameData()
    {
    }

    public int MapNumber { get; set; } = 1;

    public bool MultiplayerGame { get; set; }

    public bool GoodTokens { get; set; }

    public bool ThreeGamesSet { get; set; }

    public bool MountainsExpansionRules { get; set; }

    // A board of the one chosen map.
    public List<int> MapNumbers
    {
        get
        {
            return new List<int> { MapNumber };
        }
    }

    public List<PlayerSetupData> PlayersData { get; set; } = new List<PlayerSetupData>();
}
