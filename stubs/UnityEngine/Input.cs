// Stand-in for Unity's Input: keys and touches come from the host (see Host).
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode
    {
        None = 0,
        Escape = 27,
    }

    /// <summary>A finger on the screen.</summary>
    public struct Touch
    {
        public int fingerId { get; internal set; }

        internal Vector2 m_Position;
    }

    public static class Input
    {
        private static readonly HashSet<KeyCode> s_Pressed = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> s_Down = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> s_Up = new HashSet<KeyCode>();
        internal static readonly List<Touch> s_Touches = new List<Touch>();

        public static bool multiTouchEnabled { get; set; } = true;

        public static bool GetKeyUp(KeyCode key) => s_Up.Contains(key);

        public static Touch GetTouch(int index) => s_Touches[index];

        /// <summary>The fingers now on the screen; the host's finger motions (see FingerGestures) set them.</summary>
        internal static void SetTouches(params Vector2[] positions)
        {
            s_Touches.Clear();
            for (int i = 0; i < positions.Length; i++) s_Touches.Add(new Touch { fingerId = i, m_Position = positions[i] });
        }

        /// <summary>A key pressed by the host goes down in the next frame and up in the one after.</summary>
        internal static void Press(KeyCode key)
        {
            s_Pressed.Add(key);
        }

        internal static void BeginFrame()
        {
            s_Up.Clear();
            s_Up.UnionWith(s_Down);
            s_Down.Clear();
            s_Down.UnionWith(s_Pressed);
            s_Pressed.Clear();
        }

        internal static void Reset()
        {
            s_Pressed.Clear();
            s_Down.Clear();
            s_Up.Clear();
            s_Touches.Clear();
            multiTouchEnabled = true;
        }
    }
}
