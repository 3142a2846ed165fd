/*
 * Turns text command lines into simulated player input through Driver, then lets the game settle.
 * Execute splits a line into words and dispatches on the first one. After an input command it runs
 * SettleSeconds of frames and reports whether the game asked to quit. Quit, show, an unknown key
 * and an unknown command return straight away without running frames. Commands that name an object
 * go through Resolve, which tries an exact scene path, then a path ending, then the N-th active
 * match, then a control by its visible label. Type looks for the longest run of words that
 * resolves to an object.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;

namespace Host
{
    /// <summary>The host's input commands: a person's clicks, keys, typing and pointer, and what they see.</summary>
    public static class Commands
    {
        public const float SettleSeconds = 1f;
        /// <summary>
        /// Printed with the error for an unknown command.
        /// </summary>
        public const string Help = "frames N | click PATH | hover PATH | type PATH TEXT | key NAME | mouse down|move|up X Y | wheel D | show [PATH] | quit";

        /// <summary>Runs one command line; false when the host should stop.</summary>
        public static bool Execute(string line, TextWriter output)
        {
            // Runs of spaces collapse, so "click  Canvas   OK" gives the words click, Canvas, OK
            // and rest "Canvas OK".
            string[] words = line.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            // A blank or all-space line keeps the host running and advances no frames.
            if (words.Length == 0)
            {
                return true;
            }
            string rest = string.Join(" ", words.Skip(1));
            // Only the command word is case-insensitive; the arguments keep their case for path
            // matching.
            switch (words[0].ToLowerInvariant())
            {
                case "quit":
                    return false;
                case "frames":
                    // A missing or non-numeric count runs one frame, so "frames x" runs 1 frame
                    // and then the settle time.
                    Driver.RunFrames(int.TryParse(rest, out int n) ? n : 1);
                    break;
                case "click":
                    WithObject(rest, output, go => output.WriteLine(Driver.Click(go) ? "clicked " + rest : "cannot click " + rest + ": not active or covered"));
                    break;
                case "hover":
                    WithObject(rest, output, go => Driver.Hover(go));
                    break;
                case "type":
                    Type(words, output);
                    break;
                case "key":
                    // Matching ignores case, so "key return" gives KeyCode.Return; Enum.TryParse
                    // also accepts a number string.
                    if (Enum.TryParse(rest, true, out KeyCode key))
                    {
                        Driver.PressKey(key);
                    }
                    else
                    {
                        output.WriteLine("unknown key " + rest);
                        // An unknown key returns before the settle step, so no frames run.
                        return true;
                    }
                    break;
                case "mouse":
                    Mouse(words, output);
                    break;
                case "wheel":
                    // The invariant culture makes "-1.5" read the same under any locale; an
                    // unparsable delta scrolls by 0 and still settles.
                    Driver.Scroll(float.TryParse(rest, NumberStyles.Float, CultureInfo.InvariantCulture, out float d) ? d : 0f);
                    break;
                case "show":
                    // With no path, Show.Print gets null; either way nothing settles, so looking
                    // never advances the game.
                    if (string.IsNullOrEmpty(rest)) Show.Print(null, output); else WithObject(rest, output, go => Show.Print(go, output));
                    return true;
                default:
                    output.WriteLine("unknown command: " + words[0] + ". " + Help);
                    return true;
            }
            // Runs frames after each input so that the input is processed before the next line is
            // read; a quit asked during those frames stops the host.
            Driver.RunSeconds(SettleSeconds);
            return !Driver.QuitRequested;
        }

        /// <summary>
        /// Prints "no object PATH" and skips the action when Resolve finds nothing.
        /// </summary>
        private static void WithObject(string path, TextWriter output, Action<GameObject> action)
        {
            GameObject go = Resolve(path);
            if (go == null)
            {
                output.WriteLine("no object " + path);
                return;
            }
            action(go);
        }

        // TYPE's path is the longest run of words that names an object; the rest is the text.
        private static void Type(string[] words, TextWriter output)
        {
            // split is the index of the first text word. For "type Panel Name hello world" it
            // first tries the path "Panel Name hello" with the text "world", then "Panel Name"
            // with "hello world". Keeping split at 2 or more leaves at least one word each for the
            // path and the text, so "type A" skips the loop.
            for (int split = words.Length - 1; split >= 2; split--)
            {
                string path = string.Join(" ", words.Skip(1).Take(split - 1));
                GameObject go = Resolve(path);
                if (go != null)
                {
                    string text = string.Join(" ", words.Skip(split));
                    output.WriteLine(Driver.Type(go, text) ? "typed into " + path : "cannot type into " + path);
                    return;
                }
            }
            output.WriteLine("no object in: " + string.Join(" ", words.Skip(1)));
        }

        private static void Mouse(string[] words, TextWriter output)
        {
            // Needs a verb and both coordinates, parsed with the invariant culture.
            if (words.Length < 4 || !float.TryParse(words[2], NumberStyles.Float, CultureInfo.InvariantCulture, out float x)
                || !float.TryParse(words[3], NumberStyles.Float, CultureInfo.InvariantCulture, out float y))
            {
                output.WriteLine("usage: mouse down|move|up X Y");
                return;
            }
            var position = new Vector2(x, y);
            // The verb is case-sensitive, and any word other than "down" or "up" moves the
            // pointer.
            switch (words[1])
            {
                case "down": Driver.MouseDown(position); break;
                case "up": Driver.MouseUp(position); break;
                default: Driver.MouseMove(position); break;
            }
        }

        /// <summary>
        /// An object by its path of names from a scene root, else the one whose path ends so (active first);
        /// NAME#N picks the N-th of the active objects named so (from 1), e.g. "Map List Element(Clone)#3"; else the
        /// control whose label reads so, e.g. "OK".
        /// </summary>
        public static GameObject Resolve(string path)
        {
            // Strips spaces, then quotes, then slashes at both ends, so "\"/Canvas/OK/\"" becomes
            // "Canvas/OK".
            path = path.Trim().Trim('"').Trim('/');
            int index = 1;
            // Requiring hash > 0 keeps a leading '#' as part of the name; "Row#3" gives the path
            // "Row" and index 3.
            int hash = path.LastIndexOf('#');
            if (hash > 0 && int.TryParse(path.Substring(hash + 1), out index))
            {
                path = path.Substring(0, hash);
            }
            // The exact path lookup runs only without an index or with "#1".
            GameObject exact = index == 1 ? Driver.Find(path) : null;
            if (exact != null)
            {
                return exact;
            }
            // Both sides get a leading "/", so "OK" matches "Canvas/OK" but not "Canvas/NotOK";
            // the comparison is ordinal and case-sensitive.
            var matches = Driver.Roots.SelectMany(Show.Descendants)
                .Where(go => ("/" + Show.PathOf(go)).EndsWith("/" + path, StringComparison.Ordinal)).ToList();
            var active = matches.Where(go => go.activeInHierarchy).ToList();
            // The label search runs only when no path matches. A Text whose parent is a Selectable
            // stands for that parent, so "OK" gives the button that Ui.Button made around its
            // "Label" child.
            if (matches.Count == 0)
            {
                // What a person reads: the control whose label shows the text.
                active = Driver.Roots.SelectMany(Show.Descendants).Where(go => go.activeInHierarchy && go.GetComponent<UnityEngine.UI.Text>()?.text == path)
                    .Select(go => go.transform.parent != null && go.transform.parent.GetComponent<UnityEngine.UI.Selectable>() != null ? go.transform.parent.gameObject : go).ToList();
            }
            // An index above 1 counts only active objects and gives null when there are fewer than
            // N. Otherwise the result is the first active match, else the first inactive path
            // match.
            return index > 1 ? active.ElementAtOrDefault(index - 1) : active.FirstOrDefault() ?? matches.FirstOrDefault();
        }
    }
}
