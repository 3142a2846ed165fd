using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A set of action cards to choose from.
/// </summary>
public class ActionsSetView : MonoBehaviour
{
    [SerializeField]
    protected List<ActionView> actionsViews = new List<ActionView>();

    public void Setup(List<ActionInfo> actionsSet, bool unaffordable)
    {
        throw new System.NotImplementedException("issue 5");
    }
}
