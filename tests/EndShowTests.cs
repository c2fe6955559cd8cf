/*
 * Checks the end show the map runs after a won contest and the popups it opens: rank, trophy,
 * replay gallery, season, special offer, photo entrance and rate us. WonShow boots and saves a
 * profile with showRank set, season 1 replays, the rank failed at 1 and the competitor list
 * updated. StartEndShow enters the map, waits for its next load, hooks the start and end signals
 * and waits for the start. Tests then tap or let time pass and check which popups opened, counted
 * from the log, what they show, what was saved and that the flow ended once.
 */
using System;
using System.IO;
using System.Linq;
using Game.Common;
using Game.Contest;
using Game.GLD;
using Game.Map.EndShow;
using Game.Map.Entrance;
using Game.Role;
using TabTale;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using ZenmeNia;

namespace Game.Tests
{
    /// <summary>The end show the map runs after a contest, and the popups it opens.</summary>
    public class EndShowTests
    {
        /// <summary>
        /// Counts flow-ended signals since the latest StartEndShow; most tests expect exactly one.
        /// </summary>
        private int m_Ended;

        /// <summary>Boots and saves a won show (showRank, the rival passed, the replays).</summary>
        private static GameRoleModule WonShow(int replays = 1)
        {
            Play.BootToCoverPage();
            GameRoleModule profile = TallenorRoot.GetInstance<GameRoleModule>();
            profile.ContestSaveData.showRank = true;
            // Levels 1 to replays of season 1, so replays: 2 saves episodes 1 and 2.
            for (int level = 1; level <= replays; level++)
            {
                ContestReplayItemData replay = new ContestReplayItemData { season = 1, level = level };
                replay.SetRandomTalk();
                profile.ReplayData.AddContestReplayData(replay);
            }
            profile.RankData.SetFailed(1);
            profile.RankData.UpdateCompetitorList();
            profile.SaveState();
            return profile;
        }

        /// <summary>
        /// Enters the map, which runs its end show after its first-time flow; ready runs once the
        /// map has loaded, before the end show starts.
        /// </summary>
        private void StartEndShow(Action ready = null)
        {
            // The load count before entering; the loop below waits until it grows, so an earlier
            // map load does not count.
            int entries = Play.SceneLoads(2, "Map");
            TallenorMainController.EnterScene(TallenorSceneID.Map);
            while (Play.SceneLoads(2, "Map") == entries) Host.Frame();
            // Reset on every call, so a second end show in the same test is counted on its own.
            m_Ended = 0;
            bool started = false;
            // Hooked after the map load but before the end show starts, so the start is never
            // missed.
            TallenorRoot.GetInstance<MapEndShowFlowEndedSignal>().AddListener(() => m_Ended++);
            TallenorRoot.GetInstance<MapEndShowStartFlowSignal>().AddListener(() => started = true);
            // ready runs at the same point, letting a test add its own listeners before the start.
            ready?.Invoke();
            while (!started) Host.Frame();
            Host.Run(0.2f);
        }

        /// <summary>A won show whose rank has been seen, once the map's first-time step is done.</summary>
        private static GLDControl RankSeenAfterTheMapStep()
        {
            // With showRank cleared the rank tab is skipped and the other end-show steps are
            // reached.
            WonShow().ContestSaveData.showRank = false;
            GLDControl gld = TallenorRoot.GetInstance<GLDControl>();
            gld.FTUEUnit.CompleteStep(GLDFTUEStepId.Map);
            return gld;
        }

        private static Text Label(Component row, string name) => row.transform.Find(name).GetComponent<Text>();

        private static void Tap(string name)
        {
            Host.Tap(Play.Find(name));
            // Half a second after each tap lets its popup open or close.
            Host.Run(0.5f);
        }

        /// <summary>
        /// Counts exact "[popup] &lt;name&gt; opened" log lines.
        /// </summary>
        private static int Opened(string popup) => Play.Log.Count(line => line == "[popup] " + popup + " opened");

