/*
 * Shows and hides the styling complete button with a tween, a particle effect and a click sound on
 * show. ShowPrompt is handed to the show tween as its callback, and it opens a click guide only
 * while not every FTUE step is completed.
 */
using ZenmeNia;
using Game.Common;
using Game.GLD;
using TabTale;
using UnityEngine;
using UnityEngine.Events;

namespace Game.Map.Styling
{
    public class MapStylingCompleteButton : GameView
    {
        [SerializeField] private TallenorTweenShowOrHide _entity;
        [SerializeField] private ParticleSystem _effect;
        private SimpleClickGuide _guide;

        [Inject] public GLDControl GLDControl { get; set; }

        public void Show()
        {
            _entity.Show(ShowPrompt);

            ShowEffect();
        }

        public void Hide()
        {
            HidePrompt();

            StopEffect();

            _entity.Hide();
        }

        private void ShowEffect()
        {
            _effect.Play();

            TallenorAudio.PlaySound("button_click_09", false);
        }

        private void StopEffect()
        {
            _effect.Stop();
        }

        /// <summary>
        /// Created on first use under this object's transform, so HidePrompt creates one even when
        /// none was shown.
        /// </summary>
        public SimpleClickGuide Guide
        {
            get
            {
                if (_guide == null)
                {
                    _guide = SimpleClickGuide.Create(transform);
                }
                return _guide;
            }
        }

        private void ShowPrompt()
        {
            if (GLDControl.FTUEUnit.IsAllStepCompleted)
            {
                return;
            }

            Guide.Show(0.3f);
        }

        private void HidePrompt()
        {
            Guide.Hide();
        }
    }
}
