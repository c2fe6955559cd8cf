/*
 * Hides the intro entrance button on Start unless the FTUE Intro step is completed.
 */
using UnityEngine;
using Game.GLD;

namespace MyNamespace
{
    public class IntroEntranceButton : ZenmeNia.TallenorUINormalButton
    {
        [Inject]
        public GLDControl gldControl { set; get; }

        protected override void Start()
        {
            base.Start();
            if(!gldControl.FTUEUnit.IsStepCompleted(GLDFTUEStepId.Intro))
            {
                this.gameObject.SetActive(false);
            }
        }

        protected override void OnClick()
        {
            base.OnClick();
            // handleClick stays false for 0.5 seconds after each click and is set back to true by
            // a delayed call on this object.
            handleClick = false;
            LeanTween.delayedCall(this.gameObject, 0.5f, () =>
            {
                handleClick = true;
            });
        }
    }
}
