/*
 * Asks the user for one line of text and returns it through a callback with a confirmed flag. Show
 * clears the field, sets its content type and placeholder text, drops earlier callbacks via Close,
 * subscribes the new handler and opens the window. Confirming, cancelling or submitting the field
 * closes the window and passes the current text to that handler.
 */
using UnityEngine;
using UnityEngine.UI;

public class InputPopUpWindow : PopUpWindow
{
    public delegate void OnCloseWindowWithConfirmOptionHandler(bool userConfirmedAction, string inputValue);

    public static InputPopUpWindow Instance { get; private set; }

    [UnityEngine.SerializeField]
    private QuanovoInputField inputField;

    protected new event OnCloseWindowWithConfirmOptionHandler OnCloseWindowWithConfirmOption;


    // Use this for initialization
    protected new void Start()
    {
        base.Start();

        Instance = this;

        inputField.OnInputFieldSubmit += OnInputFieldSubmit;
    }

    public void Show(InputField.ContentType contentType, string placeholderString, OnCloseWindowWithConfirmOptionHandler closeWindowWithConfirmOptionHandler = null)
    {
        // Cleared before showing so text from a previous prompt is neither displayed nor returned.
        this.inputField.text = string.Empty;
        this.inputField.contentType = contentType;
        this.inputField.placeholder.GetComponent<Text>().text = placeholderString;
        Close();

        if( closeWindowWithConfirmOptionHandler != null )
        {
            this.OnCloseWindowWithConfirmOption += closeWindowWithConfirmOptionHandler;
        }

        showWindow();
    }

    protected override void OnCancelButtonClicked()
    {
        // Copied first since Close sets the event to null; even on cancel the typed text is passed
        // along.
        OnCloseWindowWithConfirmOptionHandler handler = OnCloseWindowWithConfirmOption;
        Close();

        if( handler != null )
        {
            handler( false, this.inputField.text );
        }
    }

    protected override void OnConfirmButtonClicked()
    {
        OnCloseWindowWithConfirmOptionHandler handler = OnCloseWindowWithConfirmOption;
        Close();

        if( handler != null )
        {
            handler(true, this.inputField.text);
        }
    }

    public override void Close()
    {
        if( IsVisbile )
        {
            OnCloseWindowWithConfirmOption = null;
        }

        base.Close();
    }


    private void OnInputFieldSubmit(QuanovoInputField sender)
    {
        // A submit from the field takes the same path as the confirm button.
        OnConfirmButtonClicked();
    }
}
