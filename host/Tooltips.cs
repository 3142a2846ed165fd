/*
 * Builds one shared tooltip on the canvas, hidden through its CanvasGroup. It then attaches a
 * TooltipTrigger to each listed object found anywhere under the canvas and sets its text key and
 * pinned side. Build must run after those controls exist, or their triggers are left out without
 * an error. It also adds a separate root object carrying the screenshot component.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    /// <summary>The tooltip and its triggers on the objects a person hovers for a tip; the screenshot object.</summary>
    public static class Tooltips
    {
        // The object's name under the canvas, its tip's text key and the side the tip is pinned to.
        private static readonly (string name, string key, Pivot side)[] triggers =
        {
            ("Good Tokens Toggle", "Tooltip_GoodTokens", Pivot.Up),
            ("Three Games Set Toggle", "Tooltip_ThreeGamesSet", Pivot.Up),
            ("Mountains Expansion Toggle", "Tooltip_MountainsExpansion", Pivot.Up),
            ("Mountains Lock Button", "Tooltip_MountainsLocked", Pivot.Up),
            ("Player Icon Button", "Tooltip_CurrentPlayer", Pivot.Right),
            ("Cost Icon", "Tooltip_ExtraCardsCost", Pivot.Left),
        };

        public static void Build(GameObject canvas)
        {
            GameObject go = Ui.Image(canvas, "Tooltip", 320f, 80f).gameObject;
            CanvasGroup group = go.AddComponent<CanvasGroup>();
            group.alpha = 0f;
            // Transparent and not blocking rays, so the hidden tooltip never takes the clicks or
            // hovers meant for controls below it.
            group.blocksRaycasts = false;
            Tooltip tooltip = go.AddComponent<Tooltip>();
            Ui.Set(tooltip, "tooltipCanvasGroup", group);
            Ui.Set(tooltip, "label", Ui.Text(go, "Label", string.Empty, 300f, 70f));

            foreach (var (name, key, side) in triggers)
            {
                // Takes the first object with that name in pre-order, even an inactive one. A
                // later object with the same name gets no trigger.
                GameObject target = Show.Descendants(canvas).FirstOrDefault(d => d.name == name);
                if (target != null)
                {
                    TooltipTrigger trigger = target.AddComponent<TooltipTrigger>();
                    Ui.Set(trigger, "localizationKey", key);
                    Ui.Set(trigger, "tooltipPinnedPivot", side);
                }
            }

            // Created at the scene root rather than under the canvas.
            var screenshot = new GameObject("Screenshot");
            screenshot.AddComponent<SpriteRenderer>().sprite = Ui.Placeholder("ic_camera");
            screenshot.AddComponent<UnityScreenshot>();
        }
    }
}
