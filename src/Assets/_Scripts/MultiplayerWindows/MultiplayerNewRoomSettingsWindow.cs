/*
 * Collects the settings for a new multiplayer room: name, optional password, move time limit and
 * the local player's colour. It also shows the title and icons for the map and options already
 * stored in NewGameData. OnEnable resets the form and subscribes to the join and failure events,
 * and OnDisable removes them. Confirming saves the colour to prefs, rejects an empty name and
 * otherwise calls CreateRoom behind a loading pop-up. A join then passes on the colour and opens
 * the room window, while a failure shows the server's message.
 */
using System;

using UnityEngine;
using UnityEngine.UI;

public class MultiplayerNewRoomSettingsWindow : MultiplayerWindowTemplate {
    [SerializeField]
    protected MainMenuWindowTemplate roomWindow;
    [SerializeField]
    protected Text windowTitleLabel;
    [SerializeField]
    protected Button choosePlayerColorButton;
    [SerializeField]
    protected QuanovoInputField roomNameInput;
    [SerializeField]
    protected QuanovoInputField passwordInput;
    [SerializeField]
    protected Toggle passwordToggle;
    [SerializeField]
    protected Dropdown timeLimitForMoveDropdown;
    [SerializeField]
    protected Text playerNameLabel;
    [SerializeField]
    protected Image playerColorIconBackground;
    [SerializeField]
    protected Image playerColorIcon;
    [SerializeField]
    protected Image playerColorCrestIcon;

    [SerializeField]
    protected Image mapIcon;
    [SerializeField]
    protected Image goodTokensIcon;
    [SerializeField]
    protected Image threeGamesSetIcon;
    [SerializeField]
    protected Image mountainsIcon;
    [SerializeField]
    protected Image passwordProtectionActivatedIcon;

    /// <summary>
    /// Colour shown in the controls; loaded from prefs in OnEnable and cycled by
    /// OnChoosePlayerColorButtonClicked.
    /// </summary>
    protected PlayerColor currentlySelectedPlayerColor = PlayerColor.Blue;
    protected const string noTimeLimitLocalizationKey = "NoTimeLimit";
    protected const string timeLimitLocalizationKey = "TimeLimit";

    protected void Awake() {
        base.Awake();
        confirmationByEnterOn = false;
    }

    protected void Start() {
        base.Start();
        // Listeners are added in Start, which runs once, so re-enabling the window does not add
        // them twice.
        roomNameInput.OnInputFieldSubmit += OnRoomNameSubmit;
        passwordInput.OnInputFieldSubmit += OnPasswordSubmit;
        passwordInput.onValueChanged.AddListener((string newValue) => { OnPasswordInputValueChange(newValue); });
        passwordToggle.onValueChanged.AddListener((bool newValue) => { OnPasswordToggleClicked(newValue); });
        if(choosePlayerColorButton != null) {
            choosePlayerColorButton.onClick.AddListener(() => { OnChoosePlayerColorButtonClicked(); });
        }

        //It's static so should be fill only once.
        System.Collections.Generic.List<string> timeLimitDropwdownOptions = new System.Collections.Generic.List<string>();
        // Option 0 means no limit and option 1 a 180 second limit. OnConfirmButtonClicked turns
        // any non-zero index into 180f, so both places must change together.
        timeLimitDropwdownOptions.Add(Localization.Get(noTimeLimitLocalizationKey));
        TimeSpan timeSpan = TimeSpan.FromSeconds(180d);
        timeLimitDropwdownOptions.Add(Localization.Get(timeLimitLocalizationKey) + " " + GlobalConsts.GetTimeString(timeSpan));
        timeLimitForMoveDropdown.AddOptions(timeLimitDropwdownOptions);
    }

    protected void OnEnable() {
        base.OnEnable();
        MultiplayerHelper.Instance.OnJoined += OnJoinedToRoom;
        MultiplayerHelper.Instance.OnCreateOrJoinToRoomFailed += OnJoinedError;
        //Pierwsza np MatchPlayers wyświetla widok, więc dopiero będzie mógł zmienić default room name w styk z jego nickiem, dlatego używam metody Unity ów
        roomNameInput.text = MultiplayerHelper.Instance.DisplayName + "'s Room"; 
        // Unchecking the toggle and then calling refreshPasswordProtectionControls clears any old
        // password. The explicit call is needed because, on the first enable, Start has not yet
        // added the toggle listener.
        passwordToggle.isOn = false;

        currentlySelectedPlayerColor = GlobalPrefs.GetHumanPlayerPreferredData().PlayerColor;
        playerNameLabel.text = MultiplayerHelper.Instance.DisplayName;
        refreshPlayerColorControls();
        refreshPasswordProtectionControls();
        refreshGameDetailsIcons();

        StartCoroutine(autofocusOnInputField(roomNameInput));
    }

    protected void OnDisable() {
        base.OnDisable();
        if(MultiplayerHelper.IsMultiplayerHelperInstanceActive) {
            MultiplayerHelper.Instance.OnJoined -= OnJoinedToRoom;
            MultiplayerHelper.Instance.OnCreateOrJoinToRoomFailed -= OnJoinedError;
        }
    }

    protected void OnDestroy() {
        base.OnDestroy();
    }

    #region Events subscriptions
    protected void OnJoinedToRoom(object sender, string roomID, int playerInRoomCount) {
        // The chosen colour is passed on once the room is joined, before the loading pop-up closes
        // and the room window opens.
        MultiplayerHelper.Instance.TakePlayerColorForLocalPlayer(currentlySelectedPlayerColor);
        CloseLoadingPopUpWindow();
        switchToWindow(roomWindow);
    }

