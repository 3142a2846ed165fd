using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A pop-up with a message, a title and confirm/cancel buttons.
/// </summary>
public class PopUpWindowWithMessage : PopUpWindow
{
    public static PopUpWindowWithMessage Instance { get; private set; }

    [SerializeField]
    private Text messageLabel;

    /// <summary>
    /// Instance stays null until this window's Start has run.
    /// </summary>
    protected new void Start()
    {
        base.Start();

        Instance = this;
    }

    /// <summary>Without a handler it is a notice: only the confirm button shows.</summary>
    public void Show(string message, string title = null, OnCloseWindowWithConfirmOptionHandler closeWindowWithConfirmOptionHandler = null)
    {
        messageLabel.text = message;
        TitleLabel.text = title ?? string.Empty;
        cancelButton.gameObject.SetActive(closeWindowWithConfirmOptionHandler != null);
        // Closing first drops a previous caller's handler, so a replaced message never answers it.
        Close();

        if (closeWindowWithConfirmOptionHandler != null)
        {
            OnCloseWindowWithConfirmOption += closeWindowWithConfirmOptionHandler;
        }

        showWindow();
    }
}
