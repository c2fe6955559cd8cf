/*
 * Animates a fan count ticking up to its final value while the text pulses.
 */
using ZenmeNia;
using UnityEngine;
using UnityEngine.UI;

namespace Game.Contest
{
    public class CompetitorFans : MonoBehaviour//粉丝
    {

        [SerializeField]
        private Text m_TextFans;
        /// <summary>
        /// Public so callers can wait for the count to finish.
        /// </summary>
        [HideInInspector]
        public float time;
        private float speed = 3000;
        public void Play(int number)//动画播放粉丝数
        {
            // Speed is the larger of 3000 and number × 0.08 per second. For 10000: start 8000,
            // speed 3000, 0.67 s, raised to 0.8. From 37500 up the count always takes 2.5 s,
            // because 0.2n / 0.08n = 2.5.
            float proportionalSpeed = number * 0.2f / 2.5f;
            speed = 3000 < proportionalSpeed ? proportionalSpeed : 3000;
            int startNumber = (int)(number * 0.8f);
            m_TextFans.text = startNumber.ToString();
            m_TextFans.gameObject.SetActive(true);
            time = (number - startNumber) / speed;
            if (time < 1)
            {
                time = 0.8f;
            }
            // The pulse loops until the count completes, which cancels it and scales back to 1 in
            // 0.05 s.
            LeanTween.scale(m_TextFans.gameObject, Vector3.one * 1.1f, 0.2f).setLoopPingPong();
            LeanTween.value(gameObject, (float _number) =>
            {
                m_TextFans.text = ((int)_number).ToString();
            }, startNumber, number, time).setOnComplete(() =>
            {
                LeanTween.cancel(m_TextFans.gameObject);
                LeanTween.scale(m_TextFans.gameObject, Vector3.one, 0.05f);
            });
        }
    }
}