    protected void OnJoinedError(object sender, string message) {
        CloseLoadingPopUpWindow();
        ShowOperationFailedPopUpWithServerErrorMessage(message);
    }

    ///<summary>Event handler submita w polu "Room name".</summary>
    protected void OnRoomNameSubmit(QuanovoInputField sender) {
        // Focus moves to the toggle only while the password field is enabled, and that follows
        // passwordToggle.isOn.
        if(passwordInput.interactable) {
            passwordToggle.Select();
        }
    }

    ///<summary>Event handler submita w polu "Password".</summary>
    protected void OnPasswordSubmit(QuanovoInputField sender) {
        refreshPasswordProtectionControls();
    }

    ///<summary>Wywoływana zawsze po zmianie wartości w polu, zarówno po edycji przez użytkownika, jak i wykonywana programowo</summary>
    protected void OnPasswordInputValueChange(string newValue) {
        refreshPasswordProtectionControls();
    }

    ///<summary>Wywoływana przez toggle "Enable password", w kwestii next stage operacja tak samo jak w przypadku OnPasswordSubmit(), tyle, że
    ///tu się zajmujemy oczywiście Toggle.</summary>
    protected void OnPasswordToggleClicked(bool newValue) {
        // Refreshes first so the field is already interactable when Select is tried; after
        // unchecking, the field is not selected.
        refreshPasswordProtectionControls();
        if(passwordInput.interactable) {
            passwordInput.Select();
        }
    }

    ///<summary>Wywoływana przez przycisk Player's colour wprost</summary>
    protected void OnChoosePlayerColorButtonClicked() {
        // Steps to the next colour value and wraps around: 2 becomes 3, while 5 or above returns
        // to the colour for index 0.
        PlayerColor nextColor = currentlySelectedPlayerColor;
        if((int)nextColor >= 5) {
            nextColor = PlayerInfo.GetPlayerColorFromIndex(0);
        } else {
            nextColor = nextColor + 1;
        }
        currentlySelectedPlayerColor = nextColor;
        refreshPlayerColorControls();
    }

    protected override void OnConfirmButtonClicked() {
        base.OnConfirmButtonClicked();
        //This instructions only serves as buffor for user's actions (if he press creating room but server returns error user dont have to choose every option agin)
        var humanPlayerData = GlobalPrefs.GetHumanPlayerPreferredData();
        humanPlayerData.PlayerColor = currentlySelectedPlayerColor;
        GlobalPrefs.SetHumanPlayerPreferredData(humanPlayerData);

        if(string.IsNullOrEmpty(roomNameInput.text)) {
            string errorMessage = Localization.Get("EmptyRoomNameFieldKey");
            ShowOperationFailedPopUpWithServerErrorMessage(errorMessage);
        } else {
            // The password is sent as typed, and it is empty when the toggle is off because
            // refreshPasswordProtectionControls cleared it.
            bool operationSucces = MultiplayerHelper.Instance.CreateRoom(roomNameInput.text, NewGameData.Instance.MapNumber, NewGameData.Instance.GoodTokens, NewGameData.Instance.ThreeGamesSet, NewGameData.Instance.MountainsExpansionRules, timeLimitForMoveDropdown.value != 0 ? 180f : 0f, passwordInput.text);
            ShowLoadingOrInternetConnectionProblemPopUp(operationSucces);
        }
    }
    #endregion

    #region Private methods
    ///<summary>Ta metoda ustawia stan dostępności inputFielda passwordInput wg stanu checkBoxa, poza tym clearuje inputField, jeżeli chcbx jest odhaczony.</summary>
    protected void refreshPasswordProtectionControls() {
        // Turning the toggle off clears the text, which raises onValueChanged and re-enters here
        // through OnPasswordInputValueChange; the second pass finds the text empty. The lock icon
        // needs both a checked toggle and a non-empty password.
        passwordInput.interactable = passwordToggle.isOn;
        if(!passwordInput.interactable) {
            passwordInput.text = string.Empty;
        }
        passwordProtectionActivatedIcon.gameObject.SetActive(passwordToggle.isOn && !string.IsNullOrEmpty(passwordInput.text));
    }

    protected void refreshGameDetailsIcons() {
        goodTokensIcon.gameObject.SetActive(NewGameData.Instance.GoodTokens);
        threeGamesSetIcon.gameObject.SetActive(NewGameData.Instance.ThreeGamesSet);
        mountainsIcon.gameObject.SetActive(NewGameData.Instance.MountainsExpansionRules);
        MapData md = GlobalConsts.GetMapData(NewGameData.Instance.MapNumber);
        // The sprite is looked up in MapsLowAtlas by the map's sprite name, and the title shows
        // the map's name.
        mapIcon.sprite = QuanovoAtlasesCollector.Instance.MapsLowAtlas.GetSpriteByName(md.MapSpriteName);
        windowTitleLabel.text = md.MapName;
    }

    protected void refreshPlayerColorControls() {
        playerColorIconBackground.color = GlobalConsts.GetColorFromPlayerColor(currentlySelectedPlayerColor);
        playerColorIcon.sprite = GlobalConsts.GetPlayerIconSpriteFromPlayerColor(currentlySelectedPlayerColor);
        playerColorCrestIcon.sprite = GlobalConsts.GetCrestIconSptiteFromPlayerColor(currentlySelectedPlayerColor);
    }
    #endregion
}
