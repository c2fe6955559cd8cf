/*
 * Animates a finger along one of two serialized point paths to show the gesture to draw, looping
 * until StopGuide is called. An index of 1 picks the first path and any other value picks the
 * second.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Game.Intro
{
    public class IntroGuide : MonoBehaviour
    {
        #region Private Variable
        [SerializeField]
        private GameObject m_Finger = null;
        [SerializeField]
        private Transform[] m_Path01 = null;
        [SerializeField]
        private Transform[] m_Path02 = null;
        #endregion

        #region Public Funciton
        public void Play(int index)
        {
            if (index == 1)
            {
                StartCoroutine(PlayGuide(m_Path01));
            }
            else
            {
                StartCoroutine(PlayGuide(m_Path02));
            }
        }

        /// <summary>
        /// Each pass jumps the finger to point i and tweens it to point i+1 over 0.8 seconds, so a
        /// 4-point path takes 2.4 seconds. The finger then hides for 0.8 seconds before the pass
        /// repeats. The tween ignores time scale and the waits use real time, so the guide keeps
        /// moving while game time is slowed.
        /// </summary>
        private IEnumerator PlayGuide(Transform[] paths)
        {
            while (true)
            {
                int index = 0;
                m_Finger.SetActive(true);
                while (index < paths.Length - 1)
                {
                    m_Finger.transform.position = paths[index].position;
                    LeanTween.move(m_Finger, paths[index + 1].position, 0.8f).setIgnoreTimeScale(true);
                    yield return ZenmeNia.TallenorWait.WaitForRealTime(0.8f);
                    index++;
                }
                yield return ZenmeNia.TallenorWait.WaitForRealTime(0.2f);
                m_Finger.SetActive(false);
                yield return ZenmeNia.TallenorWait.WaitForRealTime(0.8f);
            }
        }

        /// <summary>
        /// Both the running tween and the loop are stopped, then the finger is hidden.
        /// </summary>
        public void StopGuide()
        {
            LeanTween.cancel(m_Finger);
            StopAllCoroutines();
            m_Finger.SetActive(false);
        }
        #endregion
    }
}
