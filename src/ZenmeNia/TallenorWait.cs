using System;
using System.Collections;
using UnityEngine;

namespace ZenmeNia
{
    /// <summary>
    /// Coroutines that wait, then run an optional callback. Start them with StartCoroutine or yield
    /// them from another coroutine.
    /// </summary>
    public static class TallenorWait
    {
        /// <summary>Waits in scaled game time.</summary>
        public static IEnumerator WaitForTime(float seconds, Action callback)
        {
            yield return new WaitForSeconds(seconds);
            callback?.Invoke();
        }

        /// <summary>Waits in unscaled time, so it runs on while Time.timeScale is 0.</summary>
        public static IEnumerator WaitForRealTime(float seconds)
        {
            yield return new WaitForSecondsRealtime(seconds);
        }

        /// <summary>Waits the given number of frames; the callback runs in the last one.</summary>
        public static IEnumerator WaitForFrame(int frames, Action callback = null)
        {
            for (int i = 0; i < frames; i++)
            {
                yield return null;
            }
            callback?.Invoke();
        }

        /// <summary>Waits until the operation is done.</summary>
        public static IEnumerator WaitForYield(AsyncOperation operation, Action callback = null)
        {
            if (operation != null)
            {
                yield return operation;
            }
            callback?.Invoke();
        }
    }
}
