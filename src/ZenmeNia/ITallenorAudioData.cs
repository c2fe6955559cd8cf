namespace ZenmeNia
{
    using Game;
    using UnityEngine;

    /// <summary>
    /// Turns a numeric TallenorAudioID into an audio name string.
    /// </summary>
    public interface ITallenorAudioData
    {
        void InitAudioDatas();
        string GetAudioName(TallenorAudioID audioId);
    }
}
