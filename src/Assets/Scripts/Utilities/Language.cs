/// <summary>
/// The game's languages: only English, with value 0.
/// </summary>
public enum Language
{
    English = 0
}
