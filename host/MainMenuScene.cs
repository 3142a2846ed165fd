/*
 * Builds the main menu scene in code: the camera with the navigator, the event system, the
 * purchase and news objects, and a canvas holding the background and every menu window. Each
 * window comes from Window<T>, which makes a full-screen node with the component, an optional
 * title and a back button. It hides every window except the one built without a back button. The
 * windows are then cross-linked through Ui.Set: the main menu's buttons and target windows, the
 * maps window's picker and settings, and the navigator's windows and chat panel. Pop-ups get a
 * canvas of their own, and tooltips are built last.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Host
{
    /// <summary>The MainMenu scene.</summary>
    public static class MainMenuScene
    {
        public static void Build()
        {
            var camera = new GameObject("Main Camera", typeof(Camera));
            camera.tag = "MainCamera";
            MainMenuNavigator navigator = camera.AddComponent<MainMenuNavigator>();
            new GameObject("EventSystem", typeof(EventSystem));
            new GameObject("Purchaser", typeof(Purchaser));
            WordPressNewsChecker newsChecker = new GameObject("News Checker").AddComponent<WordPressNewsChecker>();

            GameObject canvas = Ui.Canvas("Canvas");
            canvas.AddComponent<MainCanvasManager>();
            // The background's starting size comes from the screen at build time, and
            // ScaleToFillParentCanvas is attached to it as well.
            Ui.Image(canvas, "Background", Screen.width, Screen.height, 0f, 0f, "main_menu_background").gameObject.AddComponent<ScaleToFillParentCanvas>();

            // Passing false for withBack gives the main menu no back button and makes it the only
            // window built visible.
            MainMenu mainMenu = Window<MainMenu>(canvas, "Main Menu", "Territory", false);
            MapsWindow maps = Window<MapsWindow>(canvas, "Maps Window", "Choose map");
            MainMenuWindowTemplate players = Window<MainMenuWindowTemplate>(canvas, "Players Window", "Players");
            MainMenuWindowTemplate help = Window<MainMenuWindowTemplate>(canvas, "Help Window", "Help");
            ScrollRect helpScroll = Scroll(help.gameObject, 400f);
            // The help content is 400 high, the same as its view, and ScrollClampedWhenFit is
            // added to that scroll.
            helpScroll.gameObject.AddComponent<ScrollClampedWhenFit>();
            helpScroll.content.gameObject.AddComponent<LayoutElement>();
            Ui.Text(helpScroll.content.gameObject, "Text", Localization.Get("HelpContentTitle_1") + "\n" + Localization.Get("HelpContentTitle_2"), 1000f, 400f);
            MainMenuWindowTemplate achievements = Window<MainMenuWindowTemplate>(canvas, "Achievements Window", "Achievements");
            MainMenuWindowTemplate credits = Window<MainMenuWindowTemplate>(canvas, "Credits Window", "Credits");
            ScrollRect creditsScroll = Scroll(credits.gameObject, 1500f);
            // The credits content is 1500 high against a 400 view, which leaves 1100 to scroll
            // through, and an auto-scroll with speed 0.05 is attached.
            creditsScroll.gameObject.AddComponent<ScrollRectAutoScroll>().scrollSpeed = 0.05f;
            Ui.Text(creditsScroll.content.gameObject, "Text", "Territory\nGame design, art and programming: Quanovo", 1000f, 1500f);
            MainMenuWindowTemplate settings = Window<MainMenuWindowTemplate>(canvas, "Settings Window", "Settings");
            MainMenuWindowTemplate rooms = Window<MainMenuWindowTemplate>(canvas, "Multiplayer Rooms Window", "Your games");
            MultiplayerLoginWindow login = MultiplayerWindows.BuildLogin(canvas, rooms);
            MultiplayerNewRoomSettingsWindow newRoom = MultiplayerWindows.BuildNewRoom(canvas);

            GameObject menu = mainMenu.gameObject;
            // The array holds pairs of button label and field prefix. Because the loop steps by 2,
            // the array must keep an even length; each field name is the prefix plus "Button",
            // e.g. continueGameButton.
            string[] buttons = { "Continue", "continueGame", "New Game", "newGame", "Online Game", "onlineGame", "Help", "help", "Achievements", "achievements", "Credits", "credits", "Exit", "exit" };
            for (int i = 0; i < buttons.Length; i += 2)
            {
                // y = 180 - i * 32.5, with i stepping by 2, stacks the seven buttons 65 apart:
                // 180, 115, 50, -15, -80, -145 and -210.
                Ui.Set(mainMenu, buttons[i + 1] + "Button", Ui.Button(menu, buttons[i] + " Button", buttons[i], 300f, 50f, 0f, 180f - i * 32.5f));
            }
            Ui.Set(mainMenu, "newsGameButton", Ui.Button(menu, "News Button", "News", 160f, 50f, 540f, -310f));
            CanvasGroup badge = Ui.Image(menu, "News Badge", 40f, 40f, 610f, -285f, "news_badge").gameObject.AddComponent<CanvasGroup>();
            Ui.Set(mainMenu, "newsBagdeCanvasGroup", badge);
            Ui.Set(mainMenu, "newsBadgeLabel", Ui.Text(badge.gameObject, "Count", "0", 40f, 40f));
            Ui.Set(mainMenu, "wordPressNewsChecker", newsChecker);
            Ui.Set(mainMenu, "newGameWindow", maps);
            Ui.Set(mainMenu, "helpWindow", help);
            Ui.Set(mainMenu, "achievementsWindow", achievements);
            Ui.Set(mainMenu, "creditsWindow", credits);
            Ui.Set(mainMenu, "multiplayerSavedRoomsWindow", rooms);
            Ui.Set(mainMenu, "multiplayerLoginWindow", login);

            GameObject mapsList = Ui.Node(maps.gameObject, "Maps List", Screen.width, 400f);
            Ui.Set(maps, "mapsPicker", mapsList.AddComponent<HorizontalPicker>());
            Ui.Set(maps, "mapsListContainerTransform", mapsList.transform);
            Ui.Set(maps, "mapListElementPrefab", Driver.Prefab(MenuPrefabs.MapListElementPath));
            Ui.Set(maps, "gameSettingsPanel", SettingsPanel(maps.gameObject));
            Ui.Set(maps, "confirmButton", Ui.Button(maps.gameObject, "Confirm Button", "Choose map", 200f, 50f, 0f, -315f));
            Ui.Set(maps, "restoreInAppsButton", Ui.Button(maps.gameObject, "Restore Purchases Button", "Restore purchases", 200f, 50f, 360f, 320f));
            Ui.Set(maps, "playersWindow", players);
            Ui.Set(maps, "multiplayerNewRoomSettings", newRoom);
            // The main menu and the maps window each get a settings button at (540, 320),
            // mirroring the back button's (-540, 320). Both are given the same settings window.
            foreach (MainMenuWindowTemplate window in new MainMenuWindowTemplate[] { mainMenu, maps })
            {
                Ui.Set(window, "settingsButton", Ui.Button(window.gameObject, "Settings Button", "Settings", 160f, 50f, 540f, 320f));
                Ui.Set(window, "settingsWindow", settings);
            }

            Ui.Set(navigator, "mainMenu", mainMenu);
            Ui.Set(navigator, "settingsWindow", settings);
            Ui.Set(navigator, "helpWindow", help);
            Ui.Set(navigator, "multiplayerRoomsWindow", rooms);
            Ui.Set(navigator, "chatPanel", ChatPanelBuilder.Build(canvas));
            // Pop-ups are built on a separate canvas of their own instead of the menu canvas.
            PopUps.Build(Ui.Canvas("PopUps Canvas", 10));
            MultiplayerWindows.BuildServices();
            Tooltips.Build(canvas);
        }

        // A full-screen window (its CanvasGroup comes with it) with a title (none: the window sets it) and a Back button;
        // only the main menu, without one, starts shown.
        internal static T Window<T>(GameObject canvas, string name, string title, bool withBack = true) where T : MainMenuWindowTemplate
        {
            GameObject go = Ui.Node(canvas, name, Screen.width, Screen.height);
            T window = go.AddComponent<T>();
            if (title != null)
            {
                Ui.Text(go, "Title", title, 600f, 60f, 0f, 320f);
            }
            if (withBack)
            {
                Ui.Set(window, "backButton", Ui.Button(go, "Back Button", "Back", 160f, 50f, -540f, 320f));
            }
            // The alpha and the active flag both follow withBack. A window with a back button
            // starts at alpha 0 and inactive; the one without starts at alpha 1 and active.
            go.GetComponent<CanvasGroup>().alpha = withBack ? 0f : 1f;
            go.SetActive(!withBack);
            return window;
        }

        // A vertical scroll view 1000x400 with its content of the height given.
        private static ScrollRect Scroll(GameObject window, float contentHeight)
        {
            GameObject view = Ui.Node(window, "Scroll View", 1000f, 400f, 0f, -20f);
            ScrollRect scroll = view.AddComponent<ScrollRect>();
            // Scrolling is vertical only, and the content's height against the view's 400 decides
            // how far it can move.
            scroll.horizontal = false;
            scroll.content = (RectTransform)Ui.Node(view, "Content", 1000f, contentHeight).transform;
            return scroll;
        }

        // The rules toggles, the mountains expansion's locked until bought.
        private static GameSettingsPanel SettingsPanel(GameObject maps)
        {
            GameObject go = Ui.Node(maps, "Game Settings Panel", 1100f, 80f, 0f, -235f);
            GameSettingsPanel panel = go.AddComponent<GameSettingsPanel>();
            // All three rule toggles start off.
            Ui.Set(panel, "goodTokensToggle", Ui.Toggle(go, "Good Tokens Toggle", "Good tokens", false, 300f, 40f, -380f, 15f));
            Ui.Set(panel, "threeGamesSetToggle", Ui.Toggle(go, "Three Games Set Toggle", "Set of three games", false, 300f, 40f, 0f, 15f));
            Ui.Set(panel, "mountainsExpansionToggle", Ui.Toggle(go, "Mountains Expansion Toggle", "Mountains expansion", false, 300f, 40f, 380f, 15f));
            // The 40-wide lock button at x 510 covers the right end of the mountains toggle, which
            // spans 230 to 530. The buy button sits below that toggle at y -25.
            Ui.Set(panel, "mountainsExpansionLockButton", Ui.Button(go, "Mountains Lock Button", null, 40f, 40f, 510f, 15f));
            Ui.Set(panel, "buyMountainsExpansionButton", Ui.Button(go, "Buy Mountains Button", "Buy", 160f, 40f, 380f, -25f));
            return panel;
        }
    }
}
