/*
 * Exposes the statistics operations of GLDStateModel.StatisticsStateData to the game and writes
 * state through Owner.SaveState after changes. Count and difference-count mutators save on every
 * call. Flag and value mutators save only when the data reports that something changed. Read
 * methods forward without saving, and the unit has no config or state of its own to set up.
 */
using ZenmeNia;
using UnityEngine;

namespace Game.GLD
{
    public class GLDStatisticsUnit : GLDControlUnitBase
    {
        protected override string StateKey
        {
            get { return "GLDStatisticsUnit"; }
        }

        protected override void InitConfig()
        {
            
        }

        protected override void InitState()
        {
            
        }

        
        /// <summary>
        /// Saves on every call, since each increase always changes the stored count.
        /// </summary>
        public void IncreaseCount(GLDStatisticsCountType countType)
        {
            GLDStateModel.StatisticsStateData.IncreaseCount(countType);
            Owner.SaveState();
        }
        
        public int GetCount(GLDStatisticsCountType countType)
        {
            return GLDStateModel.StatisticsStateData.GetCount(countType);
        }
        
        /// <summary>
        /// Saves even when the type had no counter and nothing was reset.
        /// </summary>
        public void CleanCount(GLDStatisticsCountType countType)
        {
            GLDStateModel.StatisticsStateData.CleanCount(countType);
            Owner.SaveState();
        }


        public GLDStatisticsFlagType FlagTypes
        { 
            get { return GLDStateModel.StatisticsStateData.FlagTypes; }
        }

        /// <summary>
        /// CompleteFlag returns false when all the bits were already set; that case returns early,
        /// so no save is made.
        /// </summary>
        public void CompleteFlag(GLDStatisticsFlagType flagType)
        {
            var isSuccess = GLDStateModel.StatisticsStateData.CompleteFlag(flagType);
            if (!isSuccess)
            {
                return;
            }
            
            Owner.SaveState();
        }
        
        /// <summary>
        /// Skips the save when none of the bits was set, since nothing was cleared.
        /// </summary>
        public void CleanFlag(GLDStatisticsFlagType flagType)
        {
            var isSuccess = GLDStateModel.StatisticsStateData.CleanFlag(flagType);
            if (!isSuccess)
            {
                return;
            }
            
            Owner.SaveState();
        }
        
        public bool IsFlagCompleted(GLDStatisticsFlagType flagType)
        {
            return GLDStateModel.StatisticsStateData.IsFlagCompleted(flagType);
        }
        
        public bool IsFlagTouched(GLDStatisticsFlagType flagType)
        {
            return GLDStateModel.StatisticsStateData.IsFlagTouched(flagType);
        }
        
        public GLDStatisticsFlagType GetFlagState(GLDStatisticsFlagType flagType)
        {
            return GLDStateModel.StatisticsStateData.GetFlagState(flagType);
        }


        /// <summary>
        /// Skips the save when the new value equals the stored one.
        /// </summary>
        public void SetValue(GLDStatisticsValueType valueType, int value)
        {
            var isSuccess = GLDStateModel.StatisticsStateData.SetValue(valueType, value);
            if (!isSuccess)
            {
                return;
            }
            
            Owner.SaveState();
        }
        
        public int GetValue(GLDStatisticsValueType valueType)
        {
            return GLDStateModel.StatisticsStateData.GetValue(valueType);
        }


        /// <summary>
        /// Saves even when differenceId was already recorded and the count did not change.
        /// </summary>
        public void IncreaseDifferenceCount(GLDStatisticsDifferenceCountType countType, string differenceId)
        {
            GLDStateModel.StatisticsStateData.IncreaseDifferenceCount(countType, differenceId);
            Owner.SaveState();
        }
        
        public int GetDifferenceCount(GLDStatisticsDifferenceCountType countType)
        {
            return GLDStateModel.StatisticsStateData.GetDifferenceCount(countType);
        }
        
        /// <summary>
        /// Saves even when the type had no entry to clear.
        /// </summary>
        public void CleanDifferenceCount(GLDStatisticsDifferenceCountType countType)
        {
            GLDStateModel.StatisticsStateData.CleanDifferenceCount(countType);
            Owner.SaveState();
        }
    }
}
