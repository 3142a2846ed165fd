/*
 * Builds the gameplay scene in code: a camera carrying the scroll and gameplay controller
 * components, one canvas holding every HUD panel and window, and an event system. The chat,
 * results and tooltips then go onto the same canvas. Each Build* method creates its panel's nodes,
 * adds the panel component, hands it its parts through Ui.Set and wires buttons to the panel's own
 * methods with Ui.OnClick. The helpers share the layout rules: Pinned hangs a panel from a
 * zero-size anchor, Window makes a dimmed full-screen overlay and ActionView clones the action
 * prefab. In UI, later siblings draw above earlier ones, so the windows built later cover the HUD
 * panels built first.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Host
{
    /// <summary>
    /// The GamePlay scene: the camera that scrolls the board, the HUD panels on the canvas, the event system, the chat,
    /// the results and the tooltips. The board itself is built when a game is set up.
    /// </summary>
    public static class GamePlayScene
    {
        public static void Build()
        {
            var cameraObject = new GameObject("Main Camera") { tag = "MainCamera" };
            // At z -10 the camera looks along +z toward z 0. Orthographic size 14 shows 28 world
            // units from the bottom of the view to the top.
            cameraObject.transform.position = new Vector3(0f, 0f, -10f);
            cameraObject.AddComponent<Camera>().orthographicSize = 14f;
            cameraObject.AddComponent<CameraScroll>();
            // The gameplay controller lives on the camera and is given the canvas manager created
            // just below.
            GameplayController controller = cameraObject.AddComponent<GameplayController>();

            GameObject canvas = Ui.Canvas("Canvas");
            Ui.Set(controller, "mainCanvasManager", canvas.AddComponent<MainCanvasManager>());
            BuildCurrentPlayerPanel(canvas);
            BuildExpectedActionsPanel(canvas);
            BuildSelectFirstPlayerPanel(canvas);
            BuildChooseActionsPanel(canvas);
            BuildChoosePlayerPanel(canvas);
            BuildConfirmPassPanel(canvas);
            BuildEndBidWindow(canvas);
            BuildGameplayMenu(canvas);
            new GameObject("EventSystem").AddComponent<EventSystem>();

            ChatPanelBuilder.Build(canvas);
            GameResultsBuilder.Build(canvas, new GameObject("Game"));
            Tooltips.Build(canvas);
        }

        private static object Edge(int edge)
        {
            // PinedEdge is a non-public enum nested in EdgePinedPanel, so the value is built by
            // reflection from its number. GetNestedType returns null if that name changes, and
            // Enum.ToObject then throws.
            return Enum.ToObject(typeof(EdgePinedPanel).GetNestedType("PinedEdge", System.Reflection.BindingFlags.NonPublic), edge);
        }

        // A panel hanging from a point of the screen's edge (an anchor), its pivot on that edge.
        private static GameObject Pinned(GameObject canvas, string name, float width, float height, float x, float y, Vector2 pivot)
        {
            // The outer node is the zero-size anchor at (x, y), and the panel under it is placed
            // by its pivot. For example, pivot (0, 0.5) at x -Screen.width/2 puts the panel's left
            // edge on the screen's left edge, centred vertically.
            GameObject go = Ui.Node(Ui.Node(canvas, name + " Anchor", 0f, 0f, x, y), name, width, height);
            ((RectTransform)go.transform).pivot = pivot;
            go.AddComponent<Image>();
            return go;
        }

        private static GameObject Window(GameObject canvas, string name, string title, bool active = true)
        {
            GameObject go = Ui.Fill(canvas, name);
            // Half-transparent black over the whole screen dims everything the window covers.
            go.AddComponent<Image>().color = new Color(0f, 0f, 0f, 0.5f);
            Ui.Text(go, "Title", title, 600f, 50f, 0f, 250f);
            // Only the Choose Actions and Confirm Pass windows pass false and start inactive; the
            // rest start active.
            go.SetActive(active);
            return go;
        }

        private static ActionView ActionView(GameObject parent, string name, float x, float y)
        {
            // Passing false to Instantiate keeps the prefab's local layout under the new parent
            // before the anchored position is set.
            GameObject go = UnityEngine.Object.Instantiate(Driver.Prefab(PiecePrefabs.ActionViewPath), parent.transform, false);
            go.name = name;
            ((RectTransform)go.transform).anchoredPosition = new Vector2(x, y);
            return go.GetComponent<ActionView>();
        }

        private static Image Glow(GameObject parent, string name, float y)
        {
            // Each glow is 220x44, slightly larger than the 200x40 label at the same x and y. It
            // is created before the label, so it draws behind it, and it starts disabled.
            Image glow = Ui.Image(parent, name, 220f, 44f, 130f, y, "red_glow");
            glow.enabled = false;
            return glow;
        }

        private static void BuildCurrentPlayerPanel(GameObject canvas)
        {
            GameObject go = Pinned(canvas, "Current Player Panel", 260f, 360f, -Screen.width / 2f, 0f, new Vector2(0f, 0.5f));
            CurrentPlayerPanel panel = go.AddComponent<CurrentPlayerPanel>();
            Ui.Set(panel, "pinedEdge", Edge(2));
            Button iconButton = Ui.Button(go, "Player Icon Button", null, 80f, 80f, 50f, 130f);
            Ui.Set(panel, "playerIconButton", iconButton);
            Ui.Set(panel, "playerIconImage", Ui.Image(iconButton.gameObject, "Player Icon", 80f, 80f));
            PlayerAvatar avatar = Ui.Node(go, "Player Avatar", 80f, 80f, 50f, 130f).AddComponent<PlayerAvatar>();
            Image avatarImage = Ui.Image(avatar.gameObject, "Avatar", 80f, 80f);
            avatarImage.raycastTarget = false; // shown over the icon button, it lets the button's clicks through
            Ui.Set(avatar, "avatarImage", avatarImage);
            Ui.Set(panel, "playerAvatar", avatar);
            Ui.Set(panel, "currentPlayerCrestIcon", Ui.Image(go, "Crest", 60f, 60f, 200f, 130f));
            Ui.Set(panel, "playerNameText", Ui.Text(go, "Player Name", string.Empty, 240f, 40f, 130f, 70f));
            Ui.Set(panel, "citiesRedGlowImage", Glow(go, "Cities Red Glow", 20f));
            Ui.Set(panel, "citiesNumberLabel", Ui.Text(go, "Cities", string.Empty, 200f, 40f, 130f, 20f));
            Ui.Set(panel, "troopsRedGlowImage", Glow(go, "Troops Red Glow", -30f));
            Ui.Set(panel, "troopsNumberLabel", Ui.Text(go, "Troops", string.Empty, 200f, 40f, 130f, -30f));
            Ui.Set(panel, "moneyRedGlowImage", Glow(go, "Money Red Glow", -80f));
            Ui.Set(panel, "moneyNumberLabel", Ui.Text(go, "Money", string.Empty, 200f, 40f, 130f, -80f));
            Ui.Set(panel, "goodsPanel", Ui.Node(go, "Goods Panel", 240f, 60f, 130f, -140f).AddComponent<GoodsPanel>());
        }

        private static void BuildExpectedActionsPanel(GameObject canvas)
        {
            Vector2 topRight = new Vector2(Screen.width / 2f, Screen.height / 2f);
            // Pivot (1, 1) at half the screen's width and height puts the panel's top-right corner
            // on the screen's top-right corner.
            GameObject go = Pinned(canvas, "Expected Actions Panel", 720f, 220f, topRight.x, topRight.y, Vector2.one);
            ExpectedActionsPanel panel = go.AddComponent<ExpectedActionsPanel>();
            Ui.Set(panel, "currentPlayerCrestIcon", Ui.Image(go, "Crest", 60f, 60f, -680f, -40f));
            Button settlers = Ui.Button(go, "Settlers Button", "Settlers", 110f, 40f, -650f, -100f);
            // The settlers and add-ship buttons are stored on the panel as well as wired to it;
            // the skip button is only wired.
            Ui.OnClick(settlers, panel.OnSettlersClicked);
            Ui.Set(panel, "addSettlersButton", settlers);
            Button addShip = Ui.Button(go, "Add Ship Button", "Add ship", 110f, 40f, -650f, -150f);
            Ui.OnClick(addShip, panel.OnAddShipClicked);
            Ui.Set(panel, "addShipButton", addShip);
            Ui.OnClick(Ui.Button(go, "Skip Button", "Skip", 110f, 40f, -650f, -200f), panel.OnSkipActionClicked);
            GameObject container = Ui.Node(go, "Actions", 0f, 0f, -70f, -110f);
            Ui.Set(panel, "expectedActionsContainer", container);
            // Two action views are made now, and the prefab is handed over as well, giving the
            // panel the template for any others.
            Ui.Set(panel, "actionViews", new List<ActionView> { ActionView(container, "Action 1", -120f, 0f), ActionView(container, "Action 2", 0f, 0f) });
            Ui.Set(panel, "expectedActionPrefab", Driver.Prefab(PiecePrefabs.ActionViewPath));

            // The extra cards sit at the top right corner; the panel moves left of them while they are shown.
            GameObject extra = Pinned(canvas, "Extra Cards", 280f, 220f, topRight.x, topRight.y, Vector2.one);
            Ui.Set(panel, "extraCardsContainerRectTransform", extra.transform);
            ExtraActionsSetView setView = extra.AddComponent<ExtraActionsSetView>();
            Ui.Set(setView, "actionsViews", new List<ActionView> { ActionView(extra, "Action 1", -210f, -110f), ActionView(extra, "Action 2", -80f, -110f) });
            Ui.Set(setView, "extraPaymentLabel", Ui.Text(extra, "Extra Payment", string.Empty, 260f, 30f, -140f, -205f));
            GameObject cost = Ui.Node(extra, "Cost Icon", 50f, 50f, -250f, -30f);
            CardCostIcon costIcon = cost.AddComponent<CardCostIcon>();
            Ui.Set(costIcon, "coinImage", Ui.Image(cost, "Coin", 50f, 50f, 0f, 0f, "coin"));
            Image redGlow = Ui.Image(cost, "Red Glow", 60f, 60f, 0f, 0f, "coin_red_glow");
            // The clear tint hides the coin's red glow until it is given a visible colour.
            redGlow.color = Color.clear;
            Ui.Set(costIcon, "redGlowImage", redGlow);
            Ui.Set(costIcon, "valueIcon", Ui.Image(cost, "Value", 30f, 30f));
            Ui.Set(setView, "costIcon", costIcon);
            // The extra cards start inactive, which leaves the actions panel alone at the corner.
            extra.SetActive(false);
        }

        private static void BuildSelectFirstPlayerPanel(GameObject canvas)
        {
            // The y value puts the bar's centre 40 above the bottom edge (half the screen height
            // below the centre), so its 60 height spans 10 to 70 above the bottom.
            GameObject go = Ui.Node(canvas, "Select First Player Panel", 700f, 60f, 0f, 40f - Screen.height / 2f);
            go.AddComponent<Image>();
            Ui.Set(go.AddComponent<SelectFirstPlayerControlsPanel>(), "playerLabel", Ui.Text(go, "Label", string.Empty, 680f, 50f));
            go.SetActive(false);
        }

        private static void BuildChooseActionsPanel(GameObject canvas)
        {
            GameObject go = Window(canvas, "Choose Actions Panel", "Choose your actions", false);
            ChooseActionsPanel panel = go.AddComponent<ChooseActionsPanel>();
            var buttons = new List<Button>();
            var views = new List<ActionView>();
            for (int i = 0; i < 3; i++)
            {
                // x = (i - 1) * 230 places the three sets at -230, 0 and 230, leaving 30 between
                // their 200-wide buttons.
                Button button = Ui.Button(go, "Actions Set " + (i + 1), null, 200f, 250f, (i - 1) * 230f, 0f);
                // i is passed as a value, so each button calls SelectActionSet with its own index:
                // 0, 1 or 2.
                Ui.OnClick(button, panel.SelectActionSet, i);
                buttons.Add(button);
                views.Add(ActionView(button.gameObject, "Action", 0f, 0f));
            }
            Ui.Set(panel, "actionsSetsButtons", buttons);
            Ui.Set(panel, "actionViews", views);
        }

        private static void BuildChoosePlayerPanel(GameObject canvas)
        {
            GameObject go = Window(canvas, "Choose Player Panel", "Choose a player");
            ChoosePlayerPanel panel = go.AddComponent<ChoosePlayerPanel>();
            Ui.Set(panel, "popUpCanvasGroup", go.AddComponent<CanvasGroup>());
            GridLayoutGroup grid = Ui.Node(go, "Players", 660f, 200f).AddComponent<GridLayoutGroup>();
            grid.cellSize = new Vector2(200f, 80f);
            // Cells of 200 with 20 spacing fit three per row in the 660 width (3*200 + 2*20 = 640;
            // four would need 860). Two rows of 80 plus 20 spacing fit the 200 height.
            grid.spacing = 20f;
            var buttons = new List<Button>();
            // One button is made per possible player, up to GlobalConsts.maxNoPlayers. Each passes
            // its index to SelectPlayer and shows its icon and name through a PlayerResultHeader.
            for (int i = 0; i < GlobalConsts.maxNoPlayers; i++)
            {
                Button button = Ui.Button(grid.gameObject, "Player " + (i + 1), null, 200f, 80f);
                PlayerResultHeader header = button.gameObject.AddComponent<PlayerResultHeader>();
                Ui.Set(header, "playerIcon", Ui.Image(button.gameObject, "Icon", 60f, 60f, -60f, 0f));
                Ui.Set(header, "nameLabel", Ui.Text(button.gameObject, "Name", string.Empty, 120f, 40f, 30f, 0f));
                Ui.OnClick(button, panel.SelectPlayer, i);
                buttons.Add(button);
            }
            Ui.Set(panel, "playersButtons", buttons);
            Ui.Set(panel, "playersButtonsLayoutGroup", grid);
        }

        private static void BuildConfirmPassPanel(GameObject canvas)
        {
            GameObject go = Window(canvas, "Confirm Pass Panel", "No move is possible. Pass your turn?", false);
            ConfirmPassPanel panel = go.AddComponent<ConfirmPassPanel>();
            // The same handler serves both buttons, which are told apart by the true or false
            // passed with the click.
            Ui.OnClick(Ui.Button(go, "Yes Button", "Yes", 200f, 60f, -120f, -100f), panel.UserSelectPassConfirmationOption, true);
            Ui.OnClick(Ui.Button(go, "No Button", "No", 200f, 60f, 120f, -100f), panel.UserSelectPassConfirmationOption, false);
        }

        private static void BuildEndBidWindow(GameObject canvas)
        {
            GameObject go = Window(canvas, "End Bid Window", "Bid results");
            EndBidWindow window = go.AddComponent<EndBidWindow>();
            CanvasGroup group = go.AddComponent<CanvasGroup>();
            // Alpha 0 with no raycasts leaves the window active but invisible, and clicks pass
            // through it.
            group.alpha = 0f;
            group.blocksRaycasts = false;
            Ui.Set(window, "EndBidWindowCanvasGroup", group);
            HorizontalLayoutGroup columns = Ui.Node(go, "Players", 1100f, 300f, 0f, 40f).AddComponent<HorizontalLayoutGroup>();
            columns.spacing = 20f;
            Ui.Set(window, "playersBidResultsContainer", columns);
            // The columns come from the bid column prefab, and the horizontal group lines them up
            // 20 apart.
            Ui.Set(window, "PlayerBidResultColumnViewPrefab", Driver.Prefab(PiecePrefabs.BidColumnPath));
            Ui.OnClick(Ui.Button(go, "OK Button", "OK", 200f, 60f, 0f, -250f), window.CloseWindow);
        }

        private static void BuildGameplayMenu(GameObject canvas)
        {
            GameObject go = Window(canvas, "PopUp Gameplay Menu", "Menu");
            PopUpGameplayMenu menu = go.AddComponent<PopUpGameplayMenu>();
            Ui.Set(menu, "popUpCanvasGroup", go.AddComponent<CanvasGroup>());
            // fields and labels are parallel arrays, and entry i of each makes one button, so both
            // must keep the same length and order.
            string[] fields = { "backToMainMenuButton", "startAgainButton", "surrenderButton", "replayButton", "helpButton", "settingsButton" };
            string[] labels = { "Main menu", "Start again", "Surrender", "Replay", "Help", "Settings" };
            for (int i = 0; i < fields.Length; i++)
            {
                // y = 170 - i * 65 stacks the six buttons at 170, 105, 40, -25, -90 and -155; each
                // is 50 high with 15 between.
                Ui.Set(menu, fields[i], Ui.Button(go, labels[i] + " Button", labels[i], 300f, 50f, 0f, 170f - i * 65f));
            }
            Ui.Set(menu, "cancelButton", Ui.Button(go, "Close Button", "Close", 300f, 50f, 0f, -250f));
        }
    }
}
