/*
 * Fills a UI image from a starting fraction up to full with a value tween on this GameObject,
 * which Stop cancels.
 */
using UnityEngine;
using UnityEngine.UI;

public class ContestProcessItem : MonoBehaviour {

    [SerializeField]
    Image m_Image;

    public void Play(float time, float normalizedTime) {
        m_Image.fillAmount = normalizedTime;
        // The duration shrinks with the part already filled: time 10 and normalizedTime 0.3 give 7
        // seconds.
        time *= (1 - normalizedTime);
        LeanTween.value(gameObject, (percent) => {
            m_Image.fillAmount = percent;
        }, normalizedTime, 1, time);
    }

    public void Stop() {
        LeanTween.cancel(gameObject);
    }
}
