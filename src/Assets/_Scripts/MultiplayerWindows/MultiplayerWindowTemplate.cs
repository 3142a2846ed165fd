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
            throw new System.NotImplementedException("issue 6");
        }
    }

    protected void ShowLoadingPopUpWindow()
    {
        throw new System.NotImplementedException("issue 6");
    }

    protected void CloseLoadingPopUpWindow()
    {
        throw new System.NotImplementedException("issue 6");
    }

    protected void ShowOperationFailedPopUpWithServerErrorMessage(string message)
    {
        throw new System.NotImplementedException("issue 6");
    }

    protected void ShowLoadingOrInternetConnectionProblemPopUp(bool operationStarted)
    {
        throw new System.NotImplementedException("issue 6");
    }
}
