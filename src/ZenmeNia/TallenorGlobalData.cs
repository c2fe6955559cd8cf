namespace ZenmeNia
{
    using Game;

    /// <summary>
    /// Data for the whole run, bound once by the start module: the scene the player is in and the
    /// one before it (None on a cold start).
    /// </summary>
    public class TallenorGlobalData
    {
        /// <summary>Set once the player has left the cover page for the game in this run.</summary>
        public static bool m_GamePlayIsStarted;

        public TallenorSceneID FrontSceneID { get; set; }

        public TallenorSceneID CurSceneID { get; set; }

        [PostConstruct]
        protected virtual void Init()
        {
        }

        /// <summary>Clears what reward videos unlocked for the scene being left.</summary>
        public virtual void ClearRvRelease()
        {
        }
    }
}
