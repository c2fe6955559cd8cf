/*
 * Owns the game's countdown timers, stored by enum name in GLDStateModel.TimerDic, and raises a
 * signal when one reaches its target. StartupRunLoop starts a coroutine on Owner that calls
 * TimerTick once per second. Each tick checks the registered timer ids and dispatches
 * Owner.TimerTargetReachedSignal for any timer that is timing and has reached its target. An
 * in-memory bit mask makes each timer signal once per start: the bit is set on dispatch and
 * cleared when StartTimer actually starts the timer. Mutating calls save through Owner.SaveState.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using ZenmeNia;

namespace Game.GLD
{
    public class GLDTimerTargetReachedSignal : strange.extensions.signal.impl.Signal<GLDTimerId> { }

    public class GLDTimerUnit : GLDControlUnitBase
    {
        /// <summary>
        /// Stops a second loop from being started; it is never cleared, so later StartupRunLoop
        /// calls do nothing.
        /// </summary>
        private bool _timerIsRunning = false;
        private GLDTimerId[] _timerIds;
        /// <summary>
        /// One bit per GLDTimerId (1 &lt;&lt; id) marking timers already signalled. It is not part
        /// of GLDStateModel and is reset to 0 when config is initialized, so a timer already past
        /// its target signals again after that.
        /// </summary>
        private int _timerSignalSendFlags;

        protected override string StateKey
        {
            get { return "GLDTimerUnit"; }
        }

        protected override void InitConfig()
        {
            InitTimerConfigDatas();
        }

        protected override void InitState()
        {
            InitTimerStateDatas();
        }

        public void StartupRunLoop()
        {
            if (_timerIsRunning)
            {
                return;
            }

            _timerIsRunning = true;
            Owner.StartCoroutine(RunLoopAsync());
        }

        /// <summary>
        /// Has no exit condition; it ticks at once, then once per second.
        /// </summary>
        private IEnumerator RunLoopAsync()
        {
            while (true)
            {
                TimerTick();
                yield return new WaitForSeconds(1f);
            }
        }

        private void TimerTick()
        {
            var timerDic = GLDStateModel.TimerDic;
            
            // Only ids listed in _timerIds are watched; timers stored in TimerDic under other keys
            // never signal.
            foreach (var timerId in _timerIds)
            {
                if (IsTimerSignalSended(timerId))
                {
                    continue;
                }
                
                var timerData = timerDic.GetValue(timerId.ToString());
                if (timerData == null)
                {
                    continue;
                }

                // Both conditions must hold, so a timer that is not timing, or one still counting
                // down, is skipped and checked again on later ticks.
                if (!timerData.IsTiming || !timerData.IsTargetReached)
                {
                    continue;
                }

                // The bit is set before dispatch, so the timer is not signalled again on the next
                // tick.
                SetTimerSignalSendFlag(timerId, true);
                Owner.TimerTargetReachedSignal.Dispatch(timerId);
            }
        }

        #region Timer

        private void InitTimerConfigDatas()
        {
            _timerIds = new[]
            {
                GLDTimerId.SpecialOfferStart, 
                GLDTimerId.SpecialOfferEnd, 
            };
            _timerSignalSendFlags = 0;
        }
        
        private bool IsTimerSignalSended(GLDTimerId timerId)
        {
            return (_timerSignalSendFlags & (1 << (int)timerId)) != 0;
        }

        private void SetTimerSignalSendFlag(GLDTimerId timerId, bool send)
        {
            if (send)
            {
                _timerSignalSendFlags |= (1 << (int)timerId);
            }
            else
            {
                _timerSignalSendFlags &= ~(1 << (int)timerId);
            }
        }

        /// <summary>
        /// Replaces all timers with fresh entries, SpecialOfferStart at 48 hours and
        /// SpecialOfferEnd at 30 minutes. They are keyed by the enum's ToString() text, which every
        /// lookup here also uses.
        /// </summary>
        private void InitTimerStateDatas()
        {
            GLDStateModel.TimerDic.Clear();
            
            var timerData = new TallenorTimerData(System.TimeSpan.FromHours(48), string.Empty);
            GLDStateModel.TimerDic.Add(GLDTimerId.SpecialOfferStart.ToString(), timerData);
            
            timerData = new TallenorTimerData(System.TimeSpan.FromMinutes(30), string.Empty);
            GLDStateModel.TimerDic.Add(GLDTimerId.SpecialOfferEnd.ToString(), timerData);
        }

        public Dictionary<string, TallenorTimerData> TimerDic
        {
            get
            {
                return GLDStateModel.TimerDic;
            }
        }
        
        /// <summary>
        /// Hands out the timer through the ITallenorTimerData interface, using the same lookup as
        /// the internal methods.
        /// </summary>
        public ITallenorTimerData GetTimerData(GLDTimerId timerId)
        {
            return GetTimerDataEntity(timerId);
        }

        private TallenorTimerData GetTimerDataEntity(GLDTimerId timerId)
        {
            return GLDStateModel.TimerDic.GetValue(timerId.ToString());
        }

        public bool IsTimerTargetReached(GLDTimerId timerId)
        {
            var data = GetTimerDataEntity(timerId);
            return data != null && data.IsTargetReached;
        }
        
        public bool IsTimerTiming(GLDTimerId timerId)
        {
            var data = GetTimerDataEntity(timerId);
            return data != null && data.IsTiming;
        }

        /// <summary>
        /// Returns false only when no timer exists for the id; if the timer does not start, it
        /// still returns true without saving. A real start clears the signalled bit, so reaching
        /// the target signals again.
        /// </summary>
        public bool StartTimer(GLDTimerId timerId)
        {
            var data = GetTimerDataEntity(timerId);
            if (data == null)
            {
                return false;
            }

            if (data.StartTimer())
            {
                SetTimerSignalSendFlag(timerId, false);
                Owner.SaveState();
            }
            return true;
        }

        /// <summary>
        /// Applies the new interval before trying to start; as in the other overload, only a real
        /// start clears the signal bit and saves.
        /// </summary>
        public bool StartTimer(GLDTimerId timerId, System.TimeSpan intervalTime)
        {
            var data = GetTimerDataEntity(timerId);
            if (data == null)
            {
                return false;
            }
            
            data.ChangeInterval(intervalTime, false);
            if (data.StartTimer())
            {
                SetTimerSignalSendFlag(timerId, false);
                Owner.SaveState();
            }
            return true;
        }

        /// <summary>
        /// Does nothing for an unknown id or a timer that is not timing. Neither this nor
        /// ReachTargetNow touches the signalled bit.
        /// </summary>
        public void FinishTimer(GLDTimerId timerId)
        {
            var data = GetTimerDataEntity(timerId);
            if (data == null)
            {
                return;
            }
            if (!data.IsTiming)
            {
                return;
            }

            data.FinishTimer();
            Owner.SaveState();
        }

        public void ReachTargetNow(GLDTimerId timerId)
        {
            var data = GetTimerDataEntity(timerId);
            if (data == null)
            {
                return;
            }
            if (!data.IsTiming)
            {
                return;
            }

            data.ReachTargetNow();
            Owner.SaveState();
        }

        /// <summary>
        /// Passing saveDB as false resets the finish count without saving and leaves the save to
        /// the caller.
        /// </summary>
        public void ResetTimerFinishCount(GLDTimerId timerId, bool saveDB = true)
        {
            var data = GetTimerDataEntity(timerId);
            if (data == null)
            {
                return;
            }

            data.ResetFinishCount();
            if (saveDB)
            {
                Owner.SaveState();
            }
        }

        /// <summary>
        /// An unknown id reports a finish count of 0.
        /// </summary>
        public int GetTimerFinishCount(GLDTimerId timerId)
        {
            var data = GetTimerDataEntity(timerId);
            return data == null ? 0 : data.FinishCount;
        }
        #endregion
    }
}
