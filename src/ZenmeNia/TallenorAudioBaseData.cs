namespace ZenmeNia
{
    using System.Collections.Generic;
    using Game;

    /// <summary>
    /// The id-to-name table behind TallenorAudio.PlaySound(TallenorAudioID). Subclasses fill it in
    /// InitAudioDatas with AddAudioData.
    /// </summary>
    public abstract class TallenorAudioBaseData : ITallenorAudioData
    {
        private readonly Dictionary<TallenorAudioID, string> m_AudioNames = new Dictionary<TallenorAudioID, string>();

        public virtual void InitAudioDatas()
        {
        }

        /// <summary>
        /// Null for an id with no name, so None and unregistered ids play nothing.
        /// </summary>
        public string GetAudioName(TallenorAudioID audioId)
        {
            string audioName;
            return m_AudioNames.TryGetValue(audioId, out audioName) ? audioName : null;
        }

        /// <summary>
        /// A later call for the same id replaces the earlier name.
        /// </summary>
        protected void AddAudioData(TallenorAudioID audioId, string audioName)
        {
            m_AudioNames[audioId] = audioName;
        }
    }
}
