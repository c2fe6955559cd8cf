/*
 * Loads the styling step configuration from a JSON resource and tracks styling progress as a
 * stored final-star count plus a bit mask of completed styling types. Step config lookups prefer
 * the FTUE variant until the FTUE unit marks that styling step completed. Completing a styling
 * type adds a star, sets its bit, records the FTUE step and queues the type in a pending list kept
 * on the unit rather than in GLDStateModel. Star totals depend on whether the Contest FTUE step is
 * done and whether the full version is purchased. CleanProgress resets both the stars and the bit
 * mask.
 */
using System.Collections.Generic;
using ZenmeNia;

namespace Game.GLD
{
    /// <summary>
    /// 整理
    /// </summary>
    public class GLDStylingConfigData
    {
        /// <summary>
        /// Star cap that applies once the Contest FTUE step is completed; before that,
        /// GLDStylingUnit caps at 1.
        /// </summary>
        public int FinalStarMaxCount = 3;
        public List<GLDStylingStepConfigData> StepConfigDatas = new List<GLDStylingStepConfigData>();
        public List<GLDStylingStepConfigData> FTUEStepConfigDatas = new List<GLDStylingStepConfigData>();

        /// <summary>
        /// Both lookups are built from their lists on first access and then cached.
        /// </summary>
        private Dictionary<GLDStylingType, GLDStylingStepConfigData> _stepConfigDataDic;
        private Dictionary<GLDStylingType, GLDStylingStepConfigData> _ftueStepConfigDataDic;
        
        private Dictionary<GLDStylingType, GLDStylingStepConfigData> StepConfigDataDic
        {
            get
            {
                return _stepConfigDataDic ?? (_stepConfigDataDic = TallenorData.CreateDictionary(StepConfigDatas, x => x.StylingType));
            }
        }
        
        private Dictionary<GLDStylingType, GLDStylingStepConfigData> FTUEStepConfigDataDic
        {
            get
            {
                return _ftueStepConfigDataDic ?? (_ftueStepConfigDataDic = TallenorData.CreateDictionary(FTUEStepConfigDatas, x => x.StylingType));
            }
        }

        public GLDStylingStepConfigData GetStepConfigData(GLDStylingType stylingType)
        {
            return StepConfigDataDic.GetValue(stylingType);
        }

        /// <summary>
        /// GLDStylingUnit null-checks this result and falls back to the regular step config.
        /// </summary>
        public GLDStylingStepConfigData GetFTUEStepConfigData(GLDStylingType stylingType)
        {
            return FTUEStepConfigDataDic.GetValue(stylingType);
        }
    }

    public class GLDStylingStepConfigData
    {
        public GLDStylingType StylingType;
        public GLDStylingStepStarConfigData StarConfigData;
        public GLDStylingStepStarConfigData RVStarConfigData;
        public int FullProgress = 100;
    }

    public class GLDStylingStepStarConfigData
    {
        public int StarCount = 4;
        public int TotalProgress = 25;
    }

    public class GLDStylingRecordData
    {
        public int ProgressFinalStarCount;
        /// <summary>
        /// Bit mask with one bit per completed styling type, set as 1 &lt;&lt; (int)type.
        /// </summary>
        public int ProgressCompletedFlags;
    }

    /// <summary>
    /// 入口：整理
    /// </summary>
    public class GLDStylingUnit : GLDControlUnitBase
    {
        private GLDStylingConfigData _configData;
        /// <summary>
        /// Styling types completed but not yet shown as stars; kept on the unit, not in
        /// GLDStateModel, and emptied by CleanWillAddStylingTypes or by a successful
        /// CleanFinalStar.
        /// </summary>
        private readonly List<GLDStylingType> _willAddStylingTypes = new List<GLDStylingType>();

        protected override string StateKey
        {
            get { return "GLDStylingUnit"; }
        }

        protected override void InitConfig()
        {
            InitConfigData();
        }

        protected override void InitState()
        {
            InitProgressData();
        }

        #region Config
        private void InitConfigData()
        {
            _configData = TallenorData.LoadFromJsonResource<GLDStylingConfigData>("gld/styling_config");
        }
        
        /// <summary>
        /// Uses the FTUE step config while the FTUE unit has not marked this styling step completed
        /// and an FTUE entry exists. Otherwise, including once the step is completed, it returns
        /// the regular step config.
        /// </summary>
        public GLDStylingStepConfigData GetStepConfigData(GLDStylingType stylingType)
        {
            if (!Owner.FTUEUnit.IsStylingStepCompleted(stylingType))
            {
                var ftueStepConfigData = _configData.GetFTUEStepConfigData(stylingType);
                if (ftueStepConfigData != null)
                {
                    return ftueStepConfigData;
                }
            }

            return _configData.GetStepConfigData(stylingType);
        }
        #endregion


