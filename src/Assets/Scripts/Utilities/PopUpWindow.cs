/*
 * Shows and hides a pop-up by setting its CanvasGroup's alpha, raycast blocking and interactivity
 * from one visible flag, leaving the object active. Start applies the initial hidden state and
 * wires whichever of the confirm, cancel and background-click inputs are set; a background click
 * counts as cancel. Subclasses open the window with showWindow and subscribe to the close event.
 * Closing a visible window drops every subscriber, and a click calls the subscribers it saw with
 * true for confirm or false for cancel.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Base of the pop-up windows. A hidden window stays active and hides through its CanvasGroup.
/// </summary>
public class PopUpWindow : MonoBehaviour
{
    public delegate void OnCloseWindowWithConfirmOptionHandler(bool userConfirmedAction);

    protected event OnCloseWindowWithConfirmOptionHandler OnCloseWindowWithConfirmOption;

    [SerializeField]
    protected CanvasGroup popUpCanvasGroup;

    [SerializeField]
    protected Text TitleLabel;

    [SerializeField]
    protected Button confirmButton;

    [SerializeField]
    protected Button cancelButton;

    [SerializeField]
    protected UIOnClickEventDetector backgroundClickDetector;

    private bool visible = false;

    public bool IsVisbile
    {
        get
        {
            return visible;
        }
    }

    protected virtual void Start()
    {
        applyVisibility();

        if (confirmButton != null)
        {
            confirmButton.onClick.AddListener(() => OnConfirmButtonClicked());
        }

        if (cancelButton != null)
        {
            cancelButton.onClick.AddListener(() => OnCancelButtonClicked());
        }

        if (backgroundClickDetector != null)
        {
            backgroundClickDetector.OnClick += OnBackgroundClicked;
        }
    }

    protected virtual void OnDestroy()
    {
    }

    public virtual void Close()
    {
        // Only a visible window drops its subscribers, so a handler added while the window is
        // hidden survives this call, which is why Show can close first and subscribe after.
        if (visible)
        {
            OnCloseWindowWithConfirmOption = null;
        }

        setVisible(false);
    }

    protected void showWindow()
    {
        setVisible(true);
    }

    protected IEnumerator closeWindowAnimation()
    {
        setVisible(false);

        yield break;
    }

    protected virtual void OnBackgroundClicked(GameObject clickedGameObject)
    {
        OnCancelButtonClicked();
    }

    protected virtual void OnCancelButtonClicked()
    {
        // Copied first because Close clears the event; the handler then runs after the window is
        // hidden, so it may open the window again without being closed by this click.
        OnCloseWindowWithConfirmOptionHandler handler = OnCloseWindowWithConfirmOption;
        Close();

        if (handler != null)
        {
            handler(false);
        }
    }

    protected virtual void OnConfirmButtonClicked()
    {
        OnCloseWindowWithConfirmOptionHandler handler = OnCloseWindowWithConfirmOption;
        Close();

        if (handler != null)
        {
            handler(true);
        }
    }

    private void setVisible(bool visible)
    {
        this.visible = visible;
        applyVisibility();
    }

    private void applyVisibility()
    {
        popUpCanvasGroup.alpha = visible ? 1f : 0f;
        popUpCanvasGroup.blocksRaycasts = visible;
        popUpCanvasGroup.interactable = visible;
    }
}
