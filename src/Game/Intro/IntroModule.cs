/*
 * Binds the three intro signal types on init and unbinds them on cleanup. Binding happens after
 * the base signals and unbinding before them, so the order mirrors. The three signal classes carry
 * no payload.
 */
using UnityEngine;
using strange.extensions.signal.impl;

namespace Game.Intro
{
    public class IntroModule : ZenmeNia.TallenorModuleBase
    {
        protected override void InitSignals()
        {
            base.InitSignals();
            Bind<IntroEndedSignal>();
            Bind<IntroCleanedSignal>();
            Bind<IntroInterruptedSignal>();
        }

        protected override void CleanSignals()
        {
            Unbind<IntroEndedSignal>();
            Unbind<IntroCleanedSignal>();
            Unbind<IntroInterruptedSignal>();
            base.CleanSignals();
        }
    }

    public class IntroEndedSignal : Signal {}

    public class IntroCleanedSignal : Signal { }

    public class IntroInterruptedSignal : Signal { }
}
