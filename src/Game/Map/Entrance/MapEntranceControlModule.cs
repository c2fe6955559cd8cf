/*
 * Sets up the map-entrance scope: nine entrance signals and the NPC audio table are bound when the
 * module initialises and unbound on cleanup. The one MapEntranceControl held here registers itself
 * so other code can reach it through Control or by injection. Bindings are added after the base
 * class sets up and removed before it cleans up.
 */
using UnityEngine;
using ZenmeNia;
using strange.extensions.signal.impl;
namespace Game.Map.Entrance
{
    public class MapEntranceControlModule : TallenorModuleBase
    {
        protected override void InitSignals()
        {
            base.InitSignals();

            Bind<MapEntranceStartupSignal>();
            Bind<MapEntranceWillEnterSignal>();
            Bind<MapEntranceExitedSignal>();
            Bind<MapEntranceShowNPCSignal>();
            Bind<MapEntranceHideNPCSignal>();
            Bind<MapEntranceHittedSignal>();
            Bind<MapContestStarFillFullSignal>();
            Bind<MapEntranceShowNPCBubbleSignal>();
            Bind<MapEntranceHideNPCBubbleSignal>();
        }

        protected override void CleanSignals()
        {
            Unbind<MapEntranceStartupSignal>();
            Unbind<MapEntranceWillEnterSignal>();
            Unbind<MapEntranceExitedSignal>();
            Unbind<MapEntranceShowNPCSignal>();
            Unbind<MapEntranceHideNPCSignal>();
            Unbind<MapEntranceHittedSignal>();
            Unbind<MapContestStarFillFullSignal>();
            Unbind<MapEntranceShowNPCBubbleSignal>();
            Unbind<MapEntranceHideNPCBubbleSignal>();

            base.CleanSignals();
        }

        protected override void InitDatas()
        {
            base.InitDatas();

            Bind<MapEntranceNPCAudioConfigData>();
        }

        protected override void CleanDatas()
        {
            Unbind<MapEntranceNPCAudioConfigData>();

            base.CleanDatas();
        }

        private MapEntranceControl _control;
        public MapEntranceControl Control { get { return _control; } }
        /// <summary>
        /// Replaces any earlier control: the old one is unbound first, so only the newest instance
        /// stays bound as a value. A null argument is ignored.
        /// </summary>
        public void RegisterControl(MapEntranceControl control)
        {
            if (control == null)
            {
                return;
            }

            if (_control != null)
            {
                UnRegisterControl(_control);
            }

            _control = control;
            BindValue(_control);
        }

        /// <summary>
        /// Only the control currently held is unbound. A stale or null instance leaves the binding
        /// alone, so an old control cleaning up after a new one has registered cannot remove the
        /// new one.
        /// </summary>
        public void UnRegisterControl(MapEntranceControl control)
        {
            if (control == null || control != _control)
            {
                return;
            }

            Unbind<MapEntranceControl>();
            _control = null;
        }
    }
}
