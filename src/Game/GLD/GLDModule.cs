/*
 * Sets up the GLD part of the module's dependency bindings: the timer-reached signal, the
 * GLDStateModel, and a GLDControl component on the module's own GameObject. Each Clean method
 * unbinds its own entry before calling base, which reverses the order of its Init method.
 */
using ZenmeNia;

namespace Game.GLD
{
    public class GLDModule : TallenorModuleBase
    {
        #region Signal
        protected override void InitSignals()
        {
            base.InitSignals();

            Bind<GLDTimerTargetReachedSignal>();
        }

        protected override void CleanSignals()
        {
            Unbind<GLDTimerTargetReachedSignal>();

            base.CleanSignals();
        }
        #endregion

        #region Data infrastructure
        protected override void InitDatas()
        {
            base.InitDatas();

            Bind<GLDStateModel>();
        }

        protected override void CleanDatas()
        {
            Unbind<GLDStateModel>();

            base.CleanDatas();
        }
        #endregion

        #region Object
        protected override void InitObjects()
        {
            base.InitObjects();

            // Reuses a GLDControl already on this GameObject or adds one. That instance is then
            // bound, so every injection of GLDControl gets this same object.
            GLDControl gldControl = TallenorLoad.GetOrAddComponent<GLDControl>(gameObject);
            BindValue<GLDControl>(gldControl);
        }

        protected override void CleanObjects()
        {
            Unbind<GLDControl>();

            base.CleanObjects();
        }
        #endregion
    }
}
