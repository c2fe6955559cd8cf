/*
 * Scene view that owns the GLD control units, creating each one on first access and passing itself
 * to its Init. It batches state saves so that nested begin/end pairs write GLDStateModel only
 * once. It also reacts to timer and store signals. Startup must run to start the life-cycle unit
 * and the timer loop, and pause and quit record the active time through the life-cycle unit.
 */
using UnityEngine;
using TabTale;
using ZenmeNia;
using System.Linq;
using System.Collections.Generic;

namespace Game.GLD
{
    public class GLDControl : GameView
    {
        #region Multiple state saving control
        /// <summary>
        /// Nesting depth of open save batches. While it is above zero, SaveState does not write.
        /// </summary>
        int _multiSaveCounter = 0;
        /// <summary>
        /// Frame in which the outermost batch began. A batch still open after that frame counts as
        /// expired.
        /// </summary>
        int _multiSaveFrame;

        /// <summary>
        /// Opens a save batch, or nests inside one. Only the outermost call records the frame. A
        /// batch left open from an earlier frame is first reset to zero, so this call starts a
        /// fresh batch.
        /// </summary>
        public void SaveMultiStateBegin()
        {
            ResetExpiredSaveState();
            _multiSaveCounter += 1;
            if (_multiSaveCounter > 1)
                return;

            _multiSaveCounter = 1;
            _multiSaveFrame = Time.frameCount;
        }

        /// <summary>
        /// Closes one batch level and then tries to save. Example: Begin, Begin, End leaves the
        /// counter at 1 and skips the write. The next End brings it to 0 and writes. Extra End
        /// calls at zero do nothing and do not save.
        /// </summary>
        public void SaveMultiStateEnd()
        {
            if (_multiSaveCounter <= 0)
                return;

            _multiSaveCounter -= 1;
            SaveState();
        }

        /// <summary>
        /// Writes at once unless a batch from the current frame is open. If a Begin was never
        /// matched, a SaveState in a later frame clears the counter and writes.
        /// </summary>
        public void SaveState()
        {
            ResetExpiredSaveState();
            if (_multiSaveCounter > 0)
                return;

            GLDStateModel.SaveState();
        }

        /// <summary>
        /// Clears the batch counter when it was set in an earlier frame. This keeps an unmatched
        /// Begin from blocking saves for good.
        /// </summary>
        void ResetExpiredSaveState()
        {
            if (_multiSaveCounter <= 0)
                return;

            if (_multiSaveFrame < Time.frameCount)
                _multiSaveCounter = 0;
        }
        #endregion

        #region Units Control
        private GLDLifeCycleUnit _lifeCycleUnit;
        public GLDLifeCycleUnit LifeCycleUnit { get { return _lifeCycleUnit ?? (_lifeCycleUnit = CreateUnit<GLDLifeCycleUnit>()); } }

        private GLDTimerUnit _timerUnit;
        public GLDTimerUnit TimerUnit { get { return _timerUnit ?? (_timerUnit = CreateUnit<GLDTimerUnit>()); } }

        private GLDStatisticsUnit _statisticsUnit;
        public GLDStatisticsUnit StatisticsUnit { get { return _statisticsUnit ?? (_statisticsUnit = CreateUnit<GLDStatisticsUnit>()); } }

        private GLDStylingUnit _stylingUnit;
        public GLDStylingUnit StylingUnit { get { return _stylingUnit ?? (_stylingUnit = CreateUnit<GLDStylingUnit>()); } }

        private GLDLevelUnit _levelUnit;
        public GLDLevelUnit LevelUnit { get { return _levelUnit ?? (_levelUnit = CreateUnit<GLDLevelUnit>()); } }

        private GLDContestUnit _contestUnit;
        public GLDContestUnit ContestUnit { get { return _contestUnit ?? (_contestUnit = CreateUnit<GLDContestUnit>()); } }

        private GLDFTUEUnit _ftueUnit;
        public GLDFTUEUnit FTUEUnit { get { return _ftueUnit ?? (_ftueUnit = CreateUnit<GLDFTUEUnit>()); } }

        private GLDMapUnit _mapUnit;
        public GLDMapUnit MapUnit { get { return _mapUnit ?? (_mapUnit = CreateUnit<GLDMapUnit>()); } }

        [Inject]
        public GLDStateModel GLDStateModel { get; set; }

        /// <summary>
        /// Each unit gets this control through Init right after construction, so units can reach
        /// shared injected state through it.
        /// </summary>
        private TUnit CreateUnit<TUnit>() where TUnit : GLDControlUnitBase, new()
        {
            var unit = new TUnit();
            unit.Init(this);
            return unit;
        }
        #endregion

        #region Listener
        protected override void AddListeners()
        {
            base.AddListeners();
            TimerTargetReachedSignal.AddListener(OnTimerTargetReached);
            StoreUpdateStateSignal.AddListener(OnStoreUpdateState);
        }

        /// <summary>
        /// Unregisters in reverse order of AddListeners, and calls base last.
        /// </summary>
        protected override void RemoveListeners()
        {
            TimerTargetReachedSignal.RemoveListener(OnTimerTargetReached);
            StoreUpdateStateSignal.RemoveListener(OnStoreUpdateState);
            base.RemoveListeners();
        }
        #endregion

        #region Initialization
        /// <summary>
        /// Must run after injection. The unit getters create units lazily, so this call may also
        /// create both units.
        /// </summary>
        public void Startup()
        {
            LifeCycleUnit.StartupActive();
            TimerUnit.StartupRunLoop();
        }
        #endregion

        #region Event system
        [Inject]
        public GLDTimerTargetReachedSignal TimerTargetReachedSignal { get; set; }
        #endregion

        #region View's life-cycle
        void OnApplicationQuit()
        {
            LifeCycleUnit.RecordActiveTime();
        }

        /// <summary>
        /// Records the active time only when the game goes to the background, not when it resumes.
        /// </summary>
        void OnApplicationPause(bool pause)
        {
            if (true == pause)
            {
                // Record active time
                LifeCycleUnit.RecordActiveTime();
            }
        }
        #endregion

        #region Callback
        void OnTimerTargetReached(GLDTimerId timerId)
        {
            // Only logs this event, at error level. No unit acts on it here.
            Debug.LogErrorFormat("{0}->OnTimerTargetReached: {1}", GetType().Name, timerId);
        }
        #endregion

        #region Store related

        [Inject]
        public TallenorStoreUpdateStateSignal StoreUpdateStateSignal { get; set; }

        [Inject]
        public ITallenorStoreConfigData StoreConfigData { get; set; }

        [Inject]
        public TallenorStoreControl StoreControl { get; set; }

        /// <summary>
        /// Runs only when the injected config is the concrete StoreConfigData type. If any listed
        /// product is purchased, the UseIAP contest bonus flag is set. If the special deal is
        /// purchased, the special offer timer is also cancelled.
        /// </summary>
        void OnStoreUpdateState()
        {
            var storeConfigData = StoreConfigData as StoreConfigData;
            if (null == storeConfigData)
                return;

            IEnumerable<TallenorStoreID> storeIds = storeConfigData.StoreIds;
            if (storeIds.Any(storeId => StoreControl.IsPurchased(storeId)))
                ContestUnit.ReachBonusFlag(GLDContestBonusType.UseIAP);

            if (StoreControl.IsPurchased(TallenorStoreID.SpecialDeal))
                LifeCycleUnit.CancelSpecialOfferTimer();
        }
        #endregion
    }
}
