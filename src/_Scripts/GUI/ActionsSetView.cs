/*
 * Shows one card per action in the set and hides the cards it has no action for; actions beyond
 * the number of cards are not shown. Each shown card gets the same unaffordable flag.
 */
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
        for (int i = 0; i < actionsViews.Count; i++)
        {
            actionsViews[i].gameObject.SetActive(i < actionsSet.Count);
            if (i < actionsSet.Count)
            {
                actionsViews[i].Setup(actionsSet[i], unaffordable);
            }
        }
    }
}
