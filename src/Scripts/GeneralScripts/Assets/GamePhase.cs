/// <summary>
/// A game's phase. A new saved game starts in Bid.
/// </summary>
public enum GamePhase : int
{
    NoPhase = 0,
    Bid,
    Action
}
