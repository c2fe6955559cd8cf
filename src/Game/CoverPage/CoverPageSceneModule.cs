/*
 * Adds the intro and tutorial scene-flow submodules to the cover page. Cleanup unbinds them before
 * the base cleanup runs.
 */
using ZenmeNia;

namespace Game.CoverPage
{
    public class CoverPageSceneModule : TallenorSceneModuleBase
    {
        protected override void InitSubModules()
        {
            base.InitSubModules();
            BindSubModule<Game.Intro.IntroModule>();
            BindSubModule<Game.FTUE.FTUESceneFlowModule>();
        }

        protected override void CleanSubModules()
        {
            UnbindSubModule<Game.Intro.IntroModule>();
            UnbindSubModule<Game.FTUE.FTUESceneFlowModule>();
            base.CleanSubModules();
        }
    }
}
