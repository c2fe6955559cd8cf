using ZenmeNia;

namespace Game.FTUE
{
    /// <summary>
    /// Binds the first-time flow signals of a scene and of its end show.
    /// </summary>
    public class FTUESceneFlowModule : TallenorModuleBase
    {
        protected override void InitSignals()
        {
            base.InitSignals();
            Bind<FTUEStartSceneFlowSignal>();
            Bind<FTUESceneFlowEndedSignal>();
            Bind<FTUEStartEndShowFlowSignal>();
            Bind<FTUEEndShowFlowEndedSignal>();
        }

        protected override void CleanSignals()
        {
            Unbind<FTUEStartSceneFlowSignal>();
            Unbind<FTUESceneFlowEndedSignal>();
            Unbind<FTUEStartEndShowFlowSignal>();
            Unbind<FTUEEndShowFlowEndedSignal>();
            base.CleanSignals();
        }
    }
}
