/*
 * Builds the menu's four pop-ups under a canvas. PopUp<T> makes the shared frame of each one: a
 * hidden full-screen root with a CanvasGroup, a dimming background, and a window with a title.
 * Build then adds each kind's own content inside the returned window. The three-state withConfirm
 * picks the buttons: true gives OK and Cancel, false gives a centred Cancel only, and null gives
 * none.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    /// <summary>The four pop-ups of the main menu (message, input, colour selection, loading).</summary>
    public static class PopUps
    {
        public static void Build(GameObject canvas)
        {
            GameObject window = PopUp<PopUpWindowWithMessage>(canvas, "Message PopUp", true, out PopUpWindowWithMessage message);
            Ui.Set(message, "messageLabel", Ui.Text(window, "Message", string.Empty, 560f, 120f, 0f, 20f));

            window = PopUp<InputPopUpWindow>(canvas, "Input PopUp", true, out InputPopUpWindow input);
            Ui.Set(input, "inputField", Ui.Input<QuanovoInputField>(window, "Input", string.Empty, 500f, 50f, 0f, 20f));

            window = PopUp<ColorSelectionPopUp>(canvas, "Color Selection PopUp", false, out ColorSelectionPopUp colors);
            PlayerColorSelectionPanel panel = Ui.Node(window, "Color Selection Panel", 560f, 100f, 0f, 20f).AddComponent<PlayerColorSelectionPanel>();
            // One button per player slot, named after its colour and without a label, spaced 100
            // pixels apart. With five slots, x = (i - 2) * 100 runs from -200 to 200, centred on
            // the panel.
            Ui.Set(panel, "colorButtons", Enumerable.Range(0, GlobalConsts.maxNoPlayers)
                .Select(i => Ui.Button(panel.gameObject, PlayerInfo.GetPlayerColorFromIndex(i).ToString(), null, 80f, 80f, (i - 2) * 100f, 0f)).ToArray());
            Ui.Set(colors, "playerColorSelectionPanel", panel);

            // Only created so that it exists; the loading pop-up needs no extra content or
            // reference here.
            PopUp<LoadingPopUpWindow>(canvas, "Loading PopUp", null, out LoadingPopUpWindow _);
        }

        // A hidden pop-up over the whole screen: a background that takes clicks, and a window with a title and the
        // confirm (with cancel, when withConfirm) buttons; returns the window.
        private static GameObject PopUp<T>(GameObject canvas, string name, bool? withConfirm, out T popUp) where T : PopUpWindow
        {
            // Fill copies the canvas's sizeDelta, so the canvas must have a RectTransform.
            GameObject go = Ui.Fill(canvas, name);
            CanvasGroup group = go.AddComponent<CanvasGroup>();
            group.alpha = 0f;
            // The pop-up starts invisible and lets clicks pass through to what lies beneath it.
            group.blocksRaycasts = group.interactable = false;
            popUp = go.AddComponent<T>();
            // Sized from Screen at build time and tinted half-transparent black to dim the screen
            // behind.
            Image background = Ui.Image(go, "Background", Screen.width, Screen.height);
            background.color = new Color(0f, 0f, 0f, 0.5f);
            Ui.Set(popUp, "popUpCanvasGroup", group);
            Ui.Set(popUp, "backgroundClickDetector", background.gameObject.AddComponent<UIOnClickEventDetector>());
            GameObject window = Ui.Image(go, "Window", 600f, 300f).gameObject;
            // The window is 300 high, so the title at y = 115 sits just inside its top edge.
            Ui.Set(popUp, "TitleLabel", Ui.Text(window, "Title", string.Empty, 560f, 50f, 0f, 115f));
            if (withConfirm == true)
            {
                Ui.Set(popUp, "confirmButton", Ui.Button(window, "Confirm Button", "OK", 200f, 50f, 120f, -110f));
            }
            if (withConfirm != null)
            {
                // Cancel goes to the left of OK at -120 when both exist, or to the centre at 0
                // when it is alone.
                Ui.Set(popUp, "cancelButton", Ui.Button(window, "Cancel Button", "Cancel", 200f, 50f, withConfirm.Value ? -120f : 0f, -110f));
            }
            // Returns the window rather than the root, so callers place their content inside the
            // window's frame.
            return window;
        }
    }
}
