using System;

namespace Player
{
    /// <summary>
    /// The start: loads Home (or the scene named as the first argument) and plays it with the
    /// commands read from standard input, one a line.
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            Console.OutputEncoding = System.Text.Encoding.UTF8;
            var game = new Game(args.Length > 0 ? args[0] : "Home");
            string line;
            while (!game.HasQuit && (line = Console.ReadLine()) != null)
            {
                game.Execute(line);
            }
            if (!game.HasQuit)
            {
                game.Execute("quit");
            }
            return 0;
        }
    }
}
