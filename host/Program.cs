/*
 * Parses the command-line options into environment variables or the random seed, then starts the
 * game. After that it feeds each console line to a Commands interpreter until input ends or a
 * command asks to stop. Game.Start sets the arrow layer's collision exclusions, registers both
 * scenes and loads the menu.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Host
{
    /// <summary>Sets the physics settings, registers the scenes and loads the first one, the menu.</summary>
    public static class Game
    {
        public static void Start()
        {
            // The project's physics settings: the towers' and strategic objects' detectors do not collide with arrows.
            int arrow = LayerMask.NameToLayer("Arrow");
            Physics.IgnoreLayerCollision(arrow, LayerMask.NameToLayer("TowerDetector"));
            Physics.IgnoreLayerCollision(arrow, LayerMask.NameToLayer("StrategicDetector"));
            // Registration comes before the first load, which asks for the menu by its name.
            SceneManager.RegisterScene(MenuScene.Name, MenuScene.Setup);
            SceneManager.RegisterScene(LevelScene.Name, LevelScene.Setup);
            SceneManager.LoadScene(MenuScene.Name);
            EngineLoop.Frames(1);
        }
    }

    public static class Program
    {
        const string Usage = "usage: dotnet run --project host [-- --data DIR] [--offline] [--ads fill|nofill|abort|error] [--seed N] [--screen WxH]";

        public static int Main(string[] args)
        {
            for (int i = 0; i < args.Length; i++)
            {
                // Options that take a value read the next argument and skip it with i++. For the
                // last argument there is no next one, so the value is null.
                string value = i + 1 < args.Length ? args[i + 1] : null;
                switch (args[i])
                {
                    case "--data": Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", value); i++; break;
                    case "--offline": Environment.SetEnvironmentVariable("INTERNET_REACHABLE", "0"); break;
                    case "--ads": Environment.SetEnvironmentVariable("ADS_FILL", value); i++; break;
                    case "--seed": UnityEngine.Random.InitState(int.Parse(value)); i++; break;
                    case "--screen":
                        // A value such as 800x600 is split at the x into width 800 and height 600.
                        string[] size = value.Split('x');
                        Environment.SetEnvironmentVariable("SCREEN_WIDTH", size[0]);
                        Environment.SetEnvironmentVariable("SCREEN_HEIGHT", size[1]);
                        i++;
                        break;
                    // Any unknown argument stops the program before the game starts: the usage
                    // goes to standard error and the exit code is 2.
                    default: Console.Error.WriteLine(Usage); return 2;
                }
            }
            Game.Start();
            var commands = new Commands(Console.Out);
            Console.WriteLine("Game started. Type 'help' for the commands.");
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                // When input is redirected, each non-blank line is echoed after a prompt, so the
                // output shows which command produced it.
                if (Console.IsInputRedirected && line.Trim().Length > 0) Console.WriteLine("> " + line);
                // The loop ends when Run returns false or when input ends and ReadLine gives null;
                // both cases return 0.
                if (!commands.Run(line)) break;
            }
            return 0;
        }
    }
}
