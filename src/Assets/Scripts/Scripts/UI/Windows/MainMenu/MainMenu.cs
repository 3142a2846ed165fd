/*
 * Drives the top-level menu screen. Awake wires each assigned button to a handler that does one of
 * four things: sets the mode on NewGameData and asks the shared MainMenuNavigator to fade to
 * another window, loads the autosave, opens the news page, or raises an exit confirmation. Each
 * time the menu becomes active, OnEnable hides chat, shows Continue only when a saved game exists,
 * and asks the news checker to check again. The news badge is redrawn then and also whenever the
 * checker raises its unread-count event.
 */
using UnityEngine;
using UnityEngine.UI;

public class MainMenu : MainMenuWindowTemplate
{
	[SerializeField]
	private MultiplayerLoginWindow multiplayerLoginWindow;

	[SerializeField]
	private MainMenuWindowTemplate newGameWindow;

	[SerializeField]
	private MainMenuWindowTemplate helpWindow;

	[SerializeField]
	private MainMenuWindowTemplate achievementsWindow;

	[SerializeField]
	private MainMenuWindowTemplate multiplayerSavedRoomsWindow;

	[SerializeField]
	private MainMenuWindowTemplate creditsWindow;

	[SerializeField]
	private WordPressNewsChecker wordPressNewsChecker;

	[SerializeField]
	private CanvasGroup newsBagdeCanvasGroup;

	[SerializeField]
	private Text newsBadgeLabel;

	[SerializeField]
	private Button newGameButton;

	[SerializeField]
	private Button onlineGameButton;

	[SerializeField]
	private Button continueGameButton;

	[SerializeField]
	private Button newsGameButton;

	[SerializeField]
	private Button helpButton;

	[SerializeField]
	private Button achievementsButton;

	[SerializeField]
	private Button creditsButton;

	[SerializeField]
	private Button exitButton;

	protected void Awake()
	{
		// The base Awake has to run first because it fills mainMenuNavigator and the canvas group,
		// which every handler and transition below uses.
		base.Awake();
		// Subscribed once in Awake rather than in OnEnable, so re-enabling the menu never adds the
		// handler twice and the badge still follows changes while the menu is hidden.
		wordPressNewsChecker.OnUnreadNewsValueChanged += OnUnreadNewsValueChanged;
		if (newGameButton != null)
		{
			newGameButton.onClick.AddListener(delegate
			{
				OnNewGameButtonClicked();
			});
		}
		if (onlineGameButton != null)
		{
			onlineGameButton.onClick.AddListener(delegate
			{
				OnOnlineGameButtonClicked();
			});
		}
		if (continueGameButton != null)
		{
			continueGameButton.onClick.AddListener(delegate
			{
				OnContinueButtonClicked();
			});
		}
		if (newsGameButton != null)
		{
			newsGameButton.onClick.AddListener(delegate
			{
				OnNewsButtonClicked();
			});
		}
		if (helpButton != null)
		{
			helpButton.onClick.AddListener(delegate
			{
				OnHelpButtonClicked();
			});
		}
		if (achievementsButton != null)
		{
			achievementsButton.onClick.AddListener(delegate
			{
				OnAchievementsButtonClicked();
			});
		}
		if (creditsButton != null)
		{
			creditsButton.onClick.AddListener(delegate
			{
				OnCreditsButtonClicked();
			});
		}
		if (exitButton != null)
		{
			exitButton.onClick.AddListener(delegate
			{
				OnExitButtonClicked();
			});
			// The exit button stays visible only when PlatformVerifier reports a standalone
			// platform.
			exitButton.gameObject.SetActive(PlatformVerifier.IsStandalonePlatform());
		}
	}

