/*
 * End-to-end checks of the contest flow, from the line-up through a show to its result.
 * EnterContest boots to the cover page, fills the final stars and runs the optional setUp on the
 * role module and GLDControl. It then saves the poster snapshot and enters the contest scene.
 * PastTheLineUp moves on to the category cards, and Show picks a category, enters the moves and
 * plays the dance until it ends. Outcomes are read from Play.Log, from the scene objects, and from
 * save data reloaded by booting again on the same data folder.
 */
using System;
using System.IO;
using System.Linq;
using Game.Contest;
using Game.GLD;
using Game.Rank;
using Game.Role;
using Game.Snapshot;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using ZenmeNia;

namespace Game.Tests
{
    public class ContestTests
    {
        /// <summary>
        /// A player with full final stars and a poster snapshot (and whatever setUp saves) enters the
        /// contest and sees the line-up; the contest's static signals are new, as on a fresh start.
        /// </summary>
        private static void EnterContest(string dataFolder = null, Action<GameRoleModule, GLDControl> setUp = null)
        {
            Play.BootToCoverPage(dataFolder: dataFolder);
            Play.NewStaticSignals();
            GLDControl gld = TallenorRoot.GetInstance<GLDControl>();
            gld.StylingUnit.FillFullFinalStar();
            // setUp runs after the stars are filled and before the snapshot and scene entry, so
            // the saved state it builds is what the contest reads.
            setUp?.Invoke(TallenorRoot.GetInstance<GameRoleModule>(), gld);
            Camera camera = new GameObject("snapshot camera").AddComponent<Camera>();
            RoleSnapshoter.Instance.SaveSnapshot(RoleSnapshotId.Poster, camera, TallenorRoot.GetInstance<TallenorRoleControl>().CurRole.gameObject);
            TallenorMainController.EnterScene(TallenorSceneID.Contest);
            Host.Run(3f);
        }

        /// <summary>Next on the line-up, the entrance, and the category cards popped in.</summary>
        private static void PastTheLineUp()
        {
            Player.Program.Execute("tap m_ButtonNext");
            Host.Run(4f);
        }

        /// <summary>
        /// The first category, the typed moves, Go, then the dance, drawing each shape shown when
        /// asked, until the result leaves for the map, opens a contest popup or offers the elimination.
        /// </summary>
        private static void Show(bool drawShapes, params string[] moves)
        {
            Player.Program.Execute("tap contest_type_Trapze");
            Host.Run(2f);
            foreach (string move in moves)
            {
                Player.Program.Execute(move);
            }
            Player.Program.Execute("tap m_GoButton");
            int drawn = 0;
            // The show counts as over at a logged contest popup, at the scene manager's line for
            // loading Map as build index 2, or once an elimination tip exists.
            bool Ended() => Play.Log.Any(line => line.StartsWith("[popup] contest_") || line == "[scene] 2 Map loaded")
                || UnityEngine.Object.FindObjectOfType<ContestEliminationTip>() != null;
            // At most 120 unscaled seconds run; the loop just stops at the limit, leaving the
            // asserts after Show to catch an unfinished show.
            for (float limit = Time.unscaledTime + 120f; Time.unscaledTime < limit && !Ended();)
            {
                string[] shown = Play.Log.Where(line => line.StartsWith("[draw] ")).ToArray();
                // Each new line such as "[draw] <shape> ..." is drawn once, in order, using its
                // second word; a draw takes the place of a frame in that pass of the loop.
                if (drawShapes && shown.Length > drawn) Player.Program.Execute("draw " + shown[drawn++].Split(' ')[1]);
                else Host.Frame();
            }
        }

