// Stand-in for the device under Unity: the settings a phone would give, read from environment variables.
using System;
using System.IO;

namespace UnityEngine
{
    /// <summary>
    /// GAME_DATA (data folder, default gamedata), GAME_SDK (Android API level, default 28),
    /// GAME_PERMISSION (granted or denied, default granted), GAME_ALERT (first, second or cancel,
    /// default first), GAME_SCREEN (WIDTHxHEIGHT, default 1080x1920), GAME_LANGUAGE (a SystemLanguage
    /// name, default English), GAME_BUILD (release or development, default release), GAME_PRIVACY
    /// (settings or links: whether the consent service offers its privacy settings, default settings).
    /// </summary>
    public static class DeviceSettings
    {
        public static string DataFolder;
        public static int Sdk;
        public static string PermissionAnswer;
        public static string AlertAnswer;
        public static int ScreenWidth;
        public static int ScreenHeight;
        public static SystemLanguage Language;
        public static bool DevelopmentBuild;
        public static bool PrivacySettingsOffered;

        /// <summary>Where the store puts the app's main expansion file.</summary>
        public static string MainExpansionFile => Path.Combine(DataFolder, "obb", "main." + Application.versionCode + "." + Application.identifier + ".obb");

        public static void Load()
        {
            DataFolder = Path.GetFullPath(Setting("GAME_DATA", "gamedata"));
            Sdk = int.Parse(Setting("GAME_SDK", "28"));
            PermissionAnswer = Setting("GAME_PERMISSION", "granted");
            AlertAnswer = Setting("GAME_ALERT", "first");
            string[] screen = Setting("GAME_SCREEN", "1080x1920").Split('x');
            ScreenWidth = int.Parse(screen[0]);
            ScreenHeight = int.Parse(screen[1]);
            Language = Enum.Parse<SystemLanguage>(Setting("GAME_LANGUAGE", "English"));
            DevelopmentBuild = Setting("GAME_BUILD", "release") == "development";
            PrivacySettingsOffered = Setting("GAME_PRIVACY", "settings") == "settings";
        }

        private static string Setting(string name, string fallback)
        {
            string value = Environment.GetEnvironmentVariable(name);
            return string.IsNullOrEmpty(value) ? fallback : value;
        }
    }
}
