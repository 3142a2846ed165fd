using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Login window. On enable it goes straight to the target window if already connected. Otherwise it
/// tries autologin, and focuses the username field only when no autologin could be started.
/// </summary>
public class MultiplayerLoginWindow : MultiplayerWindowTemplate {

    [SerializeField]
    protected QuanovoInputField usernameInput;
    [SerializeField]
    protected QuanovoInputField passwordInput;
    [SerializeField]
    private Button resetPasswordButton;
    [SerializeField]
    private Button signUpButton;
    [SerializeField]
    private Button facebookLoginButton;
    [SerializeField]
    private Toggle autologinToggle;
    [SerializeField]
    private Toggle informMeAboutNewsToggle;

    [SerializeField]
    private MainMenuWindowTemplate passwordResetWindow;
    [SerializeField]
    private MainMenuWindowTemplate signUpWindow;
    [SerializeField]
    private MainMenuWindowTemplate savedGamesWindow;

    ///<summary>Używana tylko w funkcji OnUserLoginOperationResultRecived</summary>
    private bool autologinProceed;
    
    private bool logingViaFacebook;

    public MainMenuWindowTemplate TargetWindowAfterLogin {
        get; set;
    }

    protected void Awake() {
        base.Awake();
        // Enter is left to the field submit handlers below: Enter in the username field moves to
        // the password field, and Enter in the password field logs in.
        confirmationByEnterOn = false;
        usernameInput.OnInputFieldSubmit += OnUsernameSubmited;
        passwordInput.OnInputFieldSubmit += OnPasswordSubmited;
        if(resetPasswordButton != null) {
            resetPasswordButton.onClick.AddListener(() => { OnResetPasswordClicked(); });
        }
        if(signUpButton != null) {
            signUpButton.onClick.AddListener(() => { OnSignUpClicked(); });
        }
        if(facebookLoginButton != null) {
            facebookLoginButton.onClick.AddListener(() => { OnLoginViaFacebookClicked(); });
            // The Facebook button is hidden when the feature is unavailable.
            facebookLoginButton.gameObject.SetActive(FacebookHelper.FacebookHelperInstance.IsFacebookFeatureAvailable);
        }
    }

    protected void Start() {
        base.Start();
    }

    protected void OnEnable() {
        base.OnEnable();
        // Subscribed before any login is started below, so the result handler is already in place
        // once a session begins.
        MultiplayerHelper.Instance.OnUserLoginOperationResultRecived += OnUserLoginOperationResultRecived;
        if(MultiplayerHelper.Instance.IsConnected) {
            switchToTargetWindow();
        } else {
            if(!autoLogin()) {
                autofocusOnUsernameInput();
            }
        }
        updateToggles();
    }

    protected void autofocusOnUsernameInput() {
        StartCoroutine(autofocusOnInputField(usernameInput));
    }

    #region Events subscriptions
    ///<summary>Event handler submita w polu "Username".</summary>
    protected virtual void OnUsernameSubmited(QuanovoInputField sender) {
        if(!string.IsNullOrEmpty(sender.text)) {
            passwordInput.Select();
        }
    }

    ///<summary>Event handler submita w polu "Password".</summary>
    protected virtual void OnPasswordSubmited(QuanovoInputField sender) {
        if(!string.IsNullOrEmpty(sender.text)) {
            OnLoginClicked();
        }
    }
    ///<summary>Wywoływana przez przycisk "Log in via Facebook"</summary>
    protected virtual void OnLoginViaFacebookClicked() {
        saveTogglesSettings();
        // Marks this as a manual login, so on success the credentials and the news preference are
        // saved.
        autologinProceed = false;
        beginLoginViaFacebookProcess();
    }

    ///<summary>Wywoływana przez przyciski na tym oknie (prócz "Facebook"), a także z ConfirmButton poprzez OnConfirmButtonClicked (która jest z
    ///kolei wywoływalna poprzez escape, left etc.)</summary>
    protected void OnLoginClicked() {
        saveTogglesSettings();
        autologinProceed = false;
        beginLoginProcess(usernameInput.text, passwordInput.text);
    }

    protected override void OnConfirmButtonClicked() {
        base.OnConfirmButtonClicked();
        OnLoginClicked();
    }

    ///<summary>Wywoływana przez przycisk "Sign up"</summary>
    public void OnSignUpClicked() {
        switchToWindow(signUpWindow);
    }

    ///<summary>Event handler, model 1.0 eventu</summary>
    protected void OnUserLoginOperationResultRecived(object sender, bool success, string errorMessage) {
        CloseLoadingPopUpWindow();
        if(success) {
            Debug.Log("UI recived: Login succes.");
            GlobalPrefs.SetUserAsLogedAtLeastOnce();
            //Jeżeli zalogowanie nie nastąpiło z autoLogin(), a zatem nowa, właściwa ręczna próba logowania się (user kliknął w "Log in" itd.)
            if(!autologinProceed) {
                saveAutoLoginData();
                MultiplayerHelper.Instance.SetInformAboutNewsForLocalUserOnServer(GlobalPrefs.InformAboutNews);
            }
            switchToTargetWindow();
        } else {
            ShowOperationFailedPopUpWithServerErrorMessage(errorMessage);
        }
    }


    protected void OnResetPasswordClicked() {
        switchToWindow(passwordResetWindow);
    }
    #endregion

