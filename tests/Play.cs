using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
    /// <summary>Boots the game as the player does, in a fresh data folder, and keeps what it prints.</summary>
    internal static class Play
    {
        public static readonly List<string> Log = new List<string>();

        public static void Boot(bool expansionFileInstalled = true)
        {
            Environment.SetEnvironmentVariable("GAME_DATA", Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N")));
            Log.Clear();
            Host.Output = Log.Add;
            Player.Program.Boot(expansionFileInstalled);
        }

        public static GameObject Find(string name) => Host.ActiveObjects.FirstOrDefault(g => g.name == name);

        public static bool SceneLoaded(int index, string name) => Log.Contains("[scene] " + index + " " + name + " loaded");
    }
}
