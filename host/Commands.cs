// Host program: the text commands (tap, drag, click, back, wait, show, quit) turned into touches,
// button clicks, key presses and frames.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    /// <summary>
    /// Handles one text line per call and turns it into simulated input on the Game it was built
    /// for. The input commands end with game.Settle, so the game gets frames to react before the
    /// next line runs.
    /// </summary>
    internal sealed class Commands
    {
        /// <summary>
        /// Drag spacing in world units: a drag is cut into Moved events that are each no longer
        /// than this.
        /// </summary>
        private const float DragStep = 0.25f;

        private readonly Game game;

        public Commands(Game game)
        {
            this.game = game;
        }

        /// <summary>
        /// Set only by the "quit" command; Game.Finished reads it.
        /// </summary>
        public bool QuitAsked { get; private set; }

        public void Run(string line, TextWriter output)
        {
            // A null separator splits on any whitespace, and RemoveEmptyEntries makes repeated
            // spaces harmless. Blank lines and lines starting with # do nothing.
            string[] words = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0 || words[0].StartsWith("#"))
            {
                return;
            }
            switch (words[0])
            {
                case "tap":
                    // Need, Number and int.Parse throw on bad input; Game.Execute turns those
                    // exceptions into "error:" lines.
                    Need(words, 3);
                    Tap(Number(words[1]), Number(words[2]));
                    break;
                case "drag":
                    Need(words, 5);
                    Drag(Number(words[1]), Number(words[2]), Number(words[3]), Number(words[4]));
                    break;
                case "click":
                    Need(words, 2);
                    // An optional third word selects the nth matching button, counting from 1;
                    // without it the first match is used.
                    Click(words[1], words.Length > 2 ? int.Parse(words[2], CultureInfo.InvariantCulture) : 1, output);
                    break;
                case "back":
                    Input.PressKey(KeyCode.Escape);
                    Engine.Frame();
                    game.Settle();
                    break;
                case "wait":
                    Need(words, 2);
                    // Unlike tap, drag, click and back, this passes the number straight to
                    // Engine.Run and adds no Settle afterwards.
                    Engine.Run(Number(words[1]));
                    break;
                case "show":
                    output.Write(ScreenText.Render());
                    break;
                case "quit":
                    // Prefs are saved before the quit flag is raised.
                    PlayerPrefs.Save();
                    QuitAsked = true;
                    break;
                default:
                    output.WriteLine("error: unknown command " + words[0]);
                    break;
            }
        }

        /// <summary>
        /// The count includes the command word, so "tap" requires 3 words and its error message
        /// reports 2 arguments.
        /// </summary>
        private static void Need(string[] words, int count)
        {
            if (words.Length < count)
            {
                throw new ArgumentException(words[0] + " needs " + (count - 1) + " argument(s)");
            }
        }

        /// <summary>
        /// Invariant culture makes "1.5" parse the same on every system locale.
        /// </summary>
        private static float Number(string word)
        {
            return float.Parse(word, NumberStyles.Float, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Command coordinates are world units at z 0. They are projected through Camera.main, and
        /// the depth is dropped.
        /// </summary>
        private static Vector2 ToScreen(float x, float y)
        {
            Vector3 p = Camera.main.WorldToScreenPoint(new Vector3(x, y, 0));
            return new Vector2(p.x, p.y);
        }

        private static void Touch(TouchPhase phase, Vector2 position, Vector2 delta)
        {
            Input.SetTouch(phase, position, delta);
            Engine.Frame();
        }

        /// <summary>
        /// Began and Ended fall on the same point, each in its own frame. The touch is then cleared
        /// so later frames see no touch.
        /// </summary>
        private void Tap(float x, float y)
        {
            Vector2 p = ToScreen(x, y);
            Touch(TouchPhase.Began, p, Vector2.zero);
            Touch(TouchPhase.Ended, p, Vector2.zero);
            Input.ClearTouch();
            game.Settle();
        }

        /// <summary>
        /// Distance is measured in world units before conversion. Example: drag 0 0 1 0 gives a
        /// distance of 1 and ceil(1 / 0.25) = 4 steps. Moved events land at 25%, 50%, 75% and 100%
        /// of the way, and each delta is taken from the previous point.
        /// </summary>
        private void Drag(float x1, float y1, float x2, float y2)
        {
            Vector2 from = ToScreen(x1, y1);
            Vector2 to = ToScreen(x2, y2);
            float distance = new Vector2(x2 - x1, y2 - y1).magnitude;
            // Max keeps at least one Moved step when start and end coincide; otherwise ceil(0)
            // would give none.
            int steps = Math.Max(1, (int)Math.Ceiling(distance / DragStep));
            Touch(TouchPhase.Began, from, Vector2.zero);
            Vector2 previous = from;
            for (int i = 1; i <= steps; i++)
            {
                Vector2 p = from + (to - from) * ((float)i / steps);
                Touch(TouchPhase.Moved, p, p - previous);
                previous = p;
            }
            Touch(TouchPhase.Ended, to, Vector2.zero);
            Input.ClearTouch();
            game.Settle();
        }

        private void Click(string name, int index, TextWriter output)
        {
            // A name matches either exactly or with Unity's "(Clone)" suffix, so instantiated
            // prefabs can be clicked by their prefab name.
            List<Button> found = ClickableButtons().Where(b => NameIs(b.gameObject, name)).ToList();
            // An out-of-range index reports how many buttons matched instead of throwing. The "
            // #n" part appears only for an index above 1.
            if (index < 1 || index > found.Count)
            {
                output.WriteLine("error: no active button " + name + (index > 1 ? " #" + index : "") + " (" + found.Count + " found)");
                return;
            }
            // The listeners are invoked directly, with no touch or raycast involved.
            found[index - 1].onClick.Invoke();
            game.Settle();
        }

        private static bool NameIs(GameObject go, string name)
        {
            return go.name == name || go.name == name + "(Clone)";
        }

        /// <summary>
        /// While a popup is open, its backdrop catches every touch outside it.
        /// </summary>
        public static IEnumerable<Button> ClickableButtons()
        {
            // Keeps only buttons that are active in the hierarchy, enabled, interactable and not
            // blocked by a CanvasGroup. While any active popup exists, a button must also sit
            // under one of those popups. Example: with the settings popup open, "Supply" is
            // dropped and "SettingsClose" stays.
            List<GameObject> active = ScreenText.Hierarchy().Where(go => go.activeInHierarchy).ToList();
            List<Transform> popups = active.Where(go => go.GetComponent<Dordevel.UI.AbstractPopup>() != null).Select(go => go.transform).ToList();
            return active
                .Select(go => go.GetComponent<Button>())
                .Where(b => b != null && b.enabled && b.interactable && !Blocked(b.transform))
                .Where(b => popups.Count == 0 || popups.Any(p => Inside(b.transform, p)));
        }

        /// <summary>
        /// The starting transform itself counts as inside, so a button placed directly on a popup
        /// root qualifies.
        /// </summary>
        private static bool Inside(Transform t, Transform ancestor)
        {
            for (; t != null; t = t.parent)
            {
                if (t == ancestor)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Walks upward from the button. The first CanvasGroup that is not interactable or does not
        /// block raycasts blocks it. A group with ignoreParentGroups ends the walk, so groups above
        /// that one no longer matter.
        /// </summary>
        private static bool Blocked(Transform t)
        {
            for (; t != null; t = t.parent)
            {
                CanvasGroup group = t.GetComponent<CanvasGroup>();
                if (group != null)
                {
                    if (!group.interactable || !group.blocksRaycasts)
                    {
                        return true;
                    }
                    if (group.ignoreParentGroups)
                    {
                        return false;
                    }
                }
            }
            return false;
        }
    }
}
