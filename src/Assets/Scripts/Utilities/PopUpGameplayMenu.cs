/*
 * Shows the in-game menu and turns each of its six buttons into a matching public event. Show
 * adjusts which buttons apply to the current game and opens the window. Start routes every button
 * click through one dispatcher, which picks the event by comparing the clicked button's reference
 * against the serialized fields, raises it with the menu as sender and then closes the menu.
 * OnDestroy removes the button listeners again.
 */
using UnityEngine;
using UnityEngine.UI;

public class PopUpGameplayMenu : PopUpWindow
{
    public delegate void OnGameplayMenuButtonClickedHandler(object sender);

    //
    // Properties
    //
    public static PopUpGameplayMenu Instance
    {
        get;
        private set;
    }


    //
    // Events
    //
    public event OnGameplayMenuButtonClickedHandler OnBackToMenuClicked;
    public event OnGameplayMenuButtonClickedHandler OnRestartGameClicked;
    public event OnGameplayMenuButtonClickedHandler OnSurrenderClicked;
    public event OnGameplayMenuButtonClickedHandler OnReplayClicked;
    public event OnGameplayMenuButtonClickedHandler OnHelpClicked;
    public event OnGameplayMenuButtonClickedHandler OnSettingsClicked;


    //
    // Editor Bindings
    //
    [SerializeField]
    private Button backToMainMenuButton;

    [SerializeField]
    private Button startAgainButton;

    [SerializeField]
    private Button surrenderButton;

    [SerializeField]
    private Button replayButton;

    [SerializeField]
    private Button helpButton;

    [SerializeField]
    private Button settingsButton;


    //
    // Public interface
    //
    public void Show(bool multiplayerGame, bool replayAvailable, bool surrenderAvailable)
    {
        this.updateToggles();

        // The restart button is hidden entirely in multiplayer games, while replay and surrender
        // below stay visible and are only made non-interactable when unavailable.
        this.startAgainButton.gameObject.SetActive( !multiplayerGame );

        this.replayButton.interactable = replayAvailable;

        this.surrenderButton.interactable = surrenderAvailable;

        this.showWindow();
    }


    //
    // Unity Engine
    //
    // Use this for initialization
    protected override void Start()
    {
        base.Start();

        Instance = this;

        // Each lambda captures its own button so the shared dispatcher can tell which one was
        // clicked.
        backToMainMenuButton.onClick.AddListener(() => { this.OnGameplayMenuButtonClicked( backToMainMenuButton ); } );
        startAgainButton.onClick.AddListener(() => { this.OnGameplayMenuButtonClicked( startAgainButton ); } );
        surrenderButton.onClick.AddListener(() => { this.OnGameplayMenuButtonClicked( surrenderButton ); } );
        replayButton.onClick.AddListener(() => { this.OnGameplayMenuButtonClicked( replayButton ); } );
        helpButton.onClick.AddListener(() => { this.OnGameplayMenuButtonClicked( helpButton ); } );
        settingsButton.onClick.AddListener(() => { this.OnGameplayMenuButtonClicked( settingsButton ); } );
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();


        // Clears the runtime listeners on each button, which include the lambdas added in Start.
        backToMainMenuButton.onClick.RemoveAllListeners();
        startAgainButton.onClick.RemoveAllListeners();
        surrenderButton.onClick.RemoveAllListeners();
        replayButton.onClick.RemoveAllListeners();
        helpButton.onClick.RemoveAllListeners();
        settingsButton.onClick.RemoveAllListeners();
    }


    //
    // Handlers
    //
    private void OnGameplayMenuButtonClicked(Button sender)
    {
        OnGameplayMenuButtonClickedHandler handler = null;
        // Reference comparison against the serialized fields; a button matching none of them
        // leaves handler null, so no event fires but the menu still closes.
        if( object.ReferenceEquals( sender, this.backToMainMenuButton ) )
        {
            handler = this.OnBackToMenuClicked;
        }
        else if( object.ReferenceEquals( sender, this.startAgainButton ) )
        {
            handler = this.OnRestartGameClicked;
        }
        else if( object.ReferenceEquals( sender, this.surrenderButton ) )
        {
            handler = this.OnSurrenderClicked;
        }
        else if( object.ReferenceEquals( sender, this.replayButton ) )
        {
            handler = this.OnReplayClicked;
        }
        else if( object.ReferenceEquals( sender, this.helpButton ) )
        {
            handler = this.OnHelpClicked;
        }
        else if( object.ReferenceEquals( sender, this.settingsButton ) )
        {
            handler = this.OnSettingsClicked;
        }

        if( handler != null )
        {
            handler.Invoke( this );
        }

        // The menu closes after every click, including when nobody subscribed to that button's
        // event.
        this.Close();
    }


    //
    // Local utilities
    //
    private void OnToggleCheckChange(Toggle sender)
    {

    }

    private void updateToggles()
    {
    }
}
