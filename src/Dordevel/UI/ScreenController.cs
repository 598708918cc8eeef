using System.Collections.Generic;
using UnityEngine;

namespace Dordevel.UI
{
    /// <summary>
    /// Shows screens by type and keeps them in a stack: the last shown is on top, and GoBack
    /// closes it. The back key goes to the top screen's OnBackPressed.
    /// </summary>
    public class ScreenController : MonoBehaviour
    {
        private static ScreenLocator locator = new ScreenLocator("Screens");
        private static readonly List<IScreen> screens = new List<IScreen>();

        /// <summary>
        /// A new scene's controller forgets the screens of the scene loaded before.
        /// </summary>
        private void Awake()
        {
            locator = new ScreenLocator("Screens");
            screens.Clear();
        }

        private void Update()
        {
            if (Input.GetKeyDown(KeyCode.Escape) && screens.Count > 0)
            {
                screens[screens.Count - 1].OnBackPressed();
            }
        }

        /// <summary>
        /// A popup opens over the current screen; any other screen hides it. Showing the screen
        /// already on top shows it again with the new args.
        /// </summary>
        public static void Show<T>(object[] args) where T : IScreen
        {
            // Screens destroyed with an earlier scene compare equal to null.
            screens.RemoveAll(item => (item as MonoBehaviour) == null);
            var screen = locator.FindScreenOfType<T>();

            if (screens.Count > 0 && screens[screens.Count - 1] == screen)
            {
                screen.Show(args);
                return;
            }

            if (!screen.IsPopup() && screens.Count > 0)
            {
                screens[screens.Count - 1].Hide();
            }

            screens.Add(screen);
            screen.Show(args);
        }

        /// <summary>
        /// Hides the top screen and returns to the one below it.
        /// </summary>
        public static void GoBack()
        {
            screens.RemoveAll(item => (item as MonoBehaviour) == null);
            if (screens.Count == 0)
            {
                return;
            }

            var top = screens[screens.Count - 1];
            screens.RemoveAt(screens.Count - 1);
            top.Hide();

            if (screens.Count > 0)
            {
                screens[screens.Count - 1].Return();
            }
        }
    }
}
