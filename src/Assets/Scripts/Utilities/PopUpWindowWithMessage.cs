using UnityEngine;

/// <summary>
/// A pop-up with a message, a title and confirm/cancel buttons.
/// </summary>
public class PopUpWindowWithMessage : PopUpWindow
{
    public static PopUpWindowWithMessage Instance { get; private set; }

    protected new void Start()
    {
        base.Start();

        Instance = this;
    }

    public void Show(string message, string title = null, OnCloseWindowWithConfirmOptionHandler closeWindowWithConfirmOptionHandler = null)
    {
        throw new System.NotImplementedException("issue 3");
    }
}