        [Fact]
        public void AFullShowWithEveryShapeDrawnIsWonSavedAndEndsOnTheMap()
        {
            // A fresh data folder lets the reboot further down read only what this show saved.
            string data = Play.NewDataFolder();
            EnterContest(data);
            string[] names = Host.ActiveObjects.SelectMany(go => go.GetComponents<Text>()).Select(text => text.text).ToArray();
            // Empty texts are dropped and both sides are sorted, so only the set of names matters:
            // the player's "You" and the first three rival names.
            Assert.Equal(new[] { "You" }.Concat(RankConfigData.PlayersName.Take(3)).OrderBy(n => n), names.Where(n => n != "").OrderBy(n => n));
            PastTheLineUp();
            Assert.Contains("[audio] player_stage_steps", Play.Log);

            Show(true, "tap step1", "drag step2 slot2", "tap step3");

            // Six shapes were asked for across the three moves, and every one must have been drawn
            // without a miss.
            Assert.Equal(6, Play.Log.Count(line => line.StartsWith("[draw] ")));
            Assert.DoesNotContain("[audio] gesture_miss", Play.Log);
            Assert.True(Play.SceneLoaded(2, "Map"));
            Play.BootToCoverPage(dataFolder: data);
            GameRoleModule role = TallenorRoot.GetInstance<GameRoleModule>();
            ContestReplayItemData replay = Assert.Single(role.ReplayData.replayData);
            Assert.Equal(new[] { 1, 2, 3 }, replay.stepDataList.Select(step => step.index));
            // The contest folder must hold exactly one file, the replay's shot.
            Assert.Equal(new[] { replay.shotPath }, Directory.GetFiles(Path.Combine(Application.persistentDataPath, "contest")).Select(Path.GetFileName));
            Assert.Equal(2, TallenorRoot.GetInstance<GLDControl>().LevelUnit.CurrLevel);
            Assert.True(role.ContestSaveData.showRank);
        }

        [Fact]
        public void ALossToTheLowestRivalStoresTheEliminationAndShowsTheEliminationTip()
        {
            EnterContest();
            PastTheLineUp();
            // Repeating step1 without drawing shapes is meant to lose to the lowest rival.
            Show(false, "tap step1", "tap step1", "tap step1");

            Assert.NotNull(UnityEngine.Object.FindObjectOfType<ContestEliminationTip>());
            GameRoleModule role = TallenorRoot.GetInstance<GameRoleModule>();
            Assert.True(role.ContestSaveData.IsContestFailed);
            // The stored elimination index must equal the first entry of competitorList.
            Assert.Equal(role.RankData.competitorList[0], role.ContestSaveData.eliminationIndex);
        }

        [Fact]
        public void AnEliminationRoundLostShowsGameOverAndResetsTheSeason()
        {
            // The setUp puts the player in an elimination round after a first failure, two levels
            // up, with no contest mode set.
            EnterContest(setUp: (role, gld) =>
            {
                role.ContestSaveData.SetContestFailed(true);
                role.ContestSaveData.SetFirstFailedFinished();
                role.ContestSaveData.eliminationIndex = 1;
                role.ContestSaveData.contestMode = ContestMode.None;
                gld.LevelUnit.LevelUp();
                gld.LevelUnit.LevelUp();
            });
            PastTheLineUp();
            // In this state the map button is tapped after the line-up, and two seconds run before
            // the show.
            Player.Program.Execute("tap m_ButtonMap");
            Host.Run(2f);
            Show(false, "tap step1", "tap step2", "tap step3");

            Assert.Contains("[popup] contest_popup_gameover opened", Play.Log);
            GLDLevelUnit levels = TallenorRoot.GetInstance<GLDControl>().LevelUnit;
            // Losing the elimination round sends the player back to level 1 of season 2 and clears
            // the failed flag.
            Assert.Equal((1, 2), (levels.CurrLevel, levels.CurrSeason));
            Assert.False(TallenorRoot.GetInstance<GameRoleModule>().ContestSaveData.IsContestFailed);
        }

        [Fact]
        public void ALockedCategoryOpensTheMiniStoreAndStaysLockedAndBackStepsOutOfTheChoices()
        {
            EnterContest();
            PastTheLineUp();
            Player.Program.Execute("tap contest_type_Cyrwheel");
            Assert.Contains("[popup] " + TallenorPopupKeys.MiniStore + " opened", Play.Log);
            // Tapping the locked card opens the mini store but does not unlock it, and closing the
            // store leaves the card in place.
            Assert.True(Play.Find("contest_type_Cyrwheel").GetComponent<ContestTypeSelectState>().IsLocked);
            Player.Program.Execute("tap Close");
            Assert.NotNull(Play.Find("contest_type_Cyrwheel"));

            Player.Program.Execute("tap contest_type_Trapze");
            Assert.NotNull(Play.Find("slot1"));
            // The first back leaves the move slots for the cards; after two seconds a second back
            // returns to the map.
            Player.Program.Execute("back");
            Assert.Null(Play.Find("slot1"));
            Host.Run(2f);
            Player.Program.Execute("back");
            Host.Run(2f);
            Assert.True(Play.SceneLoaded(2, "Map"));
        }
    }
}
