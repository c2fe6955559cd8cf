/*
 * Plays a two-stage loading overlay: the content group fades in and the progress bar then fills to
 * a partial InProgress value, and later the bar fills to full before the content fades out. Each
 * stage starts from the previous tween's completion callback. TransitionIn must run before
 * TransitionOut for the bar to resume from the partial value. The tweens can ignore
 * Time.timeScale, so the overlay still animates while the game is paused.
 */
using System;
using UnityEngine;

namespace Game.Common
{
    public class UIFullScreenTransition : MonoBehaviour
    {
        [SerializeField] private CanvasGroup _contentGroup = null;
        [SerializeField] private UIImageProgressBar _progressBar = null;

        [SerializeField] private float _bgTweenTime = 0.2f;
        /// <summary>
        /// Bar value, from 0 to 1, where TransitionIn stops and TransitionOut resumes.
        /// </summary>
        [SerializeField] private float _inProgress = 0.01f;
        [SerializeField] private float _progressTweenTime = 1f;
        [SerializeField] private bool _tweenIgnoreTimeScale = true;

        private void InitContent()
        {
            _contentGroup.alpha = 0;
        }

        private void TweenContent(float alpha, float time, Action endAction)
        {
            // Cancelling first stops an earlier fade on the same object from running against this
            // one.
            LeanTween.cancel(_contentGroup.gameObject);
            LeanTween.alphaCanvas(_contentGroup, alpha, time).setIgnoreTimeScale(_tweenIgnoreTimeScale)
                .setOnComplete(endAction);
        }

        private void InitProgressBar()
        {
            _progressBar.Progress = 0;
        }

        private void TweenProgressBar(float progress, float time, Action endAction)
        {
            LeanTween.cancel(_progressBar.gameObject);
            // The tween starts from the bar's current value, so an interrupted fill resumes where
            // it stopped instead of restarting at zero.
            LeanTween.value(_progressBar.gameObject,
                (val) => { _progressBar.Progress = val; },
                _progressBar.Progress, progress, time).setIgnoreTimeScale(_tweenIgnoreTimeScale)
                .setOnComplete(endAction);
        }

        public float InProgress
        {
            get { return _inProgress; }
            set { _inProgress = value; }
        }

        public void TransitionIn(Action endAction)
        {
            InitContent();
            InitProgressBar();

            // The duration is the distance divided by _progressTweenTime, which acts as a speed:
            // InProgress 0.5 with the default 1 gives a 0.5-second fill.
            float progressTime = _inProgress / _progressTweenTime;

            TweenContent(1, _bgTweenTime, () =>
            {
                TweenProgressBar(_inProgress, progressTime, endAction);
            });
        }

        public void TransitionOut(Action endAction)
        {
            // The remaining distance is covered at the same rate: with InProgress 0.3 and the
            // default speed, this takes 0.7 seconds.
            float progressTime = (1f - _inProgress) / _progressTweenTime;

            TweenProgressBar(1f, progressTime, () =>
            {
                TweenContent(0, _bgTweenTime, endAction);
            });
        }
    }
}
