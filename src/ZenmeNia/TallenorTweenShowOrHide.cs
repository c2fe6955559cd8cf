namespace ZenmeNia
{
    using System;
    using UnityEngine;

    /// <summary>
    /// Shows or hides its object by scaling it in or out over showTime. It starts shown when its
    /// object is active.
    /// </summary>
    public class TallenorTweenShowOrHide : MonoBehaviour
    {
        public float showTime = 0.3f;

        private bool m_Showed = true;

        public bool IsShowed => m_Showed && gameObject.activeSelf;

        public bool IsHided => !IsShowed;

        public void Show(Action endAction = null)
        {
            m_Showed = true;
            gameObject.SetActive(true);
            Tween(Vector3.one, LeanTweenType.easeOutBack, endAction);
        }

        public void Hide(Action endAction = null)
        {
            m_Showed = false;
            Tween(Vector3.zero, LeanTweenType.easeInBack, endAction);
        }

        private void Tween(Vector3 scale, LeanTweenType ease, Action endAction)
        {
            LeanTween.cancel(gameObject);
            LeanTween.scale(gameObject, scale, showTime).setEase(ease).setOnComplete(() => endAction?.Invoke());
        }
    }
}
