/// <summary>
/// Kinds of sound effect; EndBid is 0 and the others follow in order.
/// </summary>
public enum SoundType
{
    EndBid = 0,
    SailArmies,
    MoveArmies,
    BuildCity,
    PlaceNewArmies,
    DestroyArmies
}
