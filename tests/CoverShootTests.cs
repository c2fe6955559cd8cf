/*
 * Runs the cover shoot from the map's photo popup through its steps: three shots written to cache
 * files and kept by photo id, picking one, placing stickers on it, uploading, the vote count-up
 * preview, and the return to the map. EnterCoverShoot clears the static shoot data and boots with
 * an optional profile set-up, so tests can switch the contest mode or add saved replays.
 * TakeThreeShots and ReachStickers build on it, and the tests then check scene loads, saved data,
 * statistics, log lines and the cache files left behind.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Game.Contest;
using Game.CoverShoot;
using Game.GLD;
using Game.Role;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using ZenmeNia;

namespace Game.Tests
{
    /// <summary>The cover shoot: three shots, the pick, the stickers, uploading and preview, the photo duel.</summary>
    public class CoverShootTests
    {
        private static GLDControl GLD => TallenorRoot.GetInstance<GLDControl>();

        private static GameRoleModule Profile => TallenorRoot.GetInstance<GameRoleModule>();

        private static CoverShootData Data => CoverShootData.Instance;

        /// <summary>
        /// Boots past the intro (the shoot data, which lives as long as the game, made afresh), sets
        /// up the profile, enters the map and picks the shoot type in the photo popup.
        /// </summary>
        private static void EnterCoverShoot(string shootType, System.Action<GameRoleModule> setUp = null)
        {
            // CoverShootData keeps a static _instance that outlives scenes; clearing it by
            // reflection before each boot gives every test fresh photos, stickers and selection
            // instead of what an earlier test left.
            typeof(CoverShootData).GetField("_instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
            // The set-up callback runs during the boot, so profile changes such as the contest
            // mode or saved replays are in place before the map and the shoot read them.
            Play.BootToMap(() => setUp?.Invoke(Profile));
            Player.Program.Execute("tap PhotoNPC");
            Host.Run(2f);
            Player.Program.Execute("tap " + shootType);
            Host.Run(3f);
        }

        /// <summary>The three shots, each given the time its flash and fly-in take.</summary>
        private static void TakeThreeShots()
        {
            // Three taps match the shot counter's starting value of 3; each tap gets one second
            // for its flash and fly-in.
            for (int i = 0; i < 3; i++)
            {
                Player.Program.Execute("tap takePhoto");
                Host.Run(1f);
            }
            // One more second lets the last shot settle before the pick is tapped.
            Host.Run(1f);
        }

        /// <summary>A Fans shoot up to the sticker step, with the second photo picked.</summary>
        private static void ReachStickers(System.Action<GameRoleModule> setUp = null)
        {
            EnterCoverShoot("fans", setUp);
            TakeThreeShots();
            Player.Program.Execute("tap photo2");
            Player.Program.Execute("tap SureSelect");
            Host.Run(1f);
        }

        /// <summary>The player's votes of the show, as the contest unit reports them.</summary>
        private static int PlayerVotes => int.Parse(Play.Log.Single(line => line.StartsWith("VOTE RESULT: PlayerVotes: ")).Split(' ')[3].TrimEnd(','));

        [Fact]
        public void AFansShootTakesThreeShotsIntoFilesAndTheirSlotsAndPickingTheSecondOpensTheStickerStepOnIt()
        {
            EnterCoverShoot("fans");
            Assert.True(Play.SceneLoaded(9, "CoverShoot"));
            // "3" is the number of shots left before any is taken.
            Assert.Equal("3", Play.Find("_shotCounter").GetComponent<Text>().text);
            Assert.NotNull(Play.Find("phone@contest_selfie_01(Clone)"));
            // Merely entering the shoot marks the Photo first-time step complete, before any shot
            // is taken.
            Assert.True(GLD.FTUEUnit.IsStepCompleted(GLDFTUEStepId.Photo));

            // Held before the shots because after the third one the button is deactivated.
            GameObject shot = Play.Find("takePhoto");
            TakeThreeShots();
            // Each shot is written as a shot_*.png file in the temporary cache; later tests check
            // these files are gone after leaving.
            Assert.Equal(3, Directory.GetFiles(Application.temporaryCachePath, "shot_*.png").Length);
            Assert.Equal(new[] { CoverPhotoID.CS_Cover_01, CoverPhotoID.CS_Cover_02, CoverPhotoID.CS_Cover_03 }, Data.PlayerPhotoDict.Keys.OrderBy(id => id));
            Assert.False(shot.activeSelf);

            Player.Program.Execute("tap photo2");
            Player.Program.Execute("tap SureSelect");
            Assert.Equal(CoverPhotoID.CS_Cover_02, Data.SelectPhotoId);
            Assert.NotNull(Object.FindObjectOfType<ContestFilterStickerView>());
            // Assert.Same: the sticker step shows the picked shot's own texture, the one stored
            // under CS_Cover_02.
            Assert.Same(Data.PlayerPhotoDict[CoverPhotoID.CS_Cover_02], Play.Find("m_ContentImage").GetComponent<Image>().sprite.texture);
            Assert.Equal(55, Play.Find("m_GridSticker").transform.childCount);
        }

        [Fact]
        public void AFreeStickerTappedOrDroppedLandsOnThePhotoAnRVStickerIsUnlockedByTheVideoAndTheDownloadGoesToTheGallery()
        {
            ReachStickers();
            Transform photo = Play.Find("m_ContentImage").transform.parent;
            // A tapped free sticker is parented to the photo and placed off centre, its x distance
            // from the centre between 120 and 200 local units.
            Player.Program.Execute("tap StickerItem_000");
            ContestStickerOperateItemView tapped = Assert.Single(Data.Stickers);
            Assert.Same(photo, tapped.transform.parent);
            Assert.InRange(Mathf.Abs(tapped.transform.localPosition.x), 120f, 200f);

            // StickerItem_001 needs a rewarded video: the tap plays Contest_Stickers_1, then the
            // sticker is added and the UseRV count goes from 0 to 1.
            Player.Program.Execute("tap StickerItem_001");
            Host.Run(1f);
            Assert.Contains("[ads] rewarded video Contest_Stickers_1 watched", Play.Log);
            Assert.Equal(2, Data.Stickers.Count);
            Assert.Equal(1, GLD.StatisticsUnit.GetCount(GLDStatisticsCountType.UseRV));

            // A sticker dropped on the content image lands at the photo's centre, local position
            // zero, unlike the off-centre spot a tap gives.
            Player.Program.Execute("drag StickerItem_002 m_ContentImage");
            Assert.Equal(Vector3.zero, Data.Stickers[2].transform.localPosition);
            Assert.Same(photo, Data.Stickers[2].transform.parent);

            // The download saves the composed preview, ending in contest_preview.png, to the
            // gallery.
            Player.Program.Execute("tap btnDownload");
            Assert.Contains(Play.Log, line => line.StartsWith("[gallery] saved ") && line.EndsWith("contest_preview.png"));
        }

        [Fact]
        public void APlacedStickerIsMovedScaledAndTurnedByItsHandlesAndRemovedByItsCloseButton()
        {
            ReachStickers();
            Player.Program.Execute("tap StickerItem_000");
            ContestStickerOperateItemView sticker = Data.Stickers[0];
            // Dragging the placed clone onto the image recentres it, just like a dropped sticker.
            Player.Program.Execute("drag ContestStickerOperateItem(Clone) m_ContentImage");
            Assert.Equal(Vector3.zero, sticker.transform.localPosition);

            // One drag of the scale handle both resizes and turns the sticker's Content, so width
            // and rotation are checked after the same gesture, each to one decimal place.
            Player.Program.Execute("drag btnScale btnDownload");
            RectTransform content = (RectTransform)sticker.transform.Find("Content");
            Assert.Equal(141.4f, content.sizeDelta.x, 1);
            Assert.Equal(315f, content.localEulerAngles.z, 1);

            // The close button also takes the sticker out of Data.Stickers.
            Player.Program.Execute("tap btnOperateClose");
            Assert.Empty(Data.Stickers);
        }

        [Fact]
        public void NextUploadsThePhotoWithItsStickersThenThePreviewCountsTheVotesUpAndReturnsToTheMapWithThePhotoStar()
        {
            ReachStickers();
            Player.Program.Execute("tap StickerItem_000");
            Player.Program.Execute("tap btnStickerNext");
            // Next records one save info per placed sticker, here one, and opens the upload panel.
            Assert.Single(Data.PlayerStickerSaveInfos);
            Assert.NotNull(Object.FindObjectOfType<CSUpLoadingPanel>());
            while (Object.FindObjectOfType<CSPreviewPanel>() == null) Host.Frame();
            Text votes = Play.Find("_heartNumText").GetComponent<Text>();
            Host.Run(2f);
            // The count-up ends on the contest unit's result; PlayerVotes takes the fourth
            // space-separated token of the log line, so "VOTE RESULT: PlayerVotes: 42," gives 42
            // once the comma is trimmed.
            Assert.Equal(PlayerVotes.ToString(), votes.text);

            while (Play.SceneLoads(2, "Map") < 2) Host.Frame();
            // Back on the map the photo styling is queued, key_photofreak is 1 and the shot files
            // have been deleted.
            Assert.Equal(new[] { GLDStylingType.Photo }, GLD.StylingUnit.WillAddStylingTypes);
            Assert.Equal(1, PlayerPrefs.GetInt("key_photofreak"));
            Assert.Empty(Directory.GetFiles(Application.temporaryCachePath, "shot_*.png"));
        }

        [Fact]
        public void APhotoModeShootEndsInThePhotoDuelWhoseLossIsSavedAndEndsTheGame()
        {
            // With the saved contest mode set to Photo, Next leads into the photo duel instead of
            // the preview.
            ReachStickers(profile => profile.ContestSaveData.contestMode = ContestMode.Photo);
            Player.Program.Execute("tap btnStickerNext");
            // Twelve seconds covers the upload and the duel through to its result.
            Host.Run(12f);
            Assert.NotNull(Object.FindObjectOfType<PhotoContestControl>());
            Assert.Contains("[popup] contest_popup_gameover opened", Play.Log);
            GameRoleData saved = Play.Saved();
            // The lost duel saves the mode back as Contest and stores the player's votes as likes.
            Assert.Equal(ContestMode.Contest, saved.contestSaveData.contestMode);
            Assert.Equal(PlayerVotes, saved.likes);
        }

        [Theory]
        [InlineData(false, "cyrwheel", new[] { 1, 2, 3, 4 })]
        [InlineData(true, "swing", new[] { 3, 2 })]
        public void TrainingLoopsTheFirstSavedRoutineOrTheDefaultOneOnTheRoleWithItsProp(bool saved, string type, int[] moves)
        {
            EnterCoverShoot("training", profile =>
            {
                if (saved)
                {
                    // Each saved step is a Trapze step carrying one of the given indices in order.
                    List<ContestStepData> steps = moves.Select(index => new ContestStepData { type = ContestType.Trapze, index = index }).ToList();
                    profile.ReplayData.AddContestReplayData(new ContestReplayItemData { type = ContestType.Trapze, stepDataList = steps });
                }
            });
            TallenorRoleAnimation role = TallenorRoot.GetInstance<TallenorRoleControl>().CurRole.Animation;
            // Without a saved routine the role uses the cyrwheel controller, with one the swing
            // controller; the matching prop clone must also exist.
            Assert.Equal("draw_" + type + "_player", role.animator.runtimeAnimatorController.name);
            Assert.NotNull(Play.Find("draw_" + type + "_prop(Clone)"));
            List<string> played = new List<string>();
            // Hooked only after entering, so just the clips of the training loop are recorded.
            role.m_OnPlayAnimation = animation => played.Add(animation.AnimName);
            Host.Run(moves.Length * 2f);
            // "{1:D2}" pads the index to two digits: swing with moves {3, 2} gives swing_dance03
            // then swing_dance02.
            string[] routine = moves.Select(index => string.Format("{0}_dance{1:D2}", type, index)).ToArray();
            int first = System.Array.IndexOf(routine, played[0]);
            // Recording can begin mid-routine, so the expected list starts at the first played
            // clip and wraps: for cyrwheel {1,2,3,4} starting at cyrwheel_dance03, first is 2 and
            // the order is dance03, dance04, dance01, dance02, dance03 and so on.
            Assert.Equal(played.Select((name, i) => routine[(first + i) % routine.Length]), played);
            // More clips than the routine holds shows it loops rather than playing once.
            Assert.True(played.Count > routine.Length);
        }

        [Theory]
        [InlineData("back")]
        [InlineData("tap Common_Back")]
        public void BackLeavesAJudgesShootForTheMapWithoutItsShots(string line)
        {
            EnterCoverShoot("judges");
            // A judges shoot shows four active objects whose names start with referee00.
            Assert.Equal(4, Host.ActiveObjects.Count(go => go.name.StartsWith("referee00")));
            // One shot is taken so there is a cache file for leaving to remove.
            Player.Program.Execute("tap takePhoto");
            Host.Run(1f);
            Player.Program.Execute(line);
            Host.Run(3f);
            Assert.True(Play.SceneLoaded(2, "Map"));
            // Both the back key and the on-screen back button delete the shots taken so far.
            Assert.Empty(Directory.GetFiles(Application.temporaryCachePath, "shot_*.png"));
        }

        [Fact]
        public void BackInTheTrainingShootReachesTheMapWithNoExceptionLogged()
        {
            EnterCoverShoot("training");
            Player.Program.Execute("back");
            Host.Run(3f);
            Assert.Equal(2, Play.SceneLoads(2, "Map"));
            // The map must load a second time with no log line starting with "Exception: ".
            Assert.DoesNotContain(Play.Log, line => line.StartsWith("Exception: "));
        }
    }
}
