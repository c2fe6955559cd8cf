using Game.Contest;
using Game.GLD;
using Game.Snapshot;
using UnityEngine;
using Xunit;
using ZenmeNia;

namespace Game.Tests
{
    public class ContestTests
    {
        /// <summary>A player with full final stars and a poster snapshot, past the line-up and the entrance, at the categories.</summary>
        private static void BootToCategories()
        {
            Play.BootToCoverPage();
            TallenorRoot.GetInstance<GLDControl>().StylingUnit.FillFullFinalStar();
            Camera camera = new GameObject("snapshot camera").AddComponent<Camera>();
            RoleSnapshoter.Instance.SaveSnapshot(RoleSnapshotId.Poster, camera, TallenorRoot.GetInstance<TallenorRoleControl>().CurRole.gameObject);
            TallenorMainController.EnterScene(TallenorSceneID.Contest);
            Host.Run(3f);
            Player.Program.Execute("tap m_ButtonNext");
            Host.Run(4f);
        }

        [Fact]
        public void ALockedCategoryOpensTheMiniStoreAndStaysLockedAndBackStepsOutOfTheChoices()
        {
            BootToCategories();
            Player.Program.Execute("tap contest_type_Cyrwheel");
            Assert.Contains("[popup] " + TallenorPopupKeys.MiniStore + " opened", Play.Log);
            Assert.True(Play.Find("contest_type_Cyrwheel").GetComponent<ContestTypeSelectState>().IsLocked);
            Player.Program.Execute("tap Close");
            Assert.NotNull(Play.Find("contest_type_Cyrwheel"));

            Player.Program.Execute("tap contest_type_Trapze");
            Assert.NotNull(Play.Find("slot1"));
            Player.Program.Execute("back");
            Assert.Null(Play.Find("slot1"));
            Host.Run(2f);
            Player.Program.Execute("back");
            Host.Run(2f);
            Assert.True(Play.SceneLoaded(2, "Map"));
        }
    }
}
