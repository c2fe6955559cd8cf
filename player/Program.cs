using System;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Player
{
    /// <summary>
    /// The start: plays the engine's part. It loads scene 0, runs the game on game time, and then
    /// reads typed lines, each followed by one second of game time; end of input quits.
    /// </summary>
    public static class Program
    {
        /// <summary>Game time run after loading scene 0, before the first typed line.</summary>
        public const float BootSeconds = 3f;

        public static void Main()
        {
            Boot(true);
            Host.Run(BootSeconds);
            string line;
            while (!Host.QuitRequested && (line = Console.ReadLine()) != null)
            {
                Execute(line);
            }
            Application.Quit();
        }

        /// <summary>A fresh engine with the scene table, scene 0 asked for; the store's expansion file installed or not.</summary>
        public static void Boot(bool expansionFileInstalled)
        {
            Host.Reset();
            if (expansionFileInstalled)
            {
                Directory.CreateDirectory(Path.GetDirectoryName(DeviceSettings.MainExpansionFile));
                File.WriteAllBytes(DeviceSettings.MainExpansionFile, new byte[0]);
            }
            SceneTable.Register();
            SceneManager.LoadScene(0);
        }

        /// <summary>One typed line: tap NAME, drag NAME TARGET, draw SHAPE, back, wait SECONDS or quit.</summary>
        public static void Execute(string line)
        {
            string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0) return;
            switch (words[0])
            {
                case "back":
                    Host.PressKey(KeyCode.Escape);
                    break;
                case "wait":
                    Host.Run(float.Parse(words[1], System.Globalization.CultureInfo.InvariantCulture));
                    break;
                case "quit":
                    Application.Quit();
                    return;
                default:
                    Console.WriteLine("unknown command: " + line);
                    return;
            }
            Host.Run(1f);
        }
    }
}
