using System;
using System.Collections.Generic;

/// <summary>
/// One action of an action card: its type and amount.
/// </summary>
[Serializable]
public class ActionInfo
{
    public ActionType ActionType { get; set; }

    public int Amount { get; set; }

    public static int GetAmountOfCardActionTypesOnActionInfoList(List<ActionInfo> actions)
    {
        return actions.FindAll(action => IsActionTypeCardActionType(action.ActionType)).Count;
    }

    // The decisions (builders, settlers) are no cards.
    public static bool IsActionTypeCardActionType(ActionType actionType)
    {
        return actionType <= ActionType.MoveArmiesOverWater;
    }
}
