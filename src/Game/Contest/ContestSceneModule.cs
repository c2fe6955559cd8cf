/*
 * Binds a new ContestData for each scene init, which is what gets injected into the scene manager,
 * and unbinds it on cleanup.
 */
using ZenmeNia;

namespace Game.Contest
{
    public class ContestSceneModule : TallenorSceneModuleBase
    {
        protected override void InitDatas()
        {
            base.InitDatas();
            BindValue(new ContestData());
        }

        protected override void CleanDatas()
        {
            base.CleanDatas();
            Unbind<ContestData>();
        }
    }
}
