/*
 * Wraps GLDStateData and exposes each section as a property. It also tracks which data version was
 * on disk before this launch. During ValidateInit, LoadVersion keeps the stored version in memory,
 * stamps the current VERSION into the data and saves it. IsNewInstalled and ShouldUpdated then
 * describe the old stored value for the rest of the session.
 */
using UnityEngine;
using TabTale;
using ZenmeNia;
using System.Collections.Generic;

namespace Game.GLD
{
    public class GLDStateModel : StateModel<GLDStateData>
    {
        #region Logic
        private const int VERSION = 1;
        private int _recordedVersion;

        protected override bool ValidateInit()
        {
            LoadVersion();
            return base.ValidateInit();
        }

        /// <summary>
        /// Example: a stored RecordVersion of 0 gives IsNewInstalled true and ShouldUpdated false.
        /// </summary>
        public bool IsNewInstalled { get { return _recordedVersion <= 0; } }
        /// <summary>
        /// With VERSION at 1, this is false for every stored value, because any value below 1
        /// already counts as a new install.
        /// </summary>
        public bool ShouldUpdated { get { return !IsNewInstalled && _recordedVersion < VERSION; } }

        /// <summary>
        /// Has to run before base validation, so the old version is kept before it is overwritten.
        /// Later reads of RecordVersion always see VERSION.
        /// </summary>
        void LoadVersion()
        {
            _recordedVersion = _data.RecordVersion;
            _data.RecordVersion = VERSION;
            Save();
        }

        public void SaveState()
        {
            Save();
        }
        #endregion

        #region LifeCycle
        public GLDLifeCycleRecordData LifeCycleRecordData { 
            get { return _data.LifeCycleRecordData; }
            set { _data.LifeCycleRecordData = value; }
        }
        #endregion

        #region Unit initialization
        public bool IsUnitInited(string typeName) { return _data.UnitInitDic.ContainsKey(typeName); }
        /// <summary>
        /// Adding a type name twice is ignored, so it can be called on every startup.
        /// </summary>
        public void SetUnitInited(string typeName)
        {
            if (IsUnitInited(typeName)) return;

            _data.UnitInitDic.Add(typeName, true);
        }
        #endregion

        #region Timer
        public Dictionary<string, TallenorTimerData> TimerDic { get { return _data.TimerDic; } }
        #endregion

        #region Statistics
        public GLDStatisticsStateData StatisticsStateData
        {
            get { return _data.StatisticsStateData; }
            set { _data.StatisticsStateData = value; }
        }
        #endregion

        #region Styling
        public GLDStylingRecordData StylingData { get { return _data.StylingData; } }
        #endregion

        #region GLDLevelRecordData
        public GLDLevelRecordData LevelRecordData {
            get { return _data.LevelRecordData; }
            set { _data.LevelRecordData = value; }
        }
        #endregion
    }
}
