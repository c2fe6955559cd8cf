/*
 * Touch kinds as bit flags in three bands: single-finger gestures in bits 0 to 2, two-finger
 * gestures in bits 8 to 10, and finger events in bits 16 and 17.
 */
namespace ZenmeNia.TouchPriority
{
    using UnityEngine;

    [System.Flags]
    public enum PriorityTouchType : int
    {
        /// <summary>
        /// 0 &lt;&lt; 0 is 0, so None sets no bit.
        /// </summary>
        None = 0 << 0,
        Tap = 1 << 0,
        Drag = 1 << 1,
        Swipe = 1 << 2,

        Pinch = 1 << 8,            //捏
        TwoFingerDrag = 1 << 9,    //双指拖动
        Twist = 1 << 10,           //双指旋转

        FingerDown = 1 << 16,
        FingerUp = 1 << 17,

        All_SingleGesture = Tap | Drag | Swipe,
        All_MultiGesture = Pinch | TwoFingerDrag | Twist,
        All_FingerEvent = FingerDown | FingerUp,
        All_Gesture = All_SingleGesture | All_MultiGesture,
        All = All_Gesture | All_FingerEvent,

        /// <summary>
        /// These are every gesture in All_Gesture except Tap.
        /// </summary>
        All_ContinuousGesture = Drag | Swipe | All_MultiGesture
    }
}
