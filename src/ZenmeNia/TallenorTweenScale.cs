namespace ZenmeNia
{
    using UnityEngine;

    /// <summary>
    /// While enabled, the object beats: it scales up to m_To and back, for ever or, after
    /// TweenLoop, a given number of times.
    /// </summary>
    public class TallenorTweenScale : MonoBehaviour
    {
        [SerializeField] private Vector3 m_To = new Vector3(1.1f, 1.1f, 1.1f);
        [SerializeField] private float m_Time = 0.5f;

        private void OnEnable()
        {
            TweenLoop(true, -1);
        }

        private void OnDisable()
        {
            LeanTween.cancel(gameObject);
            transform.localScale = Vector3.one;
        }

        /// <summary>With loop, beats count times (-1 for ever); without, scales up and back once.</summary>
        public void TweenLoop(bool loop, int count)
        {
            LeanTween.cancel(gameObject);
            transform.localScale = Vector3.one;
            LeanTween.scale(gameObject, m_To, m_Time).setEaseInOutSine().setLoopPingPong(loop ? count : 1);
        }
    }
}