        [Fact]
        public void AWonShowOpensTheRankTabWhichLiftsThePlayerPastTheRivalAndClearsTheRank()
        {
            WonShow();
            StartEndShow();
            Assert.NotNull(Play.Find("m_Rank"));
            Assert.Null(Play.Find("m_Replay"));
            Text playerRank = Play.Find("m_Rank").GetComponentsInChildren<Game.Rank.RankItem>()
                .Where(row => Label(row, "m_TextName").text == "You").Select(row => Label(row, "m_TextRank")).Single();
            // The player's row, named "You", starts at rank 16, and the season label reads 1.
            Assert.Equal("16", playerRank.text);
            Assert.Equal("1", Play.Find("season_0").GetComponent<Text>().text);
            Assert.True(TallenorRoot.GetInstance<GLDControl>().MapUnit.IsRankVideoPopupInProgress);

            Host.Run(4f);
            // Four seconds later the row shows 15, one place up past the rival, the saved showRank
            // is false and the rank tab has closed.
            Assert.Equal("15", playerRank.text);
            Assert.False(Play.Saved().contestSaveData.showRank);
            Assert.Null(Play.Find("m_Rank"));
            Assert.False(TallenorRoot.GetInstance<GLDControl>().MapUnit.IsRankVideoPopupInProgress);
            Assert.Equal(1, m_Ended);
        }

        [Fact]
        public void WithATrophyToPlaceThePopupOpensOnTheTrophyTabAndFliesItIntoItsSlot()
        {
            GameRoleModule profile = WonShow();
            profile.TrophyData.Add();
            profile.SaveState();
            StartEndShow();
            Assert.NotNull(Play.Find("m_TrophyControl"));
            TrophyItem slot = Play.Find("trophy_1").GetComponent<TrophyItem>();
            Assert.Equal(0, slot.Count);

            Host.Run(4f);
            // The trophy slot goes from empty to one after the fly-in.
            Assert.Equal(1, slot.Count);
            GameRoleData saved = Play.Saved();
            Assert.False(saved.contestSaveData.showRank);
            // Placing the trophy clears needPlay as well as showRank in the save.
            Assert.False(saved.trophyData.needPlay);
            Assert.Equal(1, m_Ended);
        }

        [Fact]
        public void TheGallerySlidesBetweenTwoSavedReplaysAndPlaysTheOneShown()
        {
            GameRoleModule profile = WonShow(replays: 2);
            Directory.CreateDirectory(ContestData.GetLoadPath(string.Empty));
            // A 4 by 2 PNG written to the replay load folder becomes the second replay's shot; the
            // gallery item shows it, width 4.
            File.WriteAllBytes(ContestData.GetLoadPath("shot.png"), new Texture2D(4, 2).EncodeToPNG());
            profile.ReplayData.replayData[1].shotPath = "shot.png";
            StartEndShow();
            Tap("m_ButtonVideo");
            Text title = Play.Find("m_Tittle").GetComponent<Text>();
            // The gallery opens on the newest replay, episode 2, with no right arrow.
            Assert.Equal("Season 1 Episode 2", title.text);
            Assert.Equal(4, Play.Find("item_1").GetComponentInChildren<Image>().sprite.texture.width);
            Assert.Null(Play.Find("replay_right"));

            Tap("replay_left");
            Assert.Equal("Season 1 Episode 1", title.text);
            // Sliding left to episode 1, the first replay, hides the left arrow.
            Assert.Null(Play.Find("replay_left"));

            Tap("replay_play");
            // Play makes the shown replay current and loads scene 8, ContestReplay.
            Assert.Same(profile.ReplayData.replayData[0], profile.CurReplayData);
            Assert.True(Play.SceneLoaded(8, "ContestReplay"));
        }

        [Fact]
        public void ALevelUpOpensTheSeasonPopupOnceWithTheUnlockedMove()
        {
            GameRoleModule profile = WonShow();
            profile.ContestSaveData.showRank = false;
            GLDLevelUnit levels = TallenorRoot.GetInstance<GLDControl>().LevelUnit;
            levels.LevelUp();
            // LevelUp leaves the Season flow pending until the end show opens the season popup.
            Assert.True(levels.IsEndShowFlowPending(GLDLevelEndShowFlowType.Season));
            StartEndShow();
            Assert.Equal(1, Opened("SeasonPopup"));
            Assert.False(levels.IsEndShowFlowPending(GLDLevelEndShowFlowType.Season));
            Host.Run(2f);
            Assert.NotNull(Play.Find("step"));
            Assert.Equal("2", Play.Find("level").GetComponentInChildren<Text>().text);

            Tap("m_ButtonComplete");
            Assert.Equal(1, m_Ended);
            // With no Season flow pending, a second end show does not open the season popup again
            // and still ends once.
            StartEndShow();
            Assert.Equal(1, Opened("SeasonPopup"));
            Assert.Equal(1, m_Ended);
        }

