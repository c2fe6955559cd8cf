// Stand-in for Unity's Application, SystemInfo, Screen and PlayerPrefs on the Android device of DeviceSettings.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        IPhonePlayer = 8,
        Android = 11,
    }

    public enum SystemLanguage
    {
        Chinese,
        ChineseSimplified,
        ChineseTraditional,
        English,
        French,
        German,
        Italian,
        Japanese,
        Korean,
        Portuguese,
        Russian,
        Spanish,
    }

    public static class Application
    {
        internal const string identifier = "com.example.game";
        internal const int versionCode = 1;

        public static RuntimePlatform platform => RuntimePlatform.Android;

        /// <summary>The game runs only in the player, never in an editor.</summary>
        public static bool isPlaying => true;

        public static bool isEditor => false;

        public static SystemLanguage systemLanguage => DeviceSettings.Language;

        public static string persistentDataPath => Folder("persistent");

        public static string temporaryCachePath => Folder("cache");

        private static string Folder(string name)
        {
            string path = Path.Combine(DeviceSettings.DataFolder, name);
            Directory.CreateDirectory(path);
            return path;
        }

        /// <summary>
        /// Unlike Unity's Quit, this ends nothing: it sends OnApplicationQuit once, saves
        /// PlayerPrefs, and returns at once on later calls.
        /// </summary>
        public static void Quit()
        {
            if (Engine.s_Quit) return;
            Engine.s_Quit = true;
            Engine.SendToAll("OnApplicationQuit");
            PlayerPrefs.Save();
        }
    }

    public static class SystemInfo
    {
        /// <summary>As Unity reports it, e.g. "Android OS 9 / API-28".</summary>
        public static string operatingSystem
        {
            get
            {
                int sdk = DeviceSettings.Sdk;
                string release = sdk >= 28 ? (sdk - 19).ToString() : sdk >= 26 ? "8." + (sdk - 26) : sdk >= 24 ? "7." + (sdk - 24) : sdk == 23 ? "6.0" : "5." + (sdk - 21);
                return "Android OS " + release + " / API-" + sdk;
            }
        }
    }

    public static class Screen
    {
        public static int width => DeviceSettings.ScreenWidth;

        public static int height => DeviceSettings.ScreenHeight;
    }

    /// <summary>Kept in a file in the data folder, read on first use.</summary>
    public static class PlayerPrefs
    {
        /// <summary>
        /// Only int values are kept; Unity's PlayerPrefs also stores floats and strings.
        /// </summary>
        private static Dictionary<string, int> s_Ints;

        private static string FilePath => Path.Combine(DeviceSettings.DataFolder, "playerprefs.json");

        private static Dictionary<string, int> Ints
        {
            get
            {
                if (s_Ints == null)
                {
                    s_Ints = File.Exists(FilePath)
                        ? JsonSerializer.Deserialize<Dictionary<string, int>>(File.ReadAllText(FilePath))
                        : new Dictionary<string, int>();
                }
                return s_Ints;
            }
        }

        public static bool HasKey(string key) => Ints.ContainsKey(key);

        public static int GetInt(string key, int defaultValue = 0) => Ints.TryGetValue(key, out int value) ? value : defaultValue;

        public static void SetInt(string key, int value)
        {
            Ints[key] = value;
        }

        public static void Save()
        {
            Directory.CreateDirectory(DeviceSettings.DataFolder);
            File.WriteAllText(FilePath, JsonSerializer.Serialize(Ints));
        }

        internal static void Reset()
        {
            s_Ints = null;
        }
    }
}
