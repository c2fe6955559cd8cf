// The host side of the engine stand-in: what the player program (and the tests) use to run the game.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Host
    {
        /// <summary>Game time per frame: 1/32 s, exact in binary, so runs repeat.</summary>
        public const float FrameTime = 1f / 32f;

        /// <summary>Where Debug output and engine messages go.</summary>
        public static Action<string> Output = Console.WriteLine;

        public static bool QuitRequested => Engine.s_Quit;

        /// <summary>A fresh engine: no objects, scenes or time; device settings read again, saved prefs reread.</summary>
        public static void Reset()
        {
            Engine.Reset();
            DeviceSettings.Load();
            PlayerPrefs.Reset();
            ResetStatics?.Invoke();
        }

        /// <summary>Stand-ins with state of their own clear it here.</summary>
        internal static event Action ResetStatics;

        /// <summary>One entry of the scene table: build creates the scene's root objects and their values.</summary>
        public static void AddScene(int buildIndex, string name, Action build)
        {
            SceneManager.s_Table[buildIndex] = new SceneManager.TableEntry { Name = name, Build = build };
        }

        /// <summary>Marks an object of the scene table as content whose serialized references are all wired.</summary>
        public static GameObject SceneObject(string name, Transform parent = null)
        {
            GameObject go = new GameObject(name);
            go.m_PlaceholderDepth = 0;
            if (parent != null) go.transform.SetParent(parent, false);
            return go;
        }

        /// <summary>Runs after each frame, for the host to look at the game.</summary>
        public static event Action FrameEnded;

        public static void Frame()
        {
            Engine.Frame(FrameTime);
            FrameEnded?.Invoke();
        }

        /// <summary>Runs frames for the given game time, or until the game quits.</summary>
        public static void Run(float seconds)
        {
            for (int i = 0; i < Math.Round(seconds / FrameTime) && !QuitRequested; i++) Frame();
        }

        /// <summary>Runs an action at the start of the next frame, as a device callback would arrive.</summary>
        public static void Post(Action action)
        {
            Engine.s_Posted.Enqueue(action);
        }

        public static void PressKey(KeyCode key)
        {
            Input.Press(key);
        }

        /// <summary>A finger tap on the object, through the event system.</summary>
        public static void Tap(GameObject target)
        {
            EventSystems.PointerInput.Tap(target);
        }

        /// <summary>A finger drag from one object to another, through the event system.</summary>
        public static void Drag(GameObject source, GameObject target)
        {
            EventSystems.PointerInput.Drag(source, target);
        }

        public static IEnumerable<GameObject> ActiveObjects => Engine.AllGameObjects().Where(g => g.activeInHierarchy);
    }
}
