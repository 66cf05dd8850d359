using System;
using UnityEngine;

namespace Player
{
    /// <summary>
    /// The start: builds the game scene (with a debug-key tool if asked: --tool migration|sendgrid|parsetest)
    /// and plays it from the commands on standard input. Settings: GAME_DATA_DIR (the device's data folder),
    /// PARSE_DATA_FILE (the game server's seed), STACKMOB_PORT / STACKMOB_URL (the migration tool's server).
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            string tool = null;
            for (int i = 0; i < args.Length; i++)
            {
                if (args[i] == "--tool" && i + 1 < args.Length && Array.IndexOf(new[] { "migration", "sendgrid", "parsetest" }, args[i + 1]) >= 0)
                    tool = args[++i];
                else
                {
                    Console.Error.WriteLine("usage: player [--tool migration|sendgrid|parsetest]");
                    return 2;
                }
            }

            // Log lines are printed with the rest of what changed.
            StandInEngine.Quiet = true;
            // The game server's seed: the stand-in's own unless PARSE_DATA_FILE names another.
            var seed = Environment.GetEnvironmentVariable("PARSE_DATA_FILE");
            if (!string.IsNullOrEmpty(seed)) Parse.ParseServer.DataFile = seed;
            Parse.ParseServer.Reset();
            var session = new Session(GameScene.Build(tool), Console.Out);
            session.Do("show");
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                Console.WriteLine("> " + line);
                if (!session.Do(line)) break;
            }
            if (tool == "migration") StackMob.StackMobServer.Stop();
            return 0;
        }
    }
}