        /// <summary>
        /// Resets both progress fields whenever state is initialized, so progress starts with zero
        /// stars and no completed types.
        /// </summary>
        private void InitProgressData()
        {
            GLDStateModel.StylingData.ProgressCompletedFlags = 0;
            GLDStateModel.StylingData.ProgressFinalStarCount = 0;
        }

        #region Common
        /// <summary>
        /// Groups the star increase, the bit update and the FTUE step record between
        /// SaveMultiStateBegin and SaveMultiStateEnd. The star count is not capped here, so it can
        /// exceed FinalStarMaxCount.
        /// </summary>
        public void CompleteProgress(GLDStylingType stylingType)
        {
            Owner.SaveMultiStateBegin();
            
            IncreaseFinalStar(stylingType);
            SetProgressCompleteFlag(stylingType);

            // 保存指引整理key
            Owner.FTUEUnit.CompleteStylingStep(stylingType);
            
            Owner.SaveMultiStateEnd();
        }

        public void CleanProgress()
        {
            // Uses the non-short-circuit | so both resets always run; with || a successful star
            // reset would leave the completed-type bits set. One save covers either change.
            var isSuccess = CleanFinalStar() | CleanProgressCompleteFlags();
            if (isSuccess)
            {
                Owner.SaveState();
            }
        }
        #endregion

        #region FinalStar
        /// <summary>
        /// 完成进度产生的星星图标，未在商店展示时不能直接增加星星数量
        /// </summary>
        public List<GLDStylingType> WillAddStylingTypes
        {
            get { return _willAddStylingTypes; }
        }
        
        public int FinalStarCount
        {
            // With the full version purchased, the count is the cap plus the pending types (for
            // example, cap 3 with 2 pending gives 5); otherwise it is the stored count.
            get { return IsFinalStarInfinity ? FinalStarMaxCount + WillAddStylingTypes.Count : GLDStateModel.StylingData.ProgressFinalStarCount; }
        }

        public int FinalStarMaxCount
        {
            // Before the Contest step is done the cap is 1, so a single completed styling type
            // already fills the stars.
            get { return Owner.FTUEUnit.IsStepCompleted(GLDFTUEStepId.Contest) ? _configData.FinalStarMaxCount : 1; }
        }
        public bool IsFinalStarFull
        {
            get { return FinalStarCount >= FinalStarMaxCount; }
        }
        
        public bool IsFinalStarDisplayFull
        {
            // Leaves out pending stars. Purchased with cap 3 and 2 pending gives 5 - 2 = 3, which
            // is full; unpurchased with a stored count of 2 and 1 pending gives 2 - 1 = 1, which
            // is not full.
            get { return FinalStarCount - WillAddStylingTypes.Count >= FinalStarMaxCount; }
        }
        
        private void IncreaseFinalStar(GLDStylingType stylingType)
        {
            _willAddStylingTypes.Add(stylingType);
            
            GLDStateModel.StylingData.ProgressFinalStarCount++;
        }
        
        /// <summary>
        /// Raises the stored count straight to the cap and saves. With the full version purchased,
        /// IsFinalStarFull is always true, so this does nothing.
        /// </summary>
        public void FillFullFinalStar()
        {
            if (IsFinalStarFull)
            {
                return;
            }
            
            GLDStateModel.StylingData.ProgressFinalStarCount = FinalStarMaxCount;
            Owner.SaveState();
        }
        
        /// <summary>
        /// Returns false, leaving the pending list untouched, when the stored count is 0 or less.
        /// Otherwise it resets the count to the cap if purchased, or to 0 if not, and empties the
        /// pending list.
        /// </summary>
        private bool CleanFinalStar()
        {
            if (GLDStateModel.StylingData.ProgressFinalStarCount <= 0)
            {
                return false;
            }

            GLDStateModel.StylingData.ProgressFinalStarCount = IsFinalStarInfinity ? FinalStarMaxCount : 0;

            CleanWillAddStylingTypes();
            return true;
        }

        public void CleanWillAddStylingTypes()
        {
            _willAddStylingTypes.Clear();
        }
        
        private bool IsFinalStarInfinity
        {
            get { return Owner.StoreControl.IsPurchased(TallenorStoreID.FullVersion); }
        }
        #endregion
        
        #region Progress
        private void SetProgressCompleteFlag(GLDStylingType stylingType)
        {
            // The enum value picks the bit: a type with value 3 gives 8. Since C# masks an int
            // shift count to 5 bits, values of 32 or more would reuse low bits.
            var flag = 1 << (int)stylingType;
            GLDStateModel.StylingData.ProgressCompletedFlags |= flag;
        }

        
        private bool CleanProgressCompleteFlags()
        {
            if (GLDStateModel.StylingData.ProgressCompletedFlags == 0)
            {
                return false;
            }
            
            GLDStateModel.StylingData.ProgressCompletedFlags = 0;
            return true;
        }
        #endregion
    }
}
