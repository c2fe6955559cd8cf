namespace ZenmeNia
{
    using System.Collections.Generic;

    /// <summary>
    /// The lockable items whose reward video is playing, so that a second tap does not start
    /// another; cleared when the player leaves the scene.
    /// </summary>
    public class ButtonStateData
    {
        public static ButtonStateData Instance { get; } = new ButtonStateData();

        private readonly HashSet<string> m_WatchingKeys = new HashSet<string>();

        /// <summary>False when the item's video is already playing.</summary>
        public bool StartWatching(string rvKey)
        {
            return m_WatchingKeys.Add(rvKey);
        }

        public void StopWatching(string rvKey)
        {
            m_WatchingKeys.Remove(rvKey);
        }

        public void Clear()
        {
            m_WatchingKeys.Clear();
        }
    }
}
