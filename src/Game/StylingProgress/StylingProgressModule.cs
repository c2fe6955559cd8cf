/*
 * Registers the five styling progress signal types through the module's Bind when the signals are
 * set up, and removes the same five through Unbind on cleanup. Base setup runs before this
 * module's bindings, and base cleanup runs after they are removed.
 */
using ZenmeNia;

namespace Game.StylingProgress
{
	public class StylingProgressModule : TallenorModuleBase
	{
        protected override void InitSignals()
        {
            base.InitSignals();

            Bind<StylingProgressInitSignal>();
            Bind<StylingProgressAddStepSignal>();
            Bind<StylingProgresssCompletedSignal>();
            Bind<StylingProgresssCleanSignal>();
            Bind<StylingProgresssReachSignal>();
        }

        protected override void CleanSignals()
        {
            Unbind<StylingProgressInitSignal>();
            Unbind<StylingProgressAddStepSignal>();
            Unbind<StylingProgresssCompletedSignal>();
            Unbind<StylingProgresssCleanSignal>();
            Unbind<StylingProgresssReachSignal>();

            base.CleanSignals();
        }
    }
}
