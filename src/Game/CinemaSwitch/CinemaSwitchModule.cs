/*
 * Binds the two camera switch signals into the module's injection context, along with a
 * CinemaSwitchControl found on this object or added to it, and unbinds them all on cleanup. Init
 * calls the base first and Clean calls it last, so the module's own bindings sit inside the base
 * setup.
 */
using ZenmeNia;

namespace Game.CinemaSwitch
{
    public class CinemaSwitchModule : TallenorModuleBase
    {
        #region Signal

        protected override void InitSignals()
        {
            base.InitSignals();

            Bind<CinemaSwitchCameraSignal>();
            Bind<CinemaSwitchCameraEndedSignal>();
        }

        protected override void CleanSignals()
        {
            Unbind<CinemaSwitchCameraSignal>();
            Unbind<CinemaSwitchCameraEndedSignal>();

            base.CleanSignals();
        }

        #endregion


        #region Object

        protected override void InitObjects()
        {
            base.InitObjects();

            var control = TallenorLoad.GetOrAddComponent<CinemaSwitchControl>(this.gameObject);
            BindValue(control);
        }

        protected override void CleanObjects()
        {
            Unbind<CinemaSwitchControl>();

            base.CleanObjects();
        }

        #endregion
    }
}
