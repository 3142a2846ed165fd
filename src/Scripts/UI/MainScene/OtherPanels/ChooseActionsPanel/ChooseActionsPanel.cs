using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Panel for choosing a actions set to play for the current player turn.
/// </summary>
public class ChooseActionsPanel : MonoBehaviour
{
    #region Serialized members
    [SerializeField]
    private List<Button> actionsSetsButtons;

    [SerializeField]
    private List<ActionView> actionViews;
    #endregion

    #region Public Events
    public event OnActionsSetSelectedHandler OnActionsSetSelected;
    public delegate void OnActionsSetSelectedHandler(int actionSetId);
    #endregion

    #region Properties
    public bool IsWindowVisbile
    {
        get { return gameObject.activeInHierarchy; }
    }
    #endregion

    #region Public Methods
    /// <summary>
    /// Shows the window and setup the actions sets to be taken to choose.
    /// </summary>
    /// <param name="actionsSets">Actions sets.</param>
    public void ShowWindowAndSetupActionsToChoose(List<List<ActionInfo>> actionsSets)
    {
        gameObject.SetActive(true);
        SetupActionsToChoose(actionsSets);
    }

    /// <summary>
    /// Setup the actions sets to be taken to choose.
    /// </summary>
    /// <param name="actionsSets">Actions sets.</param>
    public void SetupActionsToChoose(List<List<ActionInfo>> actionsSets)
    {
        // All buttons are hidden first, then one button per set is shown in order. The number of
        // sets must not exceed the number of buttons or views.
        for (int i = 0; i < actionsSetsButtons.Count; i++)
        {
            actionsSetsButtons[i].gameObject.SetActive(false);
        }

        for (int i = 0; i < actionsSets.Count; i++)
        {
            actionsSetsButtons[i].gameObject.SetActive(true);
            // Each set must be non-empty; only its first action is shown.
            actionViews[i].Setup(actionsSets[i][0], false);
        }
    }

    /// <summary>
    /// Selects the action set with a given index to play.
    /// </summary>
    /// <param name="id">The actions set id.</param>
    public void SelectActionSet(int id)
    {
        // The window closes before the event is raised, so a handler that reopens it is not
        // undone.
        CloseWindow();
        if (OnActionsSetSelected != null)
        {
            OnActionsSetSelected(id);
        }
    }

    /// <summary>
    /// Closes the window.
    /// </summary>
    public void CloseWindow()
    {
        gameObject.SetActive(false);
    }
    #endregion
}
