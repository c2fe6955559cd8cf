/*
 * Saved state record for the GLD part of the game, split into sections for version, unit
 * initialization, life cycle, timers, statistics, styling and level data. It is stored under the
 * name "gameGLDState". Clone makes a deep copy by a LitJson round trip, so only fields that
 * LitJson serializes survive the copy.
 */
using UnityEngine;
using TabTale;
using LitJson;
using System.Collections.Generic;
using ZenmeNia;

namespace Game.GLD
{
    public class GLDStateData : IStateData
    {
        #region Initialization
        /// <summary>
        /// Zero means no version was ever saved. GLDStateModel reads that as a new install.
        /// </summary>
        public int RecordVersion = 0;
        #endregion

        #region Unit initialization
        /// <summary>
        /// Keyed by unit type name. Only the presence of a key matters, and the value is always
        /// true.
        /// </summary>
        public Dictionary<string, bool> UnitInitDic = new Dictionary<string, bool>();
        #endregion

        #region LifeCycle
        public GLDLifeCycleRecordData LifeCycleRecordData = new GLDLifeCycleRecordData();
        #endregion

        #region Timer
        public Dictionary<string, TallenorTimerData> TimerDic = new Dictionary<string, TallenorTimerData>();
        #endregion

        #region Statistics
        public GLDStatisticsStateData StatisticsStateData = new GLDStatisticsStateData();
        #endregion

        #region Styling
        public GLDStylingRecordData StylingData = new GLDStylingRecordData();
        #endregion

        #region GLDLevelRecordData
        public GLDLevelRecordData LevelRecordData = new GLDLevelRecordData();
        #endregion

        #region Interface base
        public string GetStateName()
        {
            return "gameGLDState";
        }

        public string ToLogString()
        {
            return string.Format("{0}", GetStateName());
        }

        public IStateData Clone()
        {
            string jsonString = JsonMapper.ToJson(this);
            return JsonMapper.ToObject<GLDStateData>(jsonString);
        }
        #endregion
    }
}
