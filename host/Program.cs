// Host program: does Unity's part for the game's scripts. Builds the prefabs and scenes, runs frames
// and reads one command a line from standard input (tap, drag, click, back, wait, show, quit).
using System;
using System.Globalization;

namespace Host
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            if (args.Length < 1)
            {
                Console.Error.WriteLine("usage: Host SAVE_FOLDER [--seed N]");
                return 2;
            }
            int? seed = null;
            for (int i = 1; i + 1 < args.Length; i++)
            {
                if (args[i] == "--seed")
                {
                    seed = int.Parse(args[i + 1], CultureInfo.InvariantCulture);
                }
            }
            Game game = Game.Start(args[0], seed);
            string line;
            while (!game.Finished && (line = Console.ReadLine()) != null)
            {
                Console.Write(game.Execute(line));
                Console.Out.Flush();
            }
            return 0;
        }
    }
}
