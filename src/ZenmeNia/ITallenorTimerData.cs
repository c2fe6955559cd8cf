/*
 * Read-only timer state plus two setters: one changes the interval, the other the notification
 * text.
 */
namespace ZenmeNia{
    using System;
        using UnityEngine;
	
	public interface ITallenorTimerData
    {
        bool IsTiming { get; }
        DateTime TargetTime { get; }
        TimeSpan IntervalTime { get; }
        bool IsTargetReached { get; }
        int FinishCount { get; }
        /// <summary>
        /// The second argument is false when omitted.
        /// </summary>
        void ChangeInterval(TimeSpan pInterval, bool pIsChangeTagetTime = false);
        void ChangeNotificationText(string pNotificationText);
    }
}