	protected void OnEnable()
	{
		// The base OnEnable decides whether the restore-purchases button is shown.
		base.OnEnable();
		mainMenuNavigator.SetChatVisible(false);
		// When nothing is saved, Continue is both hidden and made non-interactable.
		bool anyGameToContinue = GameDataManager.IsAnyGameToContinue();
		continueGameButton.interactable = anyGameToContinue;
		continueGameButton.gameObject.SetActive(anyGameToContinue);
		wordPressNewsChecker.CheckForNews();
		updateNewsBadge();
	}

	protected void Start()
	{
		base.Start();
	}

	protected void Update()
	{
		// Only this Update runs for the main menu because it does not call base.Update, so here
		// Escape asks to quit instead of using the back/confirm key handling of other windows.
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			showExitConfirmationPopUp();
		}
	}

	private void OnOnlineGameButtonClicked()
	{
		// The mode is set before navigating so later windows can read it. When not connected, the
		// login window is shown first and told to continue on to the saved-rooms window.
		NewGameData.Instance.MultiplayerGame = true;
		if (MultiplayerHelper.Instance.IsConnected)
		{
			mainMenuNavigator.SwitchFromMainMenuToWindow(multiplayerSavedRoomsWindow);
			return;
		}
		multiplayerLoginWindow.TargetWindowAfterLogin = multiplayerSavedRoomsWindow;
		mainMenuNavigator.SwitchFromMainMenuToWindow(multiplayerLoginWindow);
	}

	private void OnNewGameButtonClicked()
	{
		NewGameData.Instance.MultiplayerGame = false;
		mainMenuNavigator.SwitchFromMainMenuToWindow(newGameWindow);
	}

	private void OnContinueButtonClicked()
	{
		SceneLoader.Instance.LoadAutosavedGame(false);
	}

	private void OnHelpButtonClicked()
	{
		mainMenuNavigator.SwitchFromMainMenuToWindow(helpWindow);
	}

	private void OnOptionsButtonClicked()
	{
		mainMenuNavigator.SwitchFromMainMenuToWindow(settingsWindow);
	}

	private void OnNewsButtonClicked()
	{
		WebViewManager.OpenURL("http://news.example/blog/");
		// Opening the news page marks every item as read in the checker.
		wordPressNewsChecker.MarkAllNewsAsRead();
	}

	private void OnAchievementsButtonClicked()
	{
		mainMenuNavigator.SwitchFromMainMenuToWindow(achievementsWindow);
	}

	private void OnCreditsButtonClicked()
	{
		mainMenuNavigator.SwitchFromMainMenuToWindow(creditsWindow);
	}

	private void OnUnreadNewsValueChanged(WordPressNewsChecker sender, int unreadNewsAmount)
	{
		// The count argument is not used; updateNewsBadge reads UnreadNewsAmount from the checker
		// itself.
		updateNewsBadge();
	}

	private void OnExitButtonClicked()
	{
		showExitConfirmationPopUp();
	}

	private void showExitConfirmationPopUp()
	{
		// The message pop-up reports the user's choice to OnCloseWindowWithConfirmOptionHandler.
		PopUpWindowWithMessage.Instance.Show(Localization.Get("ExitGameConfirm"), Localization.Get("ExitTxt"), OnCloseWindowWithConfirmOptionHandler);
	}

	private void OnCloseWindowWithConfirmOptionHandler(bool exitConfirmed)
	{
		if (exitConfirmed)
		{
			// The game quits only on confirmation; a false result leaves the menu as it is.
			Application.Quit();
		}
	}

	private void updateNewsBadge()
	{
		float alpha = 0f;
		// The badge is hidden through alpha and stays hidden on first launch even when news is
		// unread. For example, 3 unread after the first launch gives alpha 1 and the label "3",
		// while 0 unread gives alpha 0 with the label "0".
		if (wordPressNewsChecker.UnreadNewsAmount > 0 && !GlobalPrefs.IsFirstLaunch)
		{
			alpha = 1f;
		}
		newsBagdeCanvasGroup.alpha = alpha;
		newsBadgeLabel.text = wordPressNewsChecker.UnreadNewsAmount.ToString();
	}
}
