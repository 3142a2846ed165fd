/*
 * Shows a player color picker and reports back through a callback whether the user confirmed and
 * which color the panel holds. Show sets up the panel, drops earlier callbacks via Close,
 * subscribes the caller's handler and opens the window; cancelling, confirming or picking a color
 * each close the window and then invoke that handler.
 */
using UnityEngine;
using System.Collections.Generic;

public class ColorSelectionPopUp : PopUpWindow
{
    public delegate void OnCloseWindowWithConfirmOptionHandler(bool userConfirmedAction, PlayerColor selectedColor);

    public static ColorSelectionPopUp Instance { get; private set; }

    [UnityEngine.SerializeField]
    private PlayerColorSelectionPanel playerColorSelectionPanel;

    /// <summary>
    /// Hides the base event so the callback can carry the selected color; Close sets it to null
    /// while IsVisbile is true, so old handlers do not pile up across calls to Show.
    /// </summary>
    protected new event OnCloseWindowWithConfirmOptionHandler OnCloseWindowWithConfirmOption;


    // Use this for initialization
    protected new void Start()
    {
        base.Start();

        Instance = this;

        if( playerColorSelectionPanel != null )
        {
            playerColorSelectionPanel.OnPlayerColorSelected += OnPlayerColorSelected;
        }
    }

    public void Show(List<bool> availableColors, OnCloseWindowWithConfirmOptionHandler closeWindowWithConfirmOptionHandler)
    {
        playerColorSelectionPanel.Setup( availableColors );
        Close();

        if( closeWindowWithConfirmOptionHandler != null )
        {
            this.OnCloseWindowWithConfirmOption += closeWindowWithConfirmOptionHandler;
        }

        showWindow();
    }

    protected override void OnCancelButtonClicked()
    {
        // Copied before Close, because Close clears the event and the handler would otherwise be
        // lost before it could be called.
        OnCloseWindowWithConfirmOptionHandler handler = OnCloseWindowWithConfirmOption;
        Close();

        if( handler != null )
        {
            handler( false, playerColorSelectionPanel.SelectedPlayerColor );
        }
    }

    protected override void OnConfirmButtonClicked()
    {
        OnCloseWindowWithConfirmOptionHandler handler = OnCloseWindowWithConfirmOption;
        Close();

        if( handler != null )
        {
            handler(true, playerColorSelectionPanel.SelectedPlayerColor);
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

    protected void OnPlayerColorSelected(PlayerColor selectedColor)
    {
        // Picking a color counts as confirming; the argument is not needed because the confirm
        // path reads SelectedPlayerColor from the panel.
        this.OnConfirmButtonClicked();
    }
}
