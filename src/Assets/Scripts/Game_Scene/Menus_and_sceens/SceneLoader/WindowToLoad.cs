/// <summary>
/// Menu windows that can be opened, MainMenu being zero.
/// </summary>
public enum WindowToLoad
{
    MainMenu = 0,
    Settings,
    Help,
    MultiplayerRooms
}
