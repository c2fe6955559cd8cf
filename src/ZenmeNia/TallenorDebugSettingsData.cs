namespace ZenmeNia
{
    /// <summary>Debug switches, all off unless set (by a debug tool or a test).</summary>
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
    }
}
