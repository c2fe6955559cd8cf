/*
 * Makes the cover-page start button pulse by looping a ping-pong scale tween between normal size
 * and the press scale. After each release, it tweens back to normal size over 0.15 seconds and
 * then restarts the pulse.
 */
using UnityEngine;

namespace Game.CoverPage
{
    public class GameStartButton : ZenmeNia.TallenorUINormalButton
    {
        protected override void Start()
        {
            base.Start();
            ButtonID = TallenorUIButtonID.CoverPage_Start;
            PlayPingpong();
        }

        private void PlayPingpong()
        {
            LeanTween.scale(this.gameObject, Vector3.one * pressScale.Value, 1).setLoopPingPong();
        }

        protected override void OnButtonPress(bool press)
        {
            // Stops the idle pulse before the base press handling runs, so the two do not drive
            // the scale at the same time.
            LeanTween.cancel(this.gameObject);
            base.OnButtonPress(press);
            if (!press)
            {
                LeanTween.cancel(this.gameObject);
                LeanTween.scale(this.gameObject, Vector3.one, 0.15f).setOnComplete(() =>
                {
                    LeanTween.scale(this.gameObject, Vector3.one * pressScale.Value, 1).setLoopPingPong();
                });
            }
        }
    }
}
