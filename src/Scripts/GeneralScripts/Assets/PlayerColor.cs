/// <summary>
/// The colour of a player. NoColor is 0; the five player colours follow, so that index i is (PlayerColor)(i + 1).
/// </summary>
public enum PlayerColor
{
    NoColor = 0,
    Blue,
    Red,
    Green,
    Yellow,
    Purple
}
