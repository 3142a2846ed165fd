/*
 * Persistent singleton that switches between the main menu and gameplay scenes behind a fading
 * loading overlay. Each public entry starts a coroutine on this DontDestroyOnLoad object, so the
 * sequence keeps running across the scene change. The sequence fades the overlay in and blocks
 * input, unloads unused assets, loads the scene asynchronously, sets up the game or menu in the
 * new scene, then fades out. New games build Board and GameState directly from NewGameData, while
 * autosaves and multiplayer games go through ComplexGameInfo. While connected to multiplayer,
 * setup is wrapped in turning MultiplayerHelper's background service on and off.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;
using Photon;
using UnityEngine.SceneManagement;
using UnityEngine.Events;

public class SceneLoader : MonoBehaviour
{
    [SerializeField]
    private CanvasGroup loaderCanvasGroup = null;
    [SerializeField]
    private Localize loadingLabelLocalization = null;

    private static SceneLoader singletonInstance = null;

    private const string prefabPath = "Main Menu Prefabs/Scene Loader Canvas";

    private const string gameplaySceneName = "GamePlay";
    private const string mainMenuSceneName = "MainMenu";

    public static SceneLoader Instance {
        get {
            return CreateSceneLoaderIfNotExist();
        }
    }

    /// <summary>
    /// Instantiate runs the prefab's SceneLoader Awake, which assigns singletonInstance, so the
    /// returned value is the new loader as long as the prefab carries an active SceneLoader.
    /// </summary>
    public static SceneLoader CreateSceneLoaderIfNotExist() {
        if(singletonInstance == null) {
            Instantiate(Resources.Load<GameObject>(prefabPath));
        }

        return singletonInstance;
    }

    void Awake ()
    {
        // A second loader, such as one made by instantiating the prefab again, destroys itself so
        // only the first persists.
        if (singletonInstance == null) {
            singletonInstance = this;
            DontDestroyOnLoad(this.gameObject);
        } else {
            Destroy(this.gameObject);
        }
    }


    #region Public methods

    public void LoadNewGame (NewGameData newGameData, UnityAction callbackOnGameLoad = null) {
        StartCoroutine(loadNewGame(newGameData, callbackOnGameLoad));
    }

    /// <summary>
    /// formatedString is only forwarded to GameDataManager.GetAutosaveGameData.
    /// </summary>
    public void LoadAutosavedGame (bool formatedString = false) {
        StartCoroutine(loadAutosavedGame(formatedString));
    }

    public void LoadMultiplayerGame () {
        // Outside a connected room the call does nothing, and the caller gets no signal that it
        // was ignored.
        if (MultiplayerHelper.IsMultiplayerHelperInstanceActive && MultiplayerHelper.Instance.IsConnectedAndInRoom) {
            StartCoroutine(loadMultiplayerGame());
        }
    }

    public void LoadMainMenu (WindowToLoad windowToLoad = WindowToLoad.MainMenu) {
        // Already in the main menu: build index 0 is reloaded synchronously, with no overlay and
        // windowToLoad ignored.
        if (SceneManager.GetActiveScene().name.Equals(mainMenuSceneName)) {
            SceneManager.LoadScene(0);
        } else {
            StartCoroutine(loadMainMenu(windowToLoad));
        }
    }

    #endregion


    #region Private methods

    private IEnumerator loadNewGame (NewGameData newGameData, UnityAction callbackOnGameLoad = null) {
        if (MultiplayerHelper.IsMultiplayerHelperInstanceActive && MultiplayerHelper.Instance.IsConnected) {
            MultiplayerHelper.Instance.SetBackgroundService(true);
        }

        yield return StartCoroutine(showLoadingScreen());

        Resources.UnloadUnusedAssets();

        AsyncOperation loadSceneOperation = SceneManager.LoadSceneAsync(gameplaySceneName);

        // Board and GameState are created only after the load completes, so they are made in the
        // gameplay scene and not in the one being unloaded.
        yield return new WaitUntil(() => loadSceneOperation.isDone);

        Board board = Board.CreateBoard(newGameData.MapNumbers);
        // ThreeGamesSet selects a count of 3, otherwise 1.
        GameState gameState = new GameState(newGameData.PlayersData,
                                            board,
                                            newGameData.GoodTokens,
                                            newGameData.ThreeGamesSet ? 3 : 1,
                                            newGameData.MountainsExpansionRules,
                                            newGameData.MultiplayerGame);

        if (MultiplayerHelper.IsMultiplayerHelperInstanceActive && MultiplayerHelper.Instance.IsConnected) {
            MultiplayerHelper.Instance.SetBackgroundService(false);
        }

        if (callbackOnGameLoad != null) {
            callbackOnGameLoad.Invoke();
        }

        // Runs after the caller's callback, and only for new games, not for autosaved or
        // multiplayer loads.
        GlobalPrefs.IncreaseStartedGamesCounter();

        yield return StartCoroutine(hideLoadingScreen());
    }

    private IEnumerator loadAutosavedGame (bool formatedString = false) {
        ComplexGameInfo complexGameInfo = GameDataManager.GetAutosaveGameData(formatedString);

        // A missing autosave leaves the current scene untouched and never shows the overlay.
        if (complexGameInfo != null) {
            yield return StartCoroutine(loadGameplaySceneWithComplexGameInfo(complexGameInfo));
        }
    }

    private IEnumerator loadMultiplayerGame () {
        MultiplayerHelper.Instance.SetBackgroundService(true);

        // The whole game is rebuilt from the remote log string that MultiplayerHelper holds.
        ComplexGameInfo complexGameInfo = GameDataManager.LoadGameFromFormatedString(MultiplayerHelper.Instance.GetRemoteLog());

        yield return StartCoroutine(loadGameplaySceneWithComplexGameInfo(complexGameInfo));

        MultiplayerHelper.Instance.SetBackgroundService(false);
    }

    private IEnumerator loadGameplaySceneWithComplexGameInfo (ComplexGameInfo complexGameInfo) {
        yield return StartCoroutine(showLoadingScreen());

        Resources.UnloadUnusedAssets();

        AsyncOperation loadSceneOperation = SceneManager.LoadSceneAsync(gameplaySceneName);

        yield return new WaitUntil(() => loadSceneOperation.isDone);

        ComplexGameInfo.SetupGameFromGameInfo(complexGameInfo);

        yield return StartCoroutine(hideLoadingScreen());
    }

    private IEnumerator loadMainMenu (WindowToLoad windowToLoad = WindowToLoad.MainMenu) {
        yield return StartCoroutine(showLoadingScreen());

        Resources.UnloadUnusedAssets();

        AsyncOperation loadSceneOperation = SceneManager.LoadSceneAsync(mainMenuSceneName);

        yield return new WaitUntil(() => loadSceneOperation.isDone);

        // Needs a MainMenuNavigator on the main camera of the menu scene. WindowToLoad.MainMenu
        // matches no case and keeps the default window.
        MainMenuNavigator mainMenuNavigator = Camera.main.GetComponent<MainMenuNavigator>();

        switch (windowToLoad) {
            case WindowToLoad.Settings:
                mainMenuNavigator.SwitchToSettings();
                break;
            case WindowToLoad.Help:
                mainMenuNavigator.SwitchToHelp();
                break;
            case WindowToLoad.MultiplayerRooms:
                mainMenuNavigator.SwitchToMultiplayerRooms();
                break;
        }

        if (windowToLoad != WindowToLoad.MainMenu) {
            // For any window other than the default, 0.4 s passes before the overlay starts
            // hiding, the same length as each overlay fade.
            yield return new WaitForSeconds(0.4f);
        }

        ScaleToFillParentCanvas backgroundFiller = FindObjectOfType<ScaleToFillParentCanvas>();

        if (backgroundFiller != null) {
            // When a background scaler exists, the overlay fades out only after its first fill is
            // done.
            yield return new WaitUntil(() => backgroundFiller.InitialFillIsDone);
        }

        yield return StartCoroutine(hideLoadingScreen());
    }

    private IEnumerator showLoadingScreen () {
        loadingLabelLocalization.SetKey("Loading");
        // Input is blocked before the fade starts and stays blocked until hideLoadingScreen
        // finishes.
        loaderCanvasGroup.blocksRaycasts = true;

        yield return StartCoroutine(iTweenUI.FadeInCanvasGroup(loaderCanvasGroup, 0.4f, this, iTween.EaseType.linear));

        // Waiting to the end of the frame lets the fully opaque overlay render before the caller
        // starts unloading and loading.
        yield return new WaitForEndOfFrame();
    }

    private IEnumerator hideLoadingScreen () {
        yield return StartCoroutine(iTweenUI.FadeOutCanvasGroup(loaderCanvasGroup, 0.4f, this, iTween.EaseType.linear));

        yield return new WaitForEndOfFrame();

        // Raycasts are released only after the fade-out has completed.
        loaderCanvasGroup.blocksRaycasts = false;
    }

    #endregion
}
