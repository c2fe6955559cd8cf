/*
 * Stores the player's level and season in the saved LevelRecordData, together with the previous
 * level, the highest level reached and the pending end-of-show steps. Levels run from 1 to 15
 * within a season. Leveling past 15 starts level 1 of the next season. LevelUp and ResetSeason
 * mark every end-show step as pending, and callers clear them one by one through
 * CompleteEndShowFlow. While the Season step is pending, DisplayLevelData keeps showing the
 * previous level.
 */
using System;
using UnityEngine;

namespace Game.GLD
{
    [System.Serializable]
    public class GLDLevelRecordData
    {
        public GLDLevelData CurrLevel;
        public GLDLevelData LastLevel;
        /// <summary>
        /// SetLevel raises this and never lowers it. Moving to a new season resets the current
        /// level to 1 but leaves MaxLevel as it is.
        /// </summary>
        public int MaxLevel = 1;
        public GLDLevelEndShowFlowType PendingEndShowFlowType;
        
        public override string ToString()
        {
            return string.Format("CurrLevel: [{0}], LastLevel: [{1}], MaxLevel: {2}",
                CurrLevel, LastLevel, MaxLevel);
        }
    }

    [System.Serializable]
    public struct GLDLevelData
    {
        public int Level;
        public int Season;
        
        public override string ToString()
        {
            return string.Format("Level: {0}, Season: {1}", Level, Season);
        }
    }
    
    public class GLDLevelUnit : GLDControlUnitBase
    {
        private const int SEASON_MAX_LEVEL = 15;

        protected override string StateKey
        {
            get { return "GLDLevelUnit"; }
        }

        protected override void InitConfig()
        {
        }

        protected override void InitState()
        {
            InitLevelData();
        }

        private void InitLevelData()
        {
            // Current and last start equal, so no level or season change is reported on a fresh
            // state.
            GLDLevelData levelData = new GLDLevelData() { Level = 1, Season = 1 };
            GLDStateModel.LevelRecordData = new GLDLevelRecordData()
            {
                CurrLevel = levelData,
                LastLevel = levelData,
                MaxLevel = levelData.Level
            };
        }

        public GLDLevelData CurrLevelData
        {
            get { return GLDStateModel.LevelRecordData.CurrLevel; }
        }

        public GLDLevelData LastLevelData
        {
            get { return GLDStateModel.LevelRecordData.LastLevel; }
        }
        
        public GLDLevelData DisplayLevelData
        {
            get
            {
                GLDLevelRecordData levelRecordData = GLDStateModel.LevelRecordData;
                // During a season change, this keeps showing the level the season ended on until
                // the Season step is completed.
                return IsEndShowFlowPending(levelRecordData, GLDLevelEndShowFlowType.Season) ?
                    levelRecordData.LastLevel : levelRecordData.CurrLevel;
            }
        }

        public int CurrLevel
        {
            get { return GLDStateModel.LevelRecordData.CurrLevel.Level; }
            // Setting the level through this property neither saves state nor marks any end-show
            // step as pending.
            set { SetLevel(GLDStateModel.LevelRecordData, value); }
        }

        public int CurrSeason
        {
            get { return GLDStateModel.LevelRecordData.CurrLevel.Season; }
        }
        
        public int ReachedMaxLevel
        {
            // Buying AllMoves reports the top level of a season, whatever progress has been made.
            get { return Owner.StoreControl.IsPurchased(TallenorStoreID.AllMoves) ? SEASON_MAX_LEVEL : GLDStateModel.LevelRecordData.MaxLevel; }
        }

        public bool IsLevelUpped
        {
            get
            {
                GLDLevelRecordData levelRecordData = GLDStateModel.LevelRecordData;
                // A season increase counts as leveling up even though the level number drops. For
                // example, level 15 of season 1 moving to level 1 of season 2 gives true.
                return levelRecordData.CurrLevel.Level > levelRecordData.LastLevel.Level ||
                    levelRecordData.CurrLevel.Season > levelRecordData.LastLevel.Season;
            }
        }

