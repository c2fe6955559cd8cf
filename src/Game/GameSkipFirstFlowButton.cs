/*
 * Debug button that flips the FTUE skip flag on GLDControl's FTUEUnit and shows the flag and the
 * overall step state in two labels. Outside god mode the object is deactivated at registration.
 */
using ZenmeNia;
using Game.GLD;
using UnityEngine;
using UnityEngine.UI;
namespace Game
{
    public class GameSkipFirstFlowButton : TallenorUINormalButton
    {
        [SerializeField]
        Text _ftueStatusText;
        [SerializeField]
        Text _buttonText;

        protected override void OnRegister()
        {
            base.OnRegister();
            if (!TallenorDebugSettingsData.Instance.IsGodModeEnabled)
            {
                gameObject.SetActive(false);
            }
            // Runs even when the object was just deactivated, so the labels still show the current
            // flag.
            UpdateDebugStatus();
        }

        protected override void OnClick()
        {
            base.OnClick();
            // Each click toggles the flag, so false becomes true and true becomes false, and then
            // the labels are refreshed.
            GLDControl.FTUEUnit.IsSkiped = !GLDControl.FTUEUnit.IsSkiped;
            UpdateDebugStatus();
        }

        [Inject]
        public GLDControl GLDControl { get; set; }

        void UpdateDebugStatus()
        {
            _buttonText.text = "Skip FTUE: " + this.GLDControl.FTUEUnit.IsSkiped;
            _ftueStatusText.text = this.GLDControl.FTUEUnit.AllStepState.ToString();
        }


    }
}
