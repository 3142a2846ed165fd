using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// This is the popup panel window used for confirming the passing of player turn for the case when actual player
/// has no possible piece to move.
/// </summary>
public class ConfirmPassPanel : MonoBehaviour
{
    #region Public Events
    public event OnUserSelectPassConfirmationOptionHandler OnUserSelectPassConfirmationOption;
    public delegate void OnUserSelectPassConfirmationOptionHandler(bool userWantToPass);
    #endregion

    #region Properties
    public bool IsWindowVisbile
    {
        get { return gameObject.activeInHierarchy; }
    }
    #endregion

    #region Public Methods
    /// <summary>
    /// Shows the popup window.
    /// </summary>
    public void ShowWindow()
    {
        gameObject.SetActive(true);

    }

    /// <summary>
    /// Selects if the user wants to pass the current player turn or not, depending on the parameter value.
    /// </summary>
    /// <param name="userWantToPass">If set to <c>true</c> user want to pass.</param>
    public void UserSelectPassConfirmationOption(bool userWantToPass)
    {
        // Handlers run while the window is still active, and it is closed after they return. A
        // handler that reopens the window will therefore find it closed again.
        if (OnUserSelectPassConfirmationOption != null)
        {
            OnUserSelectPassConfirmationOption(userWantToPass);
        }
        CloseWindow();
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
