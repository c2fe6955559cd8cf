// Stand-in for Unity's Debug: messages go to the host's output.
using System;

namespace UnityEngine
{
    public static class Debug
    {
        /// <summary>True in a development build (DeviceSettings.DevelopmentBuild), false in a release build.</summary>
        public static bool isDebugBuild => DeviceSettings.DevelopmentBuild;

        public static void Log(object message)
        {
            Host.Output(message?.ToString() ?? "Null");
        }

        public static void LogWarning(object message)
        {
            Host.Output("Warning: " + message);
        }

        public static void LogError(object message)
        {
            Host.Output("Error: " + message);
        }

        public static void LogErrorFormat(string format, params object[] args)
        {
            LogError(string.Format(format, args));
        }

        public static void LogException(Exception exception)
        {
            Host.Output("Exception: " + exception);
        }
    }
}
