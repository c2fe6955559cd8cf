/*
 * Registers RoleSelectItemClickSignal when the module sets up its signals and unbinds it on
 * cleanup, so role select items can inject and share it.
 */
using ZenmeNia;
using Game;
using Game.Role;
using strange.extensions.signal.impl;
using UnityEngine;

namespace Game
{
    public class RoleSelectModule : TallenorModuleBase
    {
        override protected void InitSignals()
        {
            base.InitSignals();
            Bind<RoleSelectItemClickSignal>();
        }

        override protected void CleanSignals()
        {
            Unbind<RoleSelectItemClickSignal>();
            base.CleanSignals();
        }
    }
}
