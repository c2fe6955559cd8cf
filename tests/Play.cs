using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Game.Contest;
using Game.GLD;
using Game.Role;
using LitJson;
using UnityEngine;
using Xunit;
using ZenmeNia;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
    /// <summary>Boots the game as the player does, in a fresh data folder, and keeps what it prints.</summary>
    internal static class Play
    {
        public static readonly List<string> Log = new List<string>();

        public static void Boot(bool expansionFileInstalled = true, string dataFolder = null)
        {
            Environment.SetEnvironmentVariable("GAME_DATA", dataFolder ?? NewDataFolder());
            Log.Clear();
            Host.Output = Log.Add;
            TallenorGlobalData.m_GamePlayIsStarted = false;
            Player.Program.Boot(expansionFileInstalled);
        }

        public static string NewDataFolder() => Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));

        /// <summary>Boots to the cover page and lets its loading bar finish; the intro step done first when asked.</summary>
        public static void BootToCoverPage(bool introDone = true, string dataFolder = null)
        {
            Boot(dataFolder: dataFolder);
            while (!SceneLoaded(1, "CoverPage")) Host.Frame();
            if (introDone) TallenorRoot.GetInstance<GLDControl>().FTUEUnit.CompleteStep(GLDFTUEStepId.Intro);
            Host.Run(2f);
        }

        /// <summary>Boots to the cover page, runs setUp there and enters the map; its sub-flows end and the camera is free.</summary>
        public static void BootToMap(Action setUp = null)
        {
            BootToCoverPage();
            setUp?.Invoke();
            Player.Program.Execute("tap CoverPage_Start");
            Host.Run(6f);
        }

        /// <summary>Boots to the map (setUp run on the cover page) and taps the NPC of an entrance; its scene's station has come in.</summary>
        public static void EnterFromMap(string npc, Action setUp = null)
        {
            BootToMap(setUp);
            Player.Program.Execute("tap " + npc);
            Host.Run(6f);
        }

        /// <summary>The profile as saved in the data folder.</summary>
        public static GameRoleData Saved() => JsonMapper.ToObject<GameRoleData>(File.ReadAllText(Path.Combine(Application.persistentDataPath, "GameRoleData.json")));

        /// <summary>Frames until done, within a minute of game time.</summary>
        public static void RunUntil(Func<bool> done)
        {
            while (!done() && Time.unscaledTime < 60f) Host.Frame();
        }

        /// <summary>Fresh static dance and contest signals: the objects of an earlier boot went without their OnDestroy, so without removing their listeners.</summary>
        public static void NewStaticSignals()
        {
            foreach (FieldInfo field in typeof(DrawSignals).GetFields().Concat(typeof(ContestSignals).GetFields()))
            {
                field.SetValue(null, Activator.CreateInstance(field.FieldType));
            }
        }

        /// <summary>Sets a private field of the component, as a scene file would.</summary>
        public static void Set(object component, string field, object value)
        {
            component.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(component, value);
        }

        public static GameObject Find(string name) => Host.ActiveObjects.FirstOrDefault(g => g.name == name);

        public static bool SceneLoaded(int index, string name) => SceneLoads(index, name) > 0;

        /// <summary>How often the scene has been loaded, as the player reports it.</summary>
        public static int SceneLoads(int index, string name) => Log.Count(line => line == "[scene] " + index + " " + name + " loaded");
    }
}
