/*
 * Scene module for the cover shoot. On init it binds its four signal types, the CoverShootData
 * singleton and the styling progress sub-module, and its clean steps unbind each of them.
 */
using ZenmeNia;

public class TallenorCoverShootModule : TallenorSceneModuleBase
{

    protected override void InitSignals()
    {
        base.InitSignals();
        Bind<CSCoverShowSingal>();
        Bind<CSStartSelectedSingal>();
        Bind<CSRetrySingal>();
        Bind<CSCreateStarSignal>();
    }
    protected override void CleanSignals()
    {
        base.CleanSignals();
        Unbind<CSCoverShowSingal>();
        Unbind<CSStartSelectedSingal>();
        Unbind<CSRetrySingal>();
        Unbind<CSCreateStarSignal>();
    }

    protected override void InitDatas()
    {
        base.InitDatas();
        BindValue(Game.CoverShootData.Instance);
    }
    protected override void CleanDatas()
    {
        base.CleanDatas();
        // Unbinding leaves the static CoverShootData instance alive, so a later InitDatas rebinds
        // the same object with its earlier photos and choices.
        Unbind<Game.CoverShootData>();
    }


    protected override void InitSubModules()
    {
        base.InitSubModules();
        BindSubModule<Game.StylingProgress.StylingProgressModule>();
    }

    protected override void CleanSubModules()
    {
        UnbindSubModule<Game.StylingProgress.StylingProgressModule>();
        base.CleanSubModules();
    }

}
