/*
 * Builds the online-play windows of the main menu and the push notification object. BuildLogin and
 * BuildNewRoom both start from MainMenuScene.Window, so each window is full-screen, hidden and has
 * a back button. Each also builds the windows it leads to as siblings on the same parent and links
 * them by field name. The caller supplies the saved games window for the log-in window, and
 * BuildServices runs separately from the windows.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    /// <summary>The multiplayer windows of the main menu (log-in, new room) and the push notifications object.</summary>
    public static class MultiplayerWindows
    {
        /// <summary>The log-in window (with its sign-up and password reset windows); savedGamesWindow is where it goes after log-in by default.</summary>
        public static MultiplayerLoginWindow BuildLogin(GameObject parent, MainMenuWindowTemplate savedGamesWindow)
        {
            // Its sign-up and password reset windows are built further down on the same parent and
            // start hidden like this one.
            MultiplayerLoginWindow login = MainMenuScene.Window<MultiplayerLoginWindow>(parent, "Multiplayer Login Window", "Online game");
            GameObject go = login.gameObject;
            QuanovoInputField username = Ui.Input<QuanovoInputField>(go, "Username Input", "User name", 400f, 50f, 0f, 160f);
            QuanovoInputField password = Ui.Input<QuanovoInputField>(go, "Password Input", "Password", 400f, 50f, 0f, 90f);
            username.navigation = new Navigation { selectOnDown = password, selectOnRight = password };
            Ui.Set(login, "usernameInput", username);
            Ui.Set(login, "passwordInput", password);
            // The log-in controls stack downward in steps of 70: the inputs at 160 and 90, log-in
            // at 20, the external log-in at -50, the toggles at -120, and the reset and sign-up
            // buttons at -190.
            Ui.Set(login, "confirmButton", Ui.Button(go, "Login Button", "Log in", 200f, 50f, 0f, 20f));
            Ui.Set(login, "facebookLoginButton", Ui.Button(go, "Facebook Button", "Log in with Facebook", 300f, 50f, 0f, -50f));
            Ui.Set(login, "autologinToggle", Ui.Toggle(go, "Auto Login Toggle", "Log in automatically", false, 300f, 40f, -170f, -120f));
            Ui.Set(login, "informMeAboutNewsToggle", Ui.Toggle(go, "News Toggle", "Inform me about news", false, 300f, 40f, 170f, -120f));
            Ui.Set(login, "resetPasswordButton", Ui.Button(go, "Reset Password Button", "Forgot password?", 250f, 50f, -170f, -190f));
            Ui.Set(login, "signUpButton", Ui.Button(go, "Sign Up Button", "Sign up", 250f, 50f, 170f, -190f));
            Ui.Set(login, "passwordResetWindow", MainMenuScene.Window<MainMenuWindowTemplate>(parent, "Password Reset Window", "Reset password"));
            Ui.Set(login, "signUpWindow", MainMenuScene.Window<MainMenuWindowTemplate>(parent, "Sign Up Window", "Sign up"));
            Ui.Set(login, "savedGamesWindow", savedGamesWindow);
            return login;
        }

        /// <summary>The new room settings window (with its room window).</summary>
        public static MultiplayerNewRoomSettingsWindow BuildNewRoom(GameObject parent)
        {
            // A null title makes Window skip its title text. The label created below at the same
            // place, (0, 320) and 600 by 60, takes its place.
            MultiplayerNewRoomSettingsWindow window = MainMenuScene.Window<MultiplayerNewRoomSettingsWindow>(parent, "Multiplayer New Room Window", null);
            GameObject go = window.gameObject;
            Ui.Set(window, "roomWindow", MainMenuScene.Window<MainMenuWindowTemplate>(parent, "Multiplayer Room Window", "Room"));
            Ui.Set(window, "windowTitleLabel", Ui.Text(go, "Title", string.Empty, 600f, 60f, 0f, 320f));
            Ui.Set(window, "mapIcon", Ui.Image(go, "Map Icon", 300f, 200f, -350f, 130f));
            string[] rules = { "goodTokensIcon", "Good Tokens Icon", "threeGamesSetIcon", "Three Games Set Icon", "mountainsIcon", "Mountains Icon" };
            // Each entry pairs a field name with an object name. With i at 0, 2 and 4 the icons
            // land at x -450, -350 and -250, and each sprite name is the object name in lower case
            // with underscores, e.g. "Good Tokens Icon" gives good_tokens_icon.
            for (int i = 0; i < rules.Length; i += 2)
            {
                Ui.Set(window, rules[i], Ui.Image(go, rules[i + 1], 60f, 60f, -450f + i * 50f, -10f, rules[i + 1].ToLowerInvariant().Replace(' ', '_')));
            }
            Ui.Set(window, "roomNameInput", Ui.Input<QuanovoInputField>(go, "Room Name Input", "Room name", 400f, 50f, 200f, 180f));
            Ui.Set(window, "passwordToggle", Ui.Toggle(go, "Password Toggle", "Password", false, 200f, 40f, 100f, 110f));
            Ui.Set(window, "passwordInput", Ui.Input<QuanovoInputField>(go, "Password Input", "Password", 400f, 50f, 200f, 50f));
            // The lock icon sits at the right end of the password row: it spans 420 to 460, beside
            // the field spanning 0 to 400.
            Ui.Set(window, "passwordProtectionActivatedIcon", Ui.Image(go, "Password Protection Icon", 40f, 40f, 440f, 50f, "ic_lock"));
            Ui.Set(window, "timeLimitForMoveDropdown", Ui.Dropdown(go, "Time Limit Dropdown", 400f, 50f, 200f, -20f));
            Ui.Set(window, "playerNameLabel", Ui.Text(go, "Player Name", string.Empty, 300f, 50f, 250f, -100f));
            // The colour button's own Image becomes the colour background, and a 60x60 icon sits
            // inside the 80x80 button.
            Button color = Ui.Button(go, "Player Color Button", null, 80f, 80f, 50f, -100f);
            Ui.Set(window, "choosePlayerColorButton", color);
            Ui.Set(window, "playerColorIconBackground", color.GetComponent<Image>());
            Ui.Set(window, "playerColorIcon", Ui.Image(color.gameObject, "Player Icon", 60f, 60f));
            Ui.Set(window, "playerColorCrestIcon", Ui.Image(go, "Player Crest", 60f, 60f, -50f, -100f));
            Ui.Set(window, "confirmButton", Ui.Button(go, "Create Button", "Create", 200f, 50f, 0f, -250f));
            return window;
        }

        /// <summary>The scene's service objects (push notifications).</summary>
        public static void BuildServices()
        {
            new GameObject("PlayFab Push Notifications").AddComponent<PlayFabPushNotifications>();
        }
    }
}
