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
        throw new NotImplementedException("issue 4");
    }

    public static bool IsActionTypeCardActionType(ActionType actionType)
    {
        throw new NotImplementedException("issue 4");
    }
}