    protected void updateToggles() {
        if(autologinToggle != null) {
            autologinToggle.isOn = GlobalPrefs.AutoLogin;
        }
        if(informMeAboutNewsToggle != null) {
            informMeAboutNewsToggle.isOn = GlobalPrefs.InformAboutNews;
        }
    }

    protected void saveTogglesSettings() {
        if(autologinToggle != null) {
            GlobalPrefs.AutoLogin = autologinToggle.isOn;
        }
        if(informMeAboutNewsToggle != null) {
            GlobalPrefs.InformAboutNews = informMeAboutNewsToggle.isOn;
        }
    }

    ///<summary>Ta metoda wykonuje całą robotę.</summary>
    protected void switchToTargetWindow() {
        //Użytkownik może chcieć coś zrobić po zalogowaniu się, np. wejśc w "Load Game", ale takie okno będzie
        //zdefiniowane tylko jednorazowo, dlatego cały czas zmieniają się jego poprzednie okna i tu
        //też należy sprawdzić czy nie nastąpiła zmiana, stąd zmienna targetWindowAfterLogin
        MainMenuWindowTemplate targetWindow = TargetWindowAfterLogin;
        // With no target window set, the saved games window is used. The target is cleared so the
        // next login falls back to that default unless someone sets a target again.
        if(object.ReferenceEquals(TargetWindowAfterLogin, null)) {
            targetWindow = savedGamesWindow;
        }
        TargetWindowAfterLogin = null;
        switchToWindow(targetWindow);
        //Jest to dość dygresyjne ale istotne, jeżeli np. userowi zostałą wyświetlona lista zapisanych gier i kliknął w "New game", a po
        //drodze musiał się zalogować, to ustawiając poniższą instrukcję wiadomo będzie że powrócić miał do listy zapisanych party, nie zaś
        //do wyceny party.
        targetWindow.SetPreviousWindow(previousWindow);
    }

    #region Autologin
    private void saveAutoLoginData() {
        // Turning autologin off clears the stored username and password, so autoLogin later falls
        // back to session renewal.
        GlobalPrefs.AutoLogin = autologinToggle.isOn;
        // Records which path logged in, so autoLogin picks the same one next time.
        GlobalPrefs.FacebookLogin = logingViaFacebook;

        if(autologinToggle.isOn) {
            GlobalPrefs.UsernameForAutologin = usernameInput.text;
            GlobalPrefs.PasswordForAutologin = passwordInput.text;
        } else {
            GlobalPrefs.UsernameForAutologin = string.Empty;
            GlobalPrefs.PasswordForAutologin = string.Empty;
        }
    }

    ///<summary>Metoda zwraca true, gdy udało się rozpocząć logowanie automatyczne, false gdy nie zostały przechowane dane
    ///w pliku GlobalPrefs i nie udało się odnowić sesji. Metoda rozpoczyna jedynie process logowania i dalej wszystko dzieje się jakby logowania ręcznie.</summary>
    private bool autoLogin() {
        string username = GlobalPrefs.UsernameForAutologin;
        string password = GlobalPrefs.PasswordForAutologin;
        bool logViaFacebook = GlobalPrefs.FacebookLogin;
        bool opperationStartedSucces = GlobalPrefs.AutoLogin;
        //Próba ręczna
        if(opperationStartedSucces) {
            if(logViaFacebook) {
                autologinProceed = true;
                opperationStartedSucces = beginLoginViaFacebookProcess();
            } else {
                // Both the username and the password must be non-empty, or this path is skipped.
                opperationStartedSucces = !string.IsNullOrEmpty(username) && !string.IsNullOrEmpty(password);
                if(opperationStartedSucces) {
                    autologinProceed = true;
                    beginLoginProcess(username, password);
                }
            }
        }
        //Próba za pomocą tokena
        if(!opperationStartedSucces) {
            opperationStartedSucces = SessionManager.Instance.RenewSession(false);
            if(opperationStartedSucces) {
                autologinProceed = true;
                // Always passes true here, so the loading popup is shown.
                ShowLoadingOrInternetConnectionProblemPopUp(autologinProceed);
            }
        }
        return opperationStartedSucces;
    }
    #endregion

    private void beginLoginProcess(string username, string password) {
        bool startedWithSucces = SessionManager.Instance.StartSession(username, password, false);
        // The flag is cleared whether or not the session started, so a later success counts as a
        // password login.
        logingViaFacebook = false;
        ShowLoadingOrInternetConnectionProblemPopUp(startedWithSucces);
    }

    protected bool beginLoginViaFacebookProcess() {
        bool startedWithSucces = SessionManager.Instance.StartSession(null, null, true);
        // On failure, logingViaFacebook keeps its previous value and an error popup is shown
        // instead of the loading popup.
        if(startedWithSucces) {
            logingViaFacebook = true;
            ShowLoadingPopUpWindow();
        } else {
            string errorMessage = Localization.Get("CouldNotConnectToFacebookKey") + " " + Localization.Get("CouldNotConnectPart2Key");
            PopUpWindowWithMessage.Instance.Show(errorMessage, OperationFailedTitle, null);
        }
        return startedWithSucces;
    }

    protected void OnDisable() {
        base.OnDisable();
        if(MultiplayerHelper.IsMultiplayerHelperInstanceActive) {
            MultiplayerHelper.Instance.OnUserLoginOperationResultRecived -= OnUserLoginOperationResultRecived;
        }
    }
}
