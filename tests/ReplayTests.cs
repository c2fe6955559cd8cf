/*
 * Tests contest replays. A ContestReplayItemData is built by hand and saved with the profile, and
 * the map's gallery is driven until the ContestReplay scene loads. The tests then follow the temp
 * role's clips frame by frame, tap through the rank popup and the map's end show, or press back to
 * pause. After a replay the map loads a second time, so SceneLoads(2, "Map") reaching 2 marks its
 * end. MapUnit's InProgressSubFlowId shows whether the end show is still open.
 */
using System.Collections.Generic;
using System.Linq;
using Game.Contest;
using Game.GLD;
using Game.Makeup;
using Game.Role;
using UnityEngine;
using Xunit;
using ZenmeNia;

namespace Game.Tests
{
    /// <summary>A saved contest played back from the end show's gallery, and its pause popup.</summary>
    public class ReplayTests
    {
        /// <summary>
        /// Saves a won show whose replay has these moves (role 2 in a leotard, hair 9 by its makeup,
        /// an effect halfway through the last move), enters the map, lets its rank play a second,
        /// then plays the replay from the Video tab; gives the replay's role.
        /// </summary>
        private static TallenorRoleEntity PlayFromGallery(params int[] moves)
        {
            Play.BootToCoverPage();
            GameRoleModule profile = TallenorRoot.GetInstance<GameRoleModule>();
            profile.ContestSaveData.showRank = true;
            MakeupRoleData makeup = profile.MakeUpData.Clone();
            makeup.SetItemData(new MakeupRoleItemData { category = GameMakeupCategory.Hair, index = 9 });
            // The effect goes on the last move, aniIndex moves.Length - 1. With moves 2 and 5 that
            // is index 1, played as swing_dance05.
            ContestReplayItemData replay = new ContestReplayItemData
            {
                type = ContestType.Trapze,
                season = 1,
                level = 1,
                roleIndex = 2,
                stepDataList = moves.Select(index => new ContestStepData { type = ContestType.Trapze, index = index }).ToList(),
                dressList = new List<string> { "leotards_003_002" },
                makeupData = makeup,
                effectDataList = new List<ContestEffectData> { new ContestEffectData { aniIndex = moves.Length - 1, effect_index = 1, normalizedTime = 0.5f } },
            };
            replay.SetRandomTalk();
            profile.ReplayData.AddContestReplayData(replay);
            profile.SaveState();
            TallenorMainController.EnterScene(TallenorSceneID.Map);
            while (Play.Find("m_ButtonVideo") == null) Host.Frame();
            Host.Run(1f);
            Player.Program.Execute("tap m_ButtonVideo");
            // The play button is tapped directly through Host.Tap. One extra frame after
            // ContestReplay loads comes before temp is looked up.
            Host.Tap(Play.Find("replay_play"));
            while (!Play.SceneLoaded(8, "ContestReplay")) Host.Frame();
            Host.Frame();
            return Play.Find("temp").GetComponent<TallenorRoleEntity>();
        }

        [Fact]
        public void AReplayPlaysItsMovesInOrderOnTheSavedLookThenTheMapGoesOnWithItsEndShow()
        {
            TallenorRoleEntity role = PlayFromGallery(2, 5);
            Assert.Equal(new[] { "hair_009", "leotards_003_002" }, role.Dress.GetAllDressIds().OrderBy(id => id));
            // Matches the body colour the main role gets at preset index 2 in RoleTests, so
            // roleIndex 2 sets the replay's skin.
            Assert.Equal((Color)new Color32(238, 201, 216, 255), role.Body.GetRenderer(TallenorRoleRendererID.Body).material.color);

            List<string> moves = new List<string>();
            string effectMove = null;
            // Records each clip once when it changes, and the clip playing when a ContestEffect
            // first appears, until the map has loaded twice.
            while (Play.SceneLoads(2, "Map") < 2)
            {
                string move = role.Animation._CurPlayingClip.name;
                if (moves.LastOrDefault() != move) moves.Add(move);
                if (effectMove == null && Object.FindObjectOfType<ContestEffect>() != null) effectMove = move;
                Host.Frame();
            }
            // Moves 2 and 5 play as swing_dance02 and then swing_dance05.
            Assert.Equal(new[] { "swing_dance02", "swing_dance05" }, moves);
            Assert.Equal("swing_dance05", effectMove);

            GLDMapUnit map = TallenorRoot.GetInstance<GLDControl>().MapUnit;
            Host.Run(1f);
            // After the replay the end show is open, and tapping close ends it.
            Assert.Equal(GLDMapSubFlowId.EndShow, map.InProgressSubFlowId);
            Host.Tap(Play.Find("close"));
            Host.Run(1f);
            Assert.Equal(GLDMapSubFlowId.None, map.InProgressSubFlowId);
        }

        [Fact]
        public void DuringTheReplayTheRankPopupUnderItTakesNoTapsAndTheMapsEndShowGoesOnAfterIt()
        {
            PlayFromGallery(2);
            // During the replay, the close tap must not reach the RankVideoPopup under it, which
            // stays open.
            Player.Program.Execute("tap close");
            Assert.NotNull(Object.FindObjectOfType<RankVideoPopup>());

            Play.RunUntil(() => Play.SceneLoads(2, "Map") == 2);
            GLDMapUnit map = TallenorRoot.GetInstance<GLDControl>().MapUnit;
            Host.Run(1f);
            // Once back on the map, the same close tap ends the end show.
            Player.Program.Execute("tap close");
            Assert.Equal(GLDMapSubFlowId.None, map.InProgressSubFlowId);
        }

        [Fact]
        public void BackPausesTheReplayResumeGoesOnAndMapLeavesBeforeTheEnd()
        {
            TallenorRoleEntity role = PlayFromGallery(1, 2, 3);
            List<string> later = new List<string>();
            // Clips started from here on are recorded. Leaving for the map before the end must
            // leave this list empty.
            role.Animation.m_OnPlayAnimation = move => later.Add(move.AnimName);
            AudioSource music = Play.Find("ContestReplay").GetComponent<AudioSource>();

            Player.Program.Execute("back");
            Assert.NotNull(Play.Find("m_PausePopup"));
            // Pausing sets timeScale to 0 and stops the replay music. Resume restores both.
            Assert.Equal(0f, Time.timeScale);
            Assert.False(music.isPlaying);

            Player.Program.Execute("tap m_ButtonResume");
            Assert.Null(Play.Find("m_PausePopup"));
            Assert.Equal(1f, Time.timeScale);
            Assert.True(music.isPlaying);

            Player.Program.Execute("back");
            Player.Program.Execute("tap m_ButtonMap");
            Assert.Equal(2, Play.SceneLoads(2, "Map"));
            Assert.Empty(later);
        }
    }
}
