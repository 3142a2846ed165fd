/*
 * Builds the GamePlay scene's results panel, tutorial message window and achievements object in
 * code. Serialized fields are wired by name through Ui.Set, and button handlers are added as
 * persistent listeners. Register gives Driver factories for the two result-row prefabs under the
 * paths that BuildEndGamePanel later reads through Driver.Prefab. Build makes the tutorial view
 * before handing it to the new TutorialController.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    /// <summary>The results panel, the tutorial and the achievements of the GamePlay scene.</summary>
    public static class GameResultsBuilder
    {
        /// <summary>
        /// Shared keys: Register stores the row factories under these paths, and BuildEndGamePanel
        /// fetches them back.
        /// </summary>
        private const string GameRowPath = "GUI/Player Game Result Row";
        private const string SetRowPath = "GUI/Player Set Result Row";

        public static void Register()
        {
            // Each factory builds a fresh row with its own PlayerResultDataView subtype.
            Driver.RegisterPrefab(GameRowPath, () => Row<PlayerGameResultDataView>("Player Game Result"));
            Driver.RegisterPrefab(SetRowPath, () => Row<PlayerSetResultDataView>("Player Set Result"));
        }

        public static void Build(GameObject canvas, GameObject sceneRoot)
        {
            BuildEndGamePanel(canvas);
            TutorialMessageView messageView = BuildTutorialMessageView(canvas);
            // Ui.Set throws ArgumentException if TutorialController and its bases lack a field of
            // this name.
            Ui.Set(Child(sceneRoot, "Tutorial Controller").AddComponent<TutorialController>(), "tutorialMessageView", messageView);
            Child(sceneRoot, "Achievements Manager").AddComponent<AchievementsManager>();
        }

        private static void BuildEndGamePanel(GameObject canvas)
        {
            GameObject go = Ui.Fill(canvas, "End Game Panel");
            // This one CanvasGroup is assigned to both popUpCanvasGroup and
            // endGamePanelCanvasGroup below.
            CanvasGroup group = go.AddComponent<CanvasGroup>();
            EndGamePanel panel = go.AddComponent<EndGamePanel>();
            // The name "Background" is looked up again when the click detector is attached, and
            // the screen size is read at build time.
            Ui.Image(go, "Background", Screen.width, Screen.height, 0f, 0f, "shade");
            GameObject window = Ui.Image(go, "Window", 1000f, 680f, 0f, 0f, "window").gameObject;
            GameObject title = Ui.Text(window, "Title", "Results", 600f, 50f, 0f, 300f).gameObject;
            GameObject tabs = Ui.Node(window, "Tabs", 800f, 50f, 0f, 300f);
            tabs.AddComponent<LayoutElement>();
            tabs.AddComponent<HorizontalLayoutGroup>().spacing = 8f;
            var tabButtons = new List<Button>();
            foreach (string label in new[] { "Game 1", "Game 2", "Game 3", "Set" })
            {
                Button tab = Ui.Button(tabs, label + " Tab", label, 194f, 50f);
                // The index is read before Add, so the tabs pass 0, 1, 2 and 3 for Game 1, Game 2,
                // Game 3 and Set.
                Ui.OnClick(tab, panel.OnTabClicked, tabButtons.Count);
                tabButtons.Add(tab);
            }
            GameObject header = Ui.Node(window, "Header", 900f, 40f, 0f, 245f);
            string[] columns = { "Place", "Player", "VPs", "Money", "Troops", "Regions" };
            for (int i = 0; i < columns.Length; i++)
            {
                // The x positions are -375, -225, -75, 75, 225 and 375; 140-pixel cells leave
                // 10-pixel gaps. Row uses the same formula, so the header lines up with the row
                // cells.
                Ui.Text(header, columns[i], columns[i], 140f, 40f, -375f + 150f * i);
            }
            GameObject results = Ui.Node(window, "Results", 900f, 400f, 0f, 20f);
            GameObject noResult = Ui.Text(window, "No Result Yet", "No result yet", 600f, 50f, 0f, 20f).gameObject;
            Button nextGame = Ui.Button(window, "Next Game Button", "Next game", 220f, 60f, 345f, -295f);
            Button startAgain = Ui.Button(window, "Start Again Button", "Start again", 220f, 60f, 115f, -295f);
            Ui.OnClick(nextGame, panel.OnNextGameButtonClicked);
            Ui.OnClick(startAgain, panel.OnStartAgainButtonClicked);
            Ui.OnClick(Ui.Button(window, "Show Map Button", "Show map", 220f, 60f, -115f, -295f), panel.OnShowMapButtonClicked);
            Ui.OnClick(Ui.Button(window, "Menu Button", "Menu", 220f, 60f, -345f, -295f), panel.OnBackToMenuButtonClicked);
            Ui.Set(panel, "popUpCanvasGroup", group);
            // Attaches UIOnClickEventDetector to the node found by the "Background" name given
            // above.
            Ui.Set(panel, "backgroundClickDetector", go.transform.Find("Background").gameObject.AddComponent<UIOnClickEventDetector>());
            Ui.Set(panel, "endGamePanelCanvasGroup", group);
            Ui.Set(panel, "TabsContainer", tabs.GetComponent<LayoutElement>());
            Ui.Set(panel, "WindowTitleObject", title);
            Ui.Set(panel, "NoResultYetObject", noResult);
            // The panel receives this list object itself, ordered as the tab indices.
            Ui.Set(panel, "tabsButtons", tabButtons);
            // The panel gets the VerticalLayoutGroup, not the node, to hold the result rows.
            Ui.Set(panel, "PlayersResultsContainer", results.AddComponent<VerticalLayoutGroup>());
            Ui.Set(panel, "nextGameButton", nextGame);
            Ui.Set(panel, "startAgainButton", startAgain);
            // Driver.Prefab reads what Register stored under the same path.
            Ui.Set(panel, "PlayerGameResultDataViewPrefab", Driver.Prefab(GameRowPath));
            Ui.Set(panel, "PlayerSetResultDataViewPrefab", Driver.Prefab(SetRowPath));
        }

        // A player's row: place, name, VPs, money, troops, regions; the tie markers and the tie-break highlights.
        private static GameObject Row<T>(string name) where T : PlayerResultDataView
        {
            // A null parent makes the row a root object, used as the prefab template.
            GameObject row = Ui.Node(null, name, 900f, 60f);
            T view = row.AddComponent<T>();
            var labels = new List<Text>();
            for (int i = 0; i < 6; i++)
            {
                // The labels are indexed 0 to 5 in the order Place, Name, VPs, Money, Troops,
                // Regions.
                labels.Add(Ui.Text(row, new[] { "Place", "Name", "VPs", "Money", "Troops", "Regions" }[i], "", 140f, 40f, -375f + 150f * i));
            }
            var draws = new List<GameObject>();
            foreach (string marker in new[] { "Draw", "Money Draw", "Troops Draw" })
            {
                // draws.Count is read before Add, which places the markers at x -440, -415 and
                // -390, above the row centre at y 20.
                draws.Add(Ui.Image(row, marker, 20f, 20f, -440f + 25f * draws.Count, 20f, "ic_draw").gameObject);
            }
            var highlights = new List<GameObject>();
            for (int i = 0; i < 3; i++)
            {
                // The highlights sit behind labels 3 to 5 (Money, Troops, Regions), at their x of
                // 75, 225 and 375. They are 4 pixels taller and named, for example, "Money
                // Highlight".
                highlights.Add(Ui.Image(row, labels[3 + i].name + " Highlight", 140f, 44f, 75f + 150f * i, 0f, "highlight").gameObject);
            }
            Ui.Set(view, "labels", labels);
            Ui.Set(view, "drawObjects", draws);
            Ui.Set(view, "highlightObjects", highlights);
            return row;
        }

        private static TutorialMessageView BuildTutorialMessageView(GameObject canvas)
        {
            GameObject go = Ui.Image(canvas, "Tutorial Message", 900f, 640f, 0f, 0f, "window").gameObject;
            TutorialMessageView view = go.AddComponent<TutorialMessageView>();
            var icons = new List<Image>();
            var texts = new List<Text>();
            for (int i = 0; i < 4; i++)
            {
                // The paragraphs step down by 110 pixels: y 170, 60, -50, -160, shifted 50 pixels
                // right to make room for the icon.
                Text text = Ui.Text(go, "Paragraph " + i, "", 760f, 100f, 50f, 170f - 110f * i);
                // At x -440 from the paragraph centre, the icon lies left of the text's edge at
                // -380.
                icons.Add(Ui.Image(text.gameObject, "Icon", 60f, 60f, -440f));
                texts.Add(text);
            }
            Ui.Set(view, "titleLabel", Ui.Text(go, "Title", "", 700f, 50f, 0f, 270f));
            Ui.Set(view, "paragraphLabels", texts);
            Ui.Set(view, "paragraphIcons", icons);
            // Clicking OK calls the view's Hide.
            Ui.OnClick(Ui.Button(go, "OK Button", "OK", 200f, 60f, 0f, -280f), view.Hide);
            // The window starts hidden; Build still returns the inactive view for the controller.
            go.SetActive(false);
            return view;
        }

        /// <summary>
        /// Makes a plain Transform object, not a RectTransform; passing false keeps its local
        /// position relative to the parent.
        /// </summary>
        private static GameObject Child(GameObject parent, string name)
        {
            var go = new GameObject(name);
            go.transform.SetParent(parent.transform, false);
            return go;
        }
    }
}
