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

        /// <summary>Runs frames for the given game time, or until the game quits or stop holds.</summary>
        public static void Run(float seconds, Func<bool> stop = null)
        {
            for (int i = 0; i < Math.Round(seconds / FrameTime) && !QuitRequested && (stop == null || !stop()); i++) Frame();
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

        /// <summary>
        /// A finger tap on the object: a world object (a collider, or nothing the event system
        /// handles, and no UI graphic) is tapped at its screen point through the main camera and
        /// recognised as a tap gesture; anything else goes through the event system.
        /// </summary>
        public static void Tap(GameObject target)
        {
            if (!IsWorld(target)) EventSystems.PointerInput.Tap(target);
            else if (Camera.main != null) Tap(WorldScreenPoint(target));
        }

        /// <summary>A finger tap at a screen point, recognised as a tap gesture.</summary>
        public static void Tap(Vector2 screenPosition)
        {
            FingerGestures.Tap(screenPosition);
        }

        /// <summary>A finger drag from one object to another: from a world object a drag gesture, else through the event system.</summary>
        public static void Drag(GameObject source, GameObject target)
        {
            if (!IsWorld(source)) EventSystems.PointerInput.Drag(source, target);
            else if (Camera.main != null) FingerGestures.Drag(WorldScreenPoint(source), IsWorld(target) ? WorldScreenPoint(target) : EventSystems.PointerInput.ScreenPoint(target));
        }

        /// <summary>Two fingers spread (factor above 1) or closed (below 1), recognised as a pinch gesture.</summary>
        public static void Pinch(float factor)
        {
            FingerGestures.Pinch(factor);
        }

        /// <summary>A finger drawing the shape's points in the screen's middle; false, drawing nothing, for a shape of fewer than two points.</summary>
        public static bool Draw(PointCloudGestureTemplate shape)
        {
            if (shape.Points.Count < 2) return false;
            FingerGestures.Draw(shape.Points);
            return true;
        }

        /// <summary>Types the value into the object's input field in the next frame.</summary>
        public static void Text(GameObject target, string value)
        {
            Post(() =>
            {
                UI.InputField field = target.GetComponent<UI.InputField>();
                if (field != null) field.Type(value);
            });
        }

        private static bool IsWorld(GameObject go)
        {
            return go.GetComponent<UI.Graphic>() == null && (go.GetComponent<Collider>() != null || go.GetComponentInParent<EventSystems.IEventSystemHandler>() == null);
        }

        /// <summary>Where the main camera shows the object: its collider's centre, else its position.</summary>
        private static Vector2 WorldScreenPoint(GameObject go)
        {
            Collider collider = go.GetComponent<Collider>();
            return Camera.main.WorldToScreenPoint(collider != null ? collider.bounds.center : go.transform.position);
        }

        public static IEnumerable<GameObject> ActiveObjects => Engine.AllGameObjects().Where(g => g.activeInHierarchy);
    }
}
