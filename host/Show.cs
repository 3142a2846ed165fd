/*
 * Debugging output of the object tree. Descendants walks every object, inactive ones included, and
 * other code uses it to find objects by name. Print writes only active objects, indented by depth,
 * each followed by Describe's summary. That summary covers input, text, toggle, dropdown, button,
 * transparency, sprite and world position.
 */
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    /// <summary>Prints the active objects with what a person would see of them.</summary>
    public static class Show
    {
        /// <summary>
        /// Recursive pre-order walk: the root first, then each child's whole subtree in order.
        /// Active state is not checked.
        /// </summary>
        public static IEnumerable<GameObject> Descendants(GameObject root)
        {
            yield return root;
            foreach (Transform child in root.transform)
            {
                foreach (GameObject go in Descendants(child.gameObject))
                {
                    yield return go;
                }
            }
        }

        /// <summary>
        /// Built from names alone, so two siblings with the same name give the same path.
        /// </summary>
        public static string PathOf(GameObject go)
        {
            return go.transform.parent == null ? go.name : PathOf(go.transform.parent.gameObject) + "/" + go.name;
        }

        public static void Print(GameObject root, TextWriter output)
        {
            // An inactive root gets a one-line note instead of its subtree.
            if (root != null && !root.activeInHierarchy)
            {
                output.WriteLine(PathOf(root) + " is not active");
                return;
            }
            // With no root given, prints every active scene root that Driver.Roots lists.
            foreach (GameObject go in root == null ? Driver.Roots.Where(r => r.activeSelf) : new[] { root })
            {
                Print(go, 0, output);
            }
        }

        private static void Print(GameObject go, int depth, TextWriter output)
        {
            // Indents two spaces per level, so a grandchild starts four spaces in.
            output.WriteLine(new string(' ', depth * 2) + go.name + Describe(go));
            foreach (Transform child in go.transform)
            {
                // An inactive child is skipped together with everything below it.
                if (child.gameObject.activeSelf)
                {
                    Print(child.gameObject, depth + 1, output);
                }
            }
        }

        /// <summary>What a person sees of one object: texts, inputs, toggles, buttons, transparency, sprites, place.</summary>
        public static string Describe(GameObject go)
        {
            var parts = new List<string>();
            InputField input = go.GetComponent<InputField>();
            if (input != null)
            {
                parts.Add("input \"" + input.text + "\"" + (input.isFocused ? " focused" : "") + (input.IsInteractable() ? "" : " disabled"));
            }
            Text text = go.GetComponent<Text>();
            // Disabled or empty texts are left out, so blank labels add nothing to the line.
            if (text != null && text.enabled && !string.IsNullOrEmpty(text.text))
            {
                parts.Add("\"" + text.text + "\"");
            }
            Toggle toggle = go.GetComponent<Toggle>();
            if (toggle != null)
            {
                parts.Add("toggle " + (toggle.isOn ? "on" : "off") + (toggle.IsInteractable() ? "" : " disabled"));
            }
            Dropdown dropdown = go.GetComponent<Dropdown>();
            // Options are indexed by the selected value, so an empty list is skipped before
            // indexing.
            if (dropdown != null && dropdown.options.Count > 0)
            {
                parts.Add("dropdown \"" + dropdown.options[dropdown.value].text + "\"");
            }
            Button button = go.GetComponent<Button>();
            if (button != null)
            {
                parts.Add(button.IsInteractable() ? "button" : "button disabled");
            }
            CanvasGroup group = go.GetComponent<CanvasGroup>();
            // Full opacity is not reported. The "0.##" format prints 0.5 as "0.5" and 0.333 as
            // "0.33", with a dot in any culture.
            if (group != null && group.alpha < 1f)
            {
                parts.Add("alpha " + group.alpha.ToString("0.##", CultureInfo.InvariantCulture));
            }
            Image image = go.GetComponent<Image>();
            // An Image without a sprite or disabled is left out, and the button's plain background
            // is one such Image.
            if (image != null && image.sprite != null && image.enabled)
            {
                parts.Add("sprite " + image.sprite.name);
            }
            SpriteRenderer sprite = go.GetComponent<SpriteRenderer>();
            if (sprite != null && sprite.enabled)
            {
                // A SpriteRenderer with no sprite still shows as "sprite", and its alpha is added
                // only below 1.
                parts.Add((sprite.sprite != null ? "sprite " + sprite.sprite.name : "sprite") + (sprite.color.a < 1f ? " alpha " + sprite.color.a.ToString("0.##", CultureInfo.InvariantCulture) : ""));
            }
            // World position with one decimal, so x = 12.34 prints as "12.3". It is always added,
            // so the result is never just ": ".
            Vector3 position = go.transform.position;
            parts.Add("at " + position.x.ToString("0.#", CultureInfo.InvariantCulture) + "," + position.y.ToString("0.#", CultureInfo.InvariantCulture));
            return ": " + string.Join(", ", parts);
        }
    }
}
