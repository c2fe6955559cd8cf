/*
 * Binds the three map avatar signal types after the base signals are set up, and unbinds them
 * before the base cleanup, mirroring the setup order.
 */
using ZenmeNia;

namespace Game.Map.Avatar
{
    public class MapAvatarModule : TallenorModuleBase
    {
        protected override void InitSignals()
        {
            base.InitSignals();

            Bind<MapAvatarSnapshotSignal>();
            Bind<MapAvatarUpdatedSignal>();
            Bind<MapAvatarRefreshLevelBarSignal>();
        }
        
        protected override void CleanSignals()
        {
            Unbind<MapAvatarSnapshotSignal>();
            Unbind<MapAvatarUpdatedSignal>();
            Unbind<MapAvatarRefreshLevelBarSignal>();
            
            base.CleanSignals();
        }
    }
}