        [Fact]
        public void TheSpecialOfferWaitsForTwoShowsAndThreeDaysAndGetNowLeavesItUnbought()
        {
            GLDControl gld = RankSeenAfterTheMapStep();
            // Two completed shows alone do not open the offer: without three days since first play
            // it stays shut, though notifications are registered.
            gld.StatisticsUnit.IncreaseCount(GLDStatisticsCountType.CompleteShow);
            gld.StatisticsUnit.IncreaseCount(GLDStatisticsCountType.CompleteShow);
            StartEndShow();
            Assert.Equal(0, Opened("special_offer/special_offer_popup"));
            Assert.Equal(1, m_Ended);
            Assert.Contains(Play.Log, line => line.StartsWith("[notifications] registered"));

            // Moving first play three days back meets the other condition, and the next end show
            // opens the offer once.
            gld.LifeCycleUnit.LifeCycleRecordData.FirstPlayTime = DateTime.Now.AddDays(-3);
            StartEndShow();
            Assert.Equal(1, Opened("special_offer/special_offer_popup"));
            Tap("get_now");
            // Get now completes no purchase in the host, and the popup stays open.
            Assert.False(TallenorRoot.GetInstance<TallenorStoreControl>().IsPurchased(TallenorStoreID.SpecialDeal));
            Assert.NotNull(Play.Find("get_now"));

            Tap("close");
            // Closing leaves the offer bubble on the map.
            Assert.NotNull(Play.Find("special_offer_bubble(Clone)"));
            Assert.Equal(1, m_Ended);
        }

        [Fact]
        public void TheOfferBubbleReopensThePopupAndGoesWhenTheOfferEnds()
        {
            GLDControl gld = RankSeenAfterTheMapStep();
            // Starting the offer timer directly brings up the bubble without the popup opening.
            gld.LifeCycleUnit.StartSpecialOfferTimer();
            StartEndShow();
            Assert.Equal(0, Opened("special_offer/special_offer_popup"));
            Tap("special_offer_bubble(Clone)");
            Assert.Equal(1, Opened("special_offer/special_offer_popup"));
            Tap("close");
            Assert.NotNull(Play.Find("special_offer_bubble(Clone)"));

            // Reaching the offer-end timer removes the bubble within two seconds.
            gld.TimerUnit.ReachTargetNow(GLDTimerId.SpecialOfferEnd);
            Host.Run(2f);
            Assert.Null(Play.Find("special_offer_bubble(Clone)"));
        }

        [Fact]
        public void AShowThatGoesOnToPhotosOpensThePhotoEntranceOnce()
        {
            GameRoleModule profile = WonShow();
            profile.ContestGoPhoto = true;
            MapEntranceId entered = MapEntranceId.None;
            // The entrance listener is added through ready, before the end show starts.
            StartEndShow(() => TallenorRoot.GetInstance<MapEntranceStartupSignal>().AddListener(id => entered = id));
            Assert.Equal(MapEntranceId.Photo, entered);
            // The photo entrance opens, the flag is cleared and the rank video popup never opens.
            Assert.False(profile.ContestGoPhoto);
            Assert.Equal(0, Opened("RankVideoPopup"));
        }

        [Fact]
        public void RateUsOpensWhenPendingAndAskMeTurnsTheServiceOff()
        {
            GLDControl gld = RankSeenAfterTheMapStep();
            gld.LevelUnit.LevelUp();
            // The level up's Season flow is marked done, so the season popup stays shut and rate
            // us opens instead.
            gld.LevelUnit.CompleteEndShowFlow(GLDLevelEndShowFlowType.Season);
            StartEndShow();
            Assert.Equal(1, Opened("Panel_RateUSPop"));

            Host.Run(0.5f);
            Tap("AskMe");
            // AskMe turns the service off: ShouldShowRateUs is false afterwards.
            Assert.False(((RateUsService)TallenorRoot.GetInstance<IRateUsService>()).ShouldShowRateUs());
            Tap("Later");
            // Later closes the panel, and the flow ends once.
            Assert.Null(Play.Find("AskMe"));
            Assert.Equal(1, m_Ended);
        }
    }
}
