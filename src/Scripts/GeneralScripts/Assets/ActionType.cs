/// <summary>
/// Kinds of action. Values up to MoveArmiesOverWater count as card actions, so the order matters.
/// </summary>
public enum ActionType
{
    PlaceNewArmies = 0,
    BuildCity,
    MoveArmiesOverWater,
    DecideIfClaimBuilders,
    AddSettlersToActions
}
