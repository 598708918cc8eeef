// Host program: the `show` command's text: the field as 7 rows of 21 cells, the player's numbers,
// every active text with its path, the open popups, the tutorial overlays and the clickable buttons.
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using Dordevel.UI;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    /// <summary>
    /// Reads the live scene objects and controllers and writes them as plain text, so the state can
    /// be checked without seeing the screen.
    /// </summary>
    internal static class ScreenText
    {
        /// <summary>
        /// Width of one field column; the row labels are padded to the same 7 characters so the
        /// columns line up.
        /// </summary>
        private const int TokenWidth = 7;

        public static string Render()
        {
            StringBuilder s = new StringBuilder();
            Dictionary<string, string> codes = FlowerCodes();
            HashSet<string> shown = new HashSet<string>();
            // Field must run before the legend, since it fills shown with the flower types found
            // on the field; the legend lists only those, sorted by their code.
            Field(s, codes, shown);
            s.Append("legend: # closed, $ for sale, ! marked for sale, . open, <flower><level>:<crops> pot");
            foreach (string type in shown.OrderBy(t => codes[t]))
            {
                s.Append(", " + codes[type] + "=" + type);
            }
            s.AppendLine();
            Player(s);
            Customers(s);
            s.AppendLine("texts:");
            foreach (string text in Texts())
            {
                s.AppendLine("  " + text);
            }
            s.AppendLine("popups: " + List(Popups()));
            s.AppendLine("tutorial: " + List(Overlays()));
            s.AppendLine("buttons: " + List(ButtonNames()));
            return s.ToString();
        }

        /// <summary>
        /// An empty list is written as "none" so the line never ends bare.
        /// </summary>
        private static string List(IEnumerable<string> items)
        {
            string joined = string.Join(", ", items);
            return joined.Length == 0 ? "none" : joined;
        }

        /// <summary>
        /// Gives each flower type a two-letter code: its first letter in upper case and the first
        /// later letter that makes a code not yet taken. Flowers are handled in OpenLevel order, so
        /// earlier flowers get first pick. For "rose" then "roan", rose takes "Ro"; roan finds "Ro"
        /// taken and takes "Ra". If every candidate is taken, or the type is one letter long, the
        /// code stays the letter followed by "?".
        /// </summary>
        private static Dictionary<string, string> FlowerCodes()
        {
            Dictionary<string, string> codes = new Dictionary<string, string>();
            foreach (FlowerSO flower in ResourceLoader.FlowersDB.OrderBy(f => f.OpenLevel))
            {
                string type = flower.Type;
                string code = type.Substring(0, 1).ToUpperInvariant() + "?";
                for (int i = 1; i < type.Length; i++)
                {
                    string candidate = type.Substring(0, 1).ToUpperInvariant() + char.ToLowerInvariant(type[i]);
                    if (!codes.ContainsValue(candidate))
                    {
                        code = candidate;
                        break;
                    }
                }
                codes[type] = code;
            }
            return codes;
        }

        /// <summary>
        /// Writes a header of column labels x0 to x20, then one line per row y0 to y6; the cell at
        /// (x, y) is read from index y * 21 + x. Without a GridController, or without cells, only
        /// "field: not built" is written.
        /// </summary>
        private static void Field(StringBuilder s, Dictionary<string, string> codes, HashSet<string> shown)
        {
            Cell[] cells = GridController.Instance == null ? null : GridController.Instance.GetCellsToSave();
            if (cells == null)
            {
                s.AppendLine("field: not built");
                return;
            }
            s.Append("field  ");
            for (int x = 0; x < 21; x++)
            {
                s.Append(("x" + x).PadRight(TokenWidth));
            }
            s.AppendLine();
            for (int y = 0; y < 7; y++)
            {
                s.Append(("y" + y).PadRight(7));
                for (int x = 0; x < 21; x++)
                {
                    s.Append(Token(cells[y * 21 + x], codes, shown).PadRight(TokenWidth));
                }
                s.AppendLine();
            }
        }

        /// <summary>
        /// Closed, for-sale and marked cells get one symbol each. An open cell without a Flower
        /// object shows ".", and a flower shows code, level, ":" and count; a level 2 "Ro" flower
        /// with 3 crops reads "Ro2:3". A type missing from codes falls back to its first two
        /// characters.
        /// </summary>
        private static string Token(Cell cell, Dictionary<string, string> codes, HashSet<string> shown)
        {
            switch (cell.GetState())
            {
                case CellState.closed:
                    return "#";
                case CellState.readytobuy:
                    return "$";
                case CellState.tappedtobuy:
                    return "!";
            }
            Flower flower = cell.GetObj() as Flower;
            if (flower == null)
            {
                return ".";
            }
            string type = flower.GetSO().Type;
            shown.Add(type);
            string code = codes.ContainsKey(type) ? codes[type] : type.Substring(0, 2);
            return code + flower.GetSO().Level + ":" + flower.GetCount();
        }

        private static void Player(StringBuilder s)
        {
            // Without a TutorialController the tutorial step is shown as "?", and only supplies
            // with a nonzero count are listed.
            player p = ResourceLoader.Player;
            string tutorial = TutorialController.Instance == null ? "?" : TutorialController.Instance.GetTutorProgressEnum().ToString();
            s.AppendLine("coins: " + p.Coins + "  level: " + p.Level + "  exp: " + p.Exp + "  tutorial: " + tutorial);
            string warehouse = string.Join(", ", ResourceLoader.SupplyCounts.Where(kv => kv.Value != 0).Select(kv => kv.Key + " " + kv.Value));
            s.AppendLine("warehouse: " + (warehouse.Length == 0 ? "empty" : warehouse));
            ScissorsController scissors = Object.FindObjectOfType<ScissorsController>();
            string at = scissors == null ? "?" : Format(scissors.transform.position);
            s.AppendLine("camera x: " + Camera.main.transform.position.x.ToString("F2", CultureInfo.InvariantCulture) + "  scissors at: " + at);
        }

        /// <summary>
        /// Reads OrderQueue's private customers list by reflection and lists customers in their
        /// sibling order. Only clickable customers are numbered, so "Customer 1" is the first
        /// clickable one; the others are marked "(not clickable)". Without the queue or the field,
        /// only the "customers:" heading is written.
        /// </summary>
        private static void Customers(StringBuilder s)
        {
            OrderQueue queue = Object.FindObjectOfType<OrderQueue>();
            FieldInfo field = typeof(OrderQueue).GetField("customers", BindingFlags.NonPublic | BindingFlags.Instance);
            List<Customer> customers = queue == null || field == null ? new List<Customer>() : (List<Customer>)field.GetValue(queue);
            List<Button> clickable = Commands.ClickableButtons().ToList();
            int index = 0;
            s.AppendLine("customers:");
            foreach (Customer customer in customers.Where(c => c.GetGameObject() != null).OrderBy(c => c.GetGameObject().transform.GetSiblingIndex()))
            {
                bool active = clickable.Contains(customer.GetGameObject().GetComponent<Button>());
                string order = string.Join(" + ", customer.GetOrder().Select(kv => kv.Value + " " + kv.Key));
                string name = active ? "Customer " + ++index : "(not clickable)";
                s.AppendLine("  " + name + ": " + order + " for " + customer.GetReward() + " coins" + (customer.GetState() ? ", ready" : ""));
            }
        }

        /// <summary>
        /// The invariant culture keeps the decimal point the same on every system.
        /// </summary>
        private static string Format(Vector3 v)
        {
            return "(" + v.x.ToString("F2", CultureInfo.InvariantCulture) + ", " + v.y.ToString("F2", CultureInfo.InvariantCulture) + ")";
        }

        /// <summary>
        /// Collects every scene object, inactive ones too, by walking each root depth first, so a
        /// parent always comes before its children.
        /// </summary>
        public static IEnumerable<GameObject> Hierarchy()
        {
            List<GameObject> all = new List<GameObject>();
            foreach (GameObject root in Engine.SceneObjects().Where(go => go.transform.parent == null))
            {
                Walk(root.transform, all);
            }
            return all;
        }

        private static void Walk(Transform t, List<GameObject> all)
        {
            all.Add(t.gameObject);
            foreach (Transform child in t)
            {
                Walk(child, all);
            }
        }

        /// <summary>
        /// Only objects active in the hierarchy are listed. When an object has both a Text and a
        /// TextMesh, the Text wins.
        /// </summary>
        private static IEnumerable<string> Texts()
        {
            foreach (GameObject go in Hierarchy().Where(g => g.activeInHierarchy))
            {
                Text text = go.GetComponent<Text>();
                TextMesh mesh = go.GetComponent<TextMesh>();
                if (text != null)
                {
                    yield return Path(go) + ": " + Flat(text.text);
                }
                else if (mesh != null)
                {
                    yield return Path(go) + ": " + Flat(mesh.text);
                }
            }
        }

        private static string Flat(string text)
        {
            // Newlines become a literal \n, so each text stays on one output line; a null text
            // prints as empty.
            return (text ?? "").Replace("\r", "").Replace("\n", "\\n");
        }

        /// <summary>
        /// Builds a slash path from the root down, but stops below any object with a Camera, so the
        /// camera and its parents are left out. An object with a Cell shows as Cell[x,y] in place
        /// of its name.
        /// </summary>
        private static string Path(GameObject go)
        {
            List<string> names = new List<string>();
            for (Transform t = go.transform; t != null && t.GetComponent<Camera>() == null; t = t.parent)
            {
                Cell cell = t.GetComponent<Cell>();
                names.Add(cell == null ? t.gameObject.name + Twin(t) : "Cell[" + cell.GetX() + "," + cell.GetY() + "]");
            }
            names.Reverse();
            return string.Join("/", names);
        }

        /// <summary>
        /// Numbers siblings that share a name, from 1 in child order: three children named
        /// "Element" become "Element#1", "Element#2" and "Element#3". A unique name and a root
        /// object get no suffix.
        /// </summary>
        private static string Twin(Transform t)
        {
            if (t.parent == null)
            {
                return "";
            }
            List<Transform> twins = t.parent.Cast<Transform>().Where(c => c.gameObject.name == t.gameObject.name).ToList();
            return twins.Count > 1 ? "#" + (twins.IndexOf(t) + 1) : "";
        }

        private static IEnumerable<string> Popups()
        {
            // Each active popup is listed by the name of its concrete script type.
            return Hierarchy()
                .Where(go => go.activeInHierarchy && go.GetComponent<AbstractPopup>() != null)
                .Select(go => go.GetComponent<AbstractPopup>().GetType().Name);
        }

        private static IEnumerable<string> Overlays()
        {
            TutorialController tutorial = Object.FindObjectOfType<TutorialController>();
            if (tutorial == null)
            {
                return Enumerable.Empty<string>();
            }
            // Lists the tutorial's public GameObject fields whose names start with "step_" and
            // whose objects are active, leaving out names that end in "shopButton".
            return typeof(TutorialController).GetFields(BindingFlags.Public | BindingFlags.Instance)
                .Where(f => f.Name.StartsWith("step_") && !f.Name.EndsWith("shopButton") && f.FieldType == typeof(GameObject))
                .Where(f => IsActive((GameObject)f.GetValue(tutorial)))
                .Select(f => f.Name);
        }

        private static bool IsActive(GameObject go)
        {
            return go != null && go.activeInHierarchy;
        }

        private static IEnumerable<string> ButtonNames()
        {
            // "(Clone)" is dropped from the names, and repeats are folded in first-seen order:
            // three buttons named "Buy" give "Buy x3".
            List<string> names = Commands.ClickableButtons().Select(b => b.gameObject.name.Replace("(Clone)", "")).ToList();
            return names.Distinct().Select(n => names.Count(m => m == n) > 1 ? n + " x" + names.Count(m => m == n) : n);
        }
    }
}
