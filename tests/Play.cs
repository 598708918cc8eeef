// Test helpers: start games through host/ in a fresh save folder and play them with the host's
// commands, as a player would.
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Host;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    internal static class Play
    {
        public static Game NewGame(int seed = 1)
        {
            Engine.Log = TextWriter.Null;
            return Game.Start(Path.Combine(Path.GetTempPath(), "farm-tests", Guid.NewGuid().ToString("N")), seed);
        }

        /// <summary>
        /// Starts the game again on the same save folder, as a second launch of the app.
        /// </summary>
        public static Game Relaunch(int seed = 2)
        {
            return Game.Start(Application.persistentDataPath, seed);
        }

        public static string At(Vector3 p)
        {
            return p.x.ToString(System.Globalization.CultureInfo.InvariantCulture) + " " + p.y.ToString(System.Globalization.CultureInfo.InvariantCulture);
        }

        public static string Tap(this Game game, int x, int y)
        {
            return game.Execute("tap " + At(game.CellPosition(x, y)));
        }

        public static string Drag(this Game game, int x1, int y1, int x2, int y2)
        {
            return game.Execute("drag " + At(game.CellPosition(x1, y1)) + " " + At(game.CellPosition(x2, y2)));
        }

        /// <summary>
        /// Drags the scissors from their place over the given cell.
        /// </summary>
        public static string Cut(this Game game, int x, int y)
        {
            return game.Execute("drag " + At(game.ScissorsPosition()) + " " + At(game.CellPosition(x, y)));
        }

        public static string Wait(this Game game, float seconds)
        {
            return game.Execute("wait " + seconds.ToString(System.Globalization.CultureInfo.InvariantCulture));
        }

        public static string Click(this Game game, string button, int n = 1)
        {
            string output = game.Execute("click " + button + " " + n);
            Assert.DoesNotContain("error", output);
            return output;
        }

        /// <summary>
        /// The number, for "click Customer N", of the first customer whose order is ready.
        /// </summary>
        public static int ReadyCustomer(this Game game)
        {
            Match match = Regex.Match(game.Show(), @"Customer (\d+): [^\n]*, ready");
            return match.Success ? int.Parse(match.Groups[1].Value) : 0;
        }

        /// <summary>
        /// Shortcut to the given level and experience with a warehouse that fills any order, then
        /// cuts the pot at (10, 4), which marks the orders ready, and serves the first ready one.
        /// </summary>
        public static void ServeOrderAt(this Game game, int level, int exp)
        {
            ResourceLoader.Player.Level = level;
            ResourceLoader.Player.Exp = exp;
            foreach (string type in ResourceLoader.SupplyCounts.Keys.ToList())
            {
                ResourceLoader.SupplyCounts[type] = 999;
            }
            game.Wait(21);
            game.Cut(10, 4);
            game.Click("Customer", game.ReadyCustomer());
            game.Wait(1);
        }

        public static Flower PotAt(this Game game, int x, int y)
        {
            return (Flower)game.CellAt(x, y).GetObj();
        }

        /// <summary>
        /// Plays the tutorial from a new game through the first seed, the cut and the tutorial
        /// order, up to step 4_1 (the second seed), which shows 5 s later.
        /// </summary>
        public static Game TutorialToSecondSeed()
        {
            Game game = NewGame();
            game.Click("Tutor1_1");
            game.Click("Seed1");
            game.Click("Tutor1_3");
            game.Click("Tutor2_1");
            game.Wait(11);
            game.Cut(10, 4);
            game.Click("Tutor3_1");
            game.Click("Tutor3_2");
            game.Wait(1);
            game.Click("Tutor3_3");
            return game;
        }

        /// <summary>
        /// Plays the tutorial from a new game to its end: the first seed, the cut, the tutorial
        /// order, the second seed, the merge, a second order for the level up, the last steps; from
        /// the second seed on, in the given game.
        /// </summary>
        public static Game FinishedTutorial(Game game = null)
        {
            game = game ?? TutorialToSecondSeed();
            game.Wait(6);
            game.Click("Seed1");
            game.Click("Tutor4_2");
            game.Drag(9, 4, 10, 4);
            game.Click("Tutor4_4");
            while (game.ReadyCustomer() == 0)
            {
                game.Wait(21);
                game.Cut(10, 4);
            }
            game.Click("Customer", game.ReadyCustomer());
            game.Wait(1);
            game.Click("LevelUpClose");
            game.Click("Tutor5_1");
            game.Click("Tutor5_2");
            Assert.True(TutorialController.Instance.isTutorComplete());
            return game;
        }
    }
}
