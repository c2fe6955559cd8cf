namespace ZenmeNia
{
    using UnityEngine;

    /// <summary>Debug switches, read at start: all on in a development build, all off in a release build.</summary>
    public class TallenorDebugSettingsData
    {
        private static TallenorDebugSettingsData _instance;

        public static TallenorDebugSettingsData Instance
        {
            get { return _instance ?? (_instance = new TallenorDebugSettingsData()); }
        }

        /// <summary>Shows the debug-only objects and buttons.</summary>
        public bool IsGodModeEnabled { get; set; }

        /// <summary>Offers a debug popup that can skip the rewarded video of a locked item.</summary>
        public bool IsSkipRVPopupEnabled { get; set; }

        /// <summary>Sets every switch from the build; the start module calls it once per run.</summary>
        public static void Load()
        {
            _instance = new TallenorDebugSettingsData
            {
                IsGodModeEnabled = Debug.isDebugBuild,
                IsSkipRVPopupEnabled = Debug.isDebugBuild,
            };
        }
    }
}
