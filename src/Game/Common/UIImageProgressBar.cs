/*
 * Drives a bar image from a 0-1 progress value, mapped into _valueRange and shown through
 * fillAmount for filled images or through the right anchor otherwise. Setting Progress only stores
 * the value; Update applies it on the next frame where it differs from the last applied value.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Game.Common
{
    public class UIImageProgressBar : MonoBehaviour
    {
        [SerializeField] private float _progress = 0;
        private float _lastProgress;

        [SerializeField] private Image _valueImage = null;
        [SerializeField] private Vector2 _valueRange = new Vector2(0f, 1f);

        private void Start()
        {
            UpdateValue();
        }

        void Update()
        {
            if (!Mathf.Approximately(_progress, _lastProgress))
            {
                UpdateValue();
            }
        }

        public float Progress
        {
            get { return _progress; }
            set { _progress = value; }
        }

        private void UpdateValue()
        {
            // Mathf.Lerp clamps progress to 0-1, so with range (0.1, 0.9) and progress 0.5 the
            // image value is 0.5.
            float imageValue = Mathf.Lerp(_valueRange.x, _valueRange.y, _progress);

            if (_valueImage.type == Image.Type.Filled)
            {
                _valueImage.fillAmount = imageValue;
            }
            else
            {
                Vector2 anchorMax = _valueImage.rectTransform.anchorMax;
                anchorMax.x = imageValue;
                _valueImage.rectTransform.anchorMax = anchorMax;
            }

            _lastProgress = _progress;
        }
    }
}
