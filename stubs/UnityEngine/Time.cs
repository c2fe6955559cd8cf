// Stand-in for Unity's Time: simulated, advanced by the engine loop by a fixed step.
namespace UnityEngine
{
    public static class Time
    {
        private static float s_TimeScale = 1f;

        /// <summary>Scaled game time since the start, in seconds.</summary>
        internal static float time { get; private set; }

        public static float deltaTime { get; private set; }

        public static float unscaledTime { get; private set; }

        public static int frameCount { get; private set; }

        public static float timeScale
        {
            get { return s_TimeScale; }
            set { s_TimeScale = value < 0f ? 0f : value; }
        }

        internal static void Advance(float step)
        {
            frameCount++;
            deltaTime = step * s_TimeScale;
            time += deltaTime;
            unscaledTime += step;
        }

        internal static void Reset()
        {
            s_TimeScale = 1f;
            time = deltaTime = unscaledTime = 0f;
            frameCount = 0;
        }
    }
}
