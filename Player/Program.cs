using System;
using System.IO;
using UnityEngine;

namespace Player
{
    /// <summary>
    /// The start: `dotnet run --project Player [-- --data DIR --seed N --platform Android]` loads "Splash"
    /// and then reads one command a line from standard input until `quit` or the end of input.
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            string data = Path.Combine(Environment.CurrentDirectory, "player-data");
            int seed = 0;
            var platform = RuntimePlatform.LinuxPlayer;
            for (int i = 0; i + 1 < args.Length; i += 2)
            {
                switch (args[i])
                {
                    case "--data": data = Path.GetFullPath(args[i + 1]); break;
                    case "--seed": seed = int.Parse(args[i + 1]); break;
                    case "--platform": platform = Enum.Parse<RuntimePlatform>(args[i + 1], true); break;
                    default: Console.Error.WriteLine("unknown option " + args[i]); return 2;
                }
            }

            var game = new Game(data, seed, platform);
            string line;
            while (!game.Ended && (line = Console.ReadLine()) != null)
            {
                var output = game.Execute(line);
                if (output.Length > 0) Console.Write(output);
            }
            return 0;
        }
    }
}
