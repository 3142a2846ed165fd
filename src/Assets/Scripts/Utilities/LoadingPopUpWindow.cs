using UnityEngine;
using UnityEngine.UI;

public class LoadingPopUpWindow : PopUpWindow
{
    public static LoadingPopUpWindow Instance { get; private set; }

    // Use this for initialization
    protected new void Start()
    {
        base.Start();

        Instance = this;
    }

    /// <summary>
    /// Left empty so clicking the background never closes the loading window.
    /// </summary>
    protected override void OnBackgroundClicked(UnityEngine.GameObject clickedGameObject)
    {
        //nothing - no input is still enabled, loading should be uninteractable
    }

    public void Show()
    {
        string transLoading = Localization.Get("Loading");
        // The title is only set when a label is bound.
        if( TitleLabel != null )
        {
            TitleLabel.text = transLoading;
        }

        showWindow();
    }
}
