// Host program: boots the game as Unity would (prefabs, scenes "splash" and "game", frames) and
// runs the text commands; the public API the tests use in-process.
using System;
using System.IO;
using Dordevel.UI;
using UnityEngine;
using UnityEngine.SceneManagement;
using Object = UnityEngine.Object;

namespace Host
{
    /// <summary>
    /// Instances are created only by Start, which also stores the newest one in Current.
    /// </summary>
    public sealed class Game
    {
        /// <summary>
        /// Frame budget for booting: if no GameController appears within 300 frames, Start throws.
        /// </summary>
        private const int MaxBootFrames = 300;

        private readonly Commands commands;

        private Game()
        {
            commands = new Commands(this);
        }

        public static Game Current { get; private set; }

        public bool Finished
        {
            // True after the "quit" command or once the engine reports a quit request.
            get { return commands.QuitAsked || Engine.QuitRequested; }
        }

        /// <summary>
        /// Static state and the engine are reset first, so a repeated Start in the same process
        /// begins fresh. The save folder is created and set as persistentDataPath before any scene
        /// loads. Without a seed, Random is left as it is.
        /// </summary>
        public static Game Start(string saveFolder, int? seed = null)
        {
            StaticState.Reset();
            Engine.Reset();
            Directory.CreateDirectory(saveFolder);
            Application.persistentDataPath = Path.GetFullPath(saveFolder);
            if (seed.HasValue)
            {
                UnityEngine.Random.InitState(seed.Value);
            }
            Prefabs prefabs = Prefabs.Create();
            Engine.RegisterScene("splash", SplashScene);
            // The prefabs are created once and captured for every load of "game".
            Engine.RegisterScene("game", () => new GameScene(prefabs).Create());
            SceneManager.LoadScene("splash");
            // Steps frames until a GameController exists or the budget runs out; the check after
            // the loop tells those two outcomes apart.
            for (int i = 0; i < MaxBootFrames && Object.FindObjectOfType<GameController>() == null; i++)
            {
                Engine.Frame();
            }
            if (Object.FindObjectOfType<GameController>() == null)
            {
                throw new InvalidOperationException("the game scene did not load");
            }
            Current = new Game();
            Current.Settle();
            return Current;
        }

        private static void SplashScene()
        {
            Build.Obj("SplashLoader", null).AddComponent<SplashLoader>();
        }

        /// <summary>
        /// Any exception a command throws becomes an "error: message" line in the returned text
        /// instead of propagating.
        /// </summary>
        public string Execute(string commandLine)
        {
            StringWriter output = new StringWriter();
            try
            {
                commands.Run(commandLine, output);
            }
            catch (Exception e)
            {
                output.WriteLine("error: " + e.Message);
            }
            return output.ToString();
        }

        public string Show()
        {
            return Execute("show");
        }

        public Cell CellAt(int x, int y)
        {
            // Cells are stored row-major, 21 per row: cell (2, 1) is index 1 * 21 + 2 = 23.
            return GridController.Instance.GetCellsToSave()[y * 21 + x];
        }

        public Vector3 CellPosition(int x, int y)
        {
            return CellAt(x, y).transform.position;
        }

        public Vector3 ScissorsPosition()
        {
            return Object.FindObjectOfType<ScissorsController>().transform.position;
        }

        public T Popup<T>() where T : AbstractPopup
        {
            return Object.FindObjectOfType<T>();
        }

        internal void Settle()
        {
            // Runs up to three frames and stops early once a quit is requested.
            for (int i = 0; i < 3 && !Engine.QuitRequested; i++)
            {
                Engine.Frame();
            }
        }
    }
}
