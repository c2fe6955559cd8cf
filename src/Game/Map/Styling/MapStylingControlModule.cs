/*
 * Binds the two styling signals when the module starts and unbinds them before the base class
 * cleans up.
 */
using ZenmeNia;
using Game.GLD;

namespace Game.Map.Styling
{
    public class MapStylingControlModule : TallenorModuleBase
    {
        protected override void InitSignals()
        {
            base.InitSignals();

            Bind<MapStylingStartupModuleSignal>();
            Bind<MapStylingModuleExitedSignal>();
        }

        protected override void CleanSignals()
        {
            Unbind<MapStylingStartupModuleSignal>();
            Unbind<MapStylingModuleExitedSignal>();

            base.CleanSignals();
        }
    }
}
