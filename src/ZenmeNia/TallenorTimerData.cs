namespace ZenmeNia
{
    using System;

    /// <summary>
    /// A saved countdown on the wall clock. A timer that was never started, or has finished,
    /// reports its target reached.
    /// </summary>
    public class TallenorTimerData : ITallenorTimerData
    {
        public bool Timing;
        public DateTime Target;
        public TimeSpan Interval;
        public int Finished;
        public string NotificationText;

        public TallenorTimerData()
        {
        }

        public TallenorTimerData(TimeSpan interval, string notificationText)
        {
            Interval = interval;
            NotificationText = notificationText;
        }

        public bool IsTiming => Timing;

        public DateTime TargetTime => Target;

        public TimeSpan IntervalTime => Interval;

        public bool IsTargetReached => !Timing || DateTime.Now >= Target;

        public int FinishCount => Finished;

        /// <summary>Starts counting the interval from now, unless it is already counting; true when it started.</summary>
        public bool StartTimer()
        {
            if (Timing && !IsTargetReached)
            {
                return false;
            }
            Timing = true;
            Target = DateTime.Now + Interval;
            return true;
        }

        public void FinishTimer()
        {
            Timing = false;
            Finished++;
        }

        public void ReachTargetNow()
        {
            Target = DateTime.Now;
        }

        public void ResetFinishCount()
        {
            Finished = 0;
        }

        public void ChangeInterval(TimeSpan pInterval, bool pIsChangeTagetTime = false)
        {
            if (pIsChangeTagetTime && Timing)
            {
                Target += pInterval - Interval;
            }
            Interval = pInterval;
        }

        public void ChangeNotificationText(string pNotificationText)
        {
            NotificationText = pNotificationText;
        }
    }
}
