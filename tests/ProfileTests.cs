/*
 * Tests what the player profile keeps. Defaults are written on a first run and read back by the
 * next boot into the same data folder. Rank rivals move on as rivals fail. Role snapshots are
 * saved and loaded as textures. Play.NewDataFolder gives the persistence test a fresh folder, so
 * saves from other tests are not read.
 */
using Game.Rank;
using Game.Role;
using Game.Snapshot;
using UnityEngine;
using Xunit;
using ZenmeNia;

namespace Game.Tests
{
    public class ProfileTests
    {
        [Fact]
        public void TheFirstRunSavesTheProfileDefaultsAndTheNextRunReadsChangesBack()
        {
            string data = Play.NewDataFolder();
            Play.BootToCoverPage(dataFolder: data);
            GameRoleModule profile = TallenorRoot.GetInstance<GameRoleModule>();
            GameRoleData saved = Play.Saved();
            Assert.Equal(("You", 5000), (saved.roleName, saved.likes));
            Assert.Equal(new[] { 1, 2, 3 }, saved.rankData.competitorList);
            profile.RoleName = "Ann";
            profile.Likes = 7;
            // SaveState writes the changes before the second boot reads the same folder and builds
            // a new GameRoleModule.
            profile.SaveState();

            Play.BootToCoverPage(dataFolder: data);
            profile = TallenorRoot.GetInstance<GameRoleModule>();
            Assert.Equal(("Ann", 7), (profile.RoleName, profile.Likes));
        }

        [Fact]
        public void EachWinPassesTheFailedRivalSoTheSeasonEndsInADuelWithTheTopRival()
        {
            RankData rank = new RankData();
            rank.Init();
            // Failing rival 2 out of 1, 2, 3 removes it and brings in 4, giving 1, 3, 4.
            rank.SetFailed(2);
            rank.UpdateCompetitorList();
            Assert.Equal(new[] { 1, 3, 4 }, rank.competitorList);

            // Each round fails the first rival, so one is replaced at a time. The list ends as the
            // single rival 15, and GetTopCount then reports 14.
            while (rank.competitorList.Count > 1)
            {
                rank.SetFailed(rank.competitorList[0]);
                rank.UpdateCompetitorList();
            }
            Assert.Equal(new[] { 15 }, rank.competitorList);
            Assert.Equal(14, rank.GetTopCount());
        }

        [Fact]
        public void ASavedSnapshotLoadsBackAtItsSizeAndAMissingOneLoadsAsNull()
        {
            Play.BootToCoverPage();
            Camera camera = new GameObject("snapshot camera").AddComponent<Camera>();
            GameObject role = Object.Instantiate(TallenorRoot.GetInstance<TallenorRoleControl>().CurRole.gameObject);
            RoleSnapshoter.Instance.SaveSnapshot(RoleSnapshotId.Poster, camera, role);

            Texture2D poster = RoleSnapshoter.Instance.LoadSnapshot(RoleSnapshotId.Poster);
            // The snapshot loads back at 314 by 556. Pixel 157, 278 is its centre and must be
            // white with zero alpha.
            Assert.Equal((314, 556), (poster.width, poster.height));
            Assert.Equal(new Color(1f, 1f, 1f, 0f), poster.GetPixel(157, 278));
            // Avatar was never saved, so loading it gives null.
            Assert.Null(RoleSnapshoter.Instance.LoadSnapshot(RoleSnapshotId.Avatar));
        }
    }
}
