/*
 * Gives derived main-menu windows helpers for server operations: showing and closing the shared
 * loading pop-up, and showing localized failure messages.
 * ShowLoadingOrInternetConnectionProblemPopUp chooses between the two by whether the operation
 * could start.
 */
using UnityEngine;

/// <summary>
/// Base of the multiplayer windows of the main menu: the loading and error pop-ups of server operations.
/// </summary>
public class MultiplayerWindowTemplate : MainMenuWindowTemplate
{
    protected string OperationFailedTitle
    {
        get
        {
            return Localization.Get("OperationFailedTitle");
        }
    }

    protected void ShowLoadingPopUpWindow()
    {
        LoadingPopUpWindow.Instance.Show();
    }

    protected void CloseLoadingPopUpWindow()
    {
        // Closes only when the pop-up is visible, so repeated calls skip the close.
        if (LoadingPopUpWindow.Instance.IsVisbile)
        {
            LoadingPopUpWindow.Instance.Close();
        }
    }

    protected void ShowOperationFailedPopUpWithServerErrorMessage(string message)
    {
        PopUpWindowWithMessage.Instance.Show(message, OperationFailedTitle);
    }

    protected void ShowLoadingOrInternetConnectionProblemPopUp(bool operationStarted)
    {
        if (operationStarted)
        {
            ShowLoadingPopUpWindow();
        }
        else
        {
            // An operation that could not start is reported in the failure pop-up as a connection
            // problem.
            ShowOperationFailedPopUpWithServerErrorMessage(Localization.Get("CouldNotConnectPart2Key"));
        }
    }
}