        public bool IsLevelChanged
        {
            get
            {
                GLDLevelRecordData levelRecordData = GLDStateModel.LevelRecordData;
                return levelRecordData.CurrLevel.Level != levelRecordData.LastLevel.Level;
            }
        }

        public bool IsSeasonChanged
        {
            get
            {
                GLDLevelRecordData levelRecordData = GLDStateModel.LevelRecordData;
                return levelRecordData.CurrLevel.Season != levelRecordData.LastLevel.Season;
            }
        }

        public void CancelLevelChange()
        {
            GLDLevelRecordData levelRecordData = GLDStateModel.LevelRecordData;
            // Once last equals current, IsLevelUpped, IsLevelChanged and IsSeasonChanged all
            // return false.
            levelRecordData.LastLevel = levelRecordData.CurrLevel;
            Owner.SaveState();
        }

        public void LevelUp()
        {
            GLDLevelRecordData levelRecordData = GLDStateModel.LevelRecordData;
            // For example, level 14 becomes 15 in the same season, while level 15 becomes level 1
            // of the next season.
            if (levelRecordData.CurrLevel.Level < SEASON_MAX_LEVEL)
            {
                SetLevel(levelRecordData, levelRecordData.CurrLevel.Level + 1);
            }
            else
            {
                SeasonUp(levelRecordData);
            }

            // Replaces whatever steps were pending before rather than adding to them.
            PendEndShowFlow(levelRecordData, GLDLevelEndShowFlowType.All);
            
            Owner.SaveState();
        }

        public void ResetSeason()
        {
            GLDLevelRecordData levelRecordData = GLDStateModel.LevelRecordData;
            SeasonUp(levelRecordData);

            PendEndShowFlow(levelRecordData, GLDLevelEndShowFlowType.All);
            
            Owner.SaveState();
        }

        private void SeasonUp(GLDLevelRecordData levelRecordData)
        {
            levelRecordData.LastLevel = levelRecordData.CurrLevel;
            // CurrLevel is changed in place; this works because levelRecordData is a class and
            // CurrLevel is a field.
            levelRecordData.CurrLevel.Level = 1;
            levelRecordData.CurrLevel.Season++;
        }

        private void SetLevel(GLDLevelRecordData levelRecordData, int level)
        {
            levelRecordData.LastLevel = levelRecordData.CurrLevel;
            // Out-of-range values are clamped, so 20 becomes 15 and 0 becomes 1.
            levelRecordData.CurrLevel.Level = Mathf.Clamp(level, 1, SEASON_MAX_LEVEL);
            if (levelRecordData.MaxLevel < levelRecordData.CurrLevel.Level)
            {
                levelRecordData.MaxLevel = levelRecordData.CurrLevel.Level;
            }
        }

        private void PendEndShowFlow(GLDLevelRecordData levelRecordData, GLDLevelEndShowFlowType flowType)
        {
            levelRecordData.PendingEndShowFlowType = flowType;
        }

        private bool IsEndShowFlowPending(GLDLevelRecordData levelRecordData, GLDLevelEndShowFlowType flowType)
        {
            // True when any bit of flowType is pending.
            return (levelRecordData.PendingEndShowFlowType & flowType) != 0;

        }

        /// <summary>
        /// Clears only the requested bits. For example, completing Season while All is pending
        /// leaves the other steps pending. It returns false when none of those bits were pending.
        /// </summary>
        public bool CompleteEndShowFlow(GLDLevelRecordData levelRecordData, GLDLevelEndShowFlowType flowType)
        {
            if ((levelRecordData.PendingEndShowFlowType & flowType) == 0)
            {
                return false;
            }
            levelRecordData.PendingEndShowFlowType &= ~flowType;
            return true;
        }

        public bool IsEndShowFlowPending(GLDLevelEndShowFlowType flowType)
        {
            return IsEndShowFlowPending(GLDStateModel.LevelRecordData, flowType);
        }

        public void CompleteEndShowFlow(GLDLevelEndShowFlowType flowType)
        {
            // State is saved only when a pending step was actually cleared.
            if (CompleteEndShowFlow(GLDStateModel.LevelRecordData, flowType))
            {
                Owner.SaveState();
            }
        }
    }
}
