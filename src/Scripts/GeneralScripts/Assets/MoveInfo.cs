using System;

/// <summary>
/// One move of a turn: the action done and its data.
/// </summary>
[Serializable]
public class MoveInfo
{
    public ActionInfo ActionInfo { get; set; }

    public ActionData ActionData { get; set; }
}
