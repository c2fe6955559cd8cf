/*
 * Points a hand hint at one of the child sick items while a spray or cotton tool is held.
 * ClinicHandSignal true hands the handTip transform to a randomly chosen remaining item. False
 * takes it back from the item chosen last.
 */
using System;
using UnityEngine;
using TabTale;
using UnityEngine.UI;
using ZenmeNia;

namespace Game.Clinic
{
    public class ClinicHandTipView : GameView
    {
        public Transform handTip;
        private ClinicSickItemView[] tipList;
        private int index;

        protected override void OnRegister()
        {
            base.OnRegister();
            clinicHandSignal.AddListener(SetTipState);
        }

        protected override void OnUnRegister()
        {
            base.OnUnRegister();
            clinicHandSignal.RemoveListener(SetTipState);
        }

        [Inject]
        public ClinicHandSignal clinicHandSignal { get; set; }

        protected override void Start()
        {
            base.Start();
            // The list is read once at Start and only ever shrinks after that.
            tipList = GetComponentsInChildren<ClinicSickItemView>();
        }

        void SetTipState(bool state)
        {
            if (state)
            {
                // Cured items are destroyed, so the pick is made among those still there.
                tipList = Array.FindAll(tipList, item => item != null);
                if (tipList.Length>0)
                {
                    index = UnityEngine.Random.Range(0, tipList.Length);
                    tipList[index].HandTrans = handTip;
                }
            }
            else
            {
                if (tipList.Length > 0)
                {               
                    // Uses the index from the last true signal, so a false that comes before any
                    // true clears item 0.
                    tipList[index].HandTrans = null;
                }
            }
        }
    }
}
