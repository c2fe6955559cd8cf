/*
 * Stores play count, first play time and last active time in the saved state, and decides whether
 * the special offer cycle should be shown. That decision uses the store purchase, two timers, the
 * completed show count and the days since first play. RecordActiveTime does nothing until
 * StartupActive has run in the current session.
 */
using System;
using ZenmeNia;

namespace Game.GLD
{
    [Serializable]
    public class GLDLifeCycleRecordData
    {
        public int PlayCount;
        public DateTime FirstPlayTime;
        public DateTime LastActiveTime;
    }

    public class GLDLifeCycleUnit : GLDControlUnitBase
    {
        protected override string StateKey
        {
            get { return "GLDLifeCycleUnit";}
        }

        /// <summary>
        /// Kept in memory only, so it is false after every load until StartupActive sets it.
        /// </summary>
        private bool _isActiving;

        protected override void InitConfig()
        {
        }

        protected override void InitState()
        {
            // Both times are recorded once, in local time, when this unit's state is first
            // created.
            GLDStateModel.LifeCycleRecordData = new GLDLifeCycleRecordData()
            {
                PlayCount = 0,
                FirstPlayTime = DateTime.Now,
                LastActiveTime = DateTime.Now
            };
        }

        public GLDLifeCycleRecordData LifeCycleRecordData
        {
            get { return GLDStateModel.LifeCycleRecordData; }
        }

        public void StartupActive()
        {
            _isActiving = true;
            // This method does not save. The new count is stored by the next save, such as
            // RecordActiveTime.
            GLDStateModel.LifeCycleRecordData.PlayCount++;
        }

        public void RecordActiveTime()
        {
            if (!_isActiving)
            {
                return;
            }
            GLDStateModel.LifeCycleRecordData.LastActiveTime = DateTime.Now;
            Owner.SaveState();
        }

        public bool ShouldShowSpecialOfferCycle
        {
            // Checks run in order. A purchase means no offer. A running cycle, where the end timer
            // has not been reached, means show it. A running start timer that has not been reached
            // means not yet. Otherwise the offer needs at least 2 completed shows and 3 days since
            // first play.
            get
            {
                if (Owner.StoreControl.IsPurchased(TallenorStoreID.SpecialDeal))
                {
                    return false;
                }

                if (!Owner.TimerUnit.IsTimerTargetReached(GLDTimerId.SpecialOfferEnd))
                {
                    return true;
                }

                ITallenorTimerData specialOfferStartData = Owner.TimerUnit.GetTimerData(GLDTimerId.SpecialOfferStart);
                if (specialOfferStartData.IsTiming && !specialOfferStartData.IsTargetReached)
                {
                    return false;
                }

                int completeShowCount = Owner.StatisticsUnit.GetCount(GLDStatisticsCountType.CompleteShow);
                TimeSpan playTimeSpan = DateTime.Now - LifeCycleRecordData.FirstPlayTime;
                // TimeSpan.Days counts whole days only, so 2 days and 23 hours gives 2 and the
                // offer is not shown.
                return !(completeShowCount < 2 || playTimeSpan.Days < 3);
            }
        }

        public bool IsSpecialOfferCycleInProgress
        {
            get
            {
                if (Owner.StoreControl.IsPurchased(TallenorStoreID.SpecialDeal))
                {
                    return false;
                }
                return !Owner.TimerUnit.IsTimerTargetReached(GLDTimerId.SpecialOfferEnd);
            }
        }

        /// <summary>
        /// Only timers that are running are finished, and both are saved as one batch.
        /// </summary>
        public void CancelSpecialOfferTimer()
        {
            Owner.SaveMultiStateBegin();
            if (Owner.TimerUnit.IsTimerTiming(GLDTimerId.SpecialOfferStart))
            {
                Owner.TimerUnit.FinishTimer(GLDTimerId.SpecialOfferStart);
            }
            if (Owner.TimerUnit.IsTimerTiming(GLDTimerId.SpecialOfferEnd))
            {
                Owner.TimerUnit.FinishTimer(GLDTimerId.SpecialOfferEnd);
            }
            Owner.SaveMultiStateEnd();
        }

        public void StartSpecialOfferTimer()
        {
            Owner.SaveMultiStateBegin();
            // Both timers start together, so the start and end of the offer are measured from the
            // same moment.
            Owner.TimerUnit.StartTimer(GLDTimerId.SpecialOfferStart);
            Owner.TimerUnit.StartTimer(GLDTimerId.SpecialOfferEnd);
            Owner.SaveMultiStateEnd();
        }
    }
}
