namespace Game
{
    using UnityEngine;
    using ZenmeNia;

    /// <summary>
    /// The game's record of what it reports to Game Center: the last value of each user data key
    /// and how often each role behaviour happened, kept in PlayerPrefs and handed on to the
    /// service.
    /// </summary>
    public class GameCenterData
    {
        public static GameCenterData Instance { get; } = new GameCenterData();

        public void AddUserData(string key, int value)
        {
            PlayerPrefs.SetInt(key, value);
            PlayerPrefs.Save();
            TallenorGcGpgsService.Instance.Report(key, value);
        }

        /// <summary>Counts one more time the behaviour happened and reports the count.</summary>
        public void AddRoleBehavior(string key)
        {
            int count = PlayerPrefs.GetInt(key) + 1;
            PlayerPrefs.SetInt(key, count);
            PlayerPrefs.Save();
            TallenorGcGpgsService.Instance.Report(key, count);
        }
    }
}
