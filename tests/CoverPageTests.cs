/*
 * Drives the cover page end to end through the test host: each test boots to the cover page, sends
 * player commands such as taps and back, advances simulated time, then checks scene loads, log
 * lines, global data and the quit flag. Each test boots afresh, so popup, log and quit state start
 * clean.
 */
using System.Linq;
using Game.CoverPage;
using Game.Intro;
using TabTale;
using UnityEngine;
using Xunit;
using ZenmeNia;

namespace Game.Tests
{
    public class CoverPageTests
    {
        [Fact]
        public void TheCoverPageModuleBindsItsSignalsAndTheManagerGetsThemInjected()
        {
            Play.BootToCoverPage();
            CoverPageSceneManager manager = Play.Find("CoverPage").GetComponent<CoverPageSceneManager>();
            // Assert.Same, not Equal: the manager must hold the very signal instance the root
            // container hands out, or dispatches made elsewhere would never reach it.
            Assert.Same(TallenorRoot.GetInstance<IntroEndedSignal>(), manager.IntroEndedSignal);
            Assert.NotNull(manager.gldControl);
        }

        [Fact]
        public void StartHidesTheCoverPageDispatchesTheSessionStartOnceAndEntersTheMap()
        {
            Play.BootToCoverPage();
            Player.Program.Execute("tap CoverPage_Start");
            // The store button is collapsed to zero scale as soon as Start is tapped, before any
            // time passes.
            Assert.Equal(Vector3.zero, Play.Find("CoverPage_Store").transform.localScale);
            Host.Run(3f);
            Assert.True(Play.SceneLoaded(2, "Map"));
            Assert.Null(Play.Find("CoverPage"));
            // FrontSceneID still reads CoverPage after the cover page has unloaded, recording
            // where the map was entered from.
            Assert.Equal(TallenorSceneID.CoverPage, TallenorRoot.GetInstance<GameGlobalData>().FrontSceneID);

            // Returning to the cover page and tapping Start again loads the map a second time, yet
            // the session-start line must appear only once across both starts.
            TallenorMainController.EnterScene(TallenorSceneID.CoverPage);
            Host.Run(3f);
            Player.Program.Execute("tap CoverPage_Start");
            Host.Run(3f);
            Assert.Equal(2, Play.SceneLoads(2, "Map"));
            Assert.Single(Play.Log, "[psdk] session started");
        }

        [Fact]
        public void WhileTheIntroStepIsPendingStartStartsTheFirstTimeFlowInstead()
        {
            Play.BootToCoverPage(introDone: false);
            bool started = false;
            TallenorRoot.GetInstance<Game.FTUE.FTUEStartSceneFlowSignal>().AddListener(() => started = true);
            Player.Program.Execute("tap CoverPage_Start");
            Host.Run(2f);
            Assert.True(started);
            // With the intro pending, the first-time flow takes the place of the map load.
            Assert.False(Play.SceneLoaded(2, "Map"));
        }

        [Fact]
        public void BackOnTheCoverPageQuitsUnlessANewerListenerTakesIt()
        {
            Play.BootToCoverPage();
            GameObject view = new GameObject("back view");
            view.AddComponent<GameBackView>();
            Player.Program.Execute("back");
            Assert.False(Host.QuitRequested);

            // While the newer GameBackView lives it takes back; once destroyed, back reaches the
            // cover page and requests quit.
            Object.Destroy(view);
            Player.Program.Execute("back");
            Assert.True(Host.QuitRequested);
        }

        [Fact]
        public void TheStoreButtonOpensTheStoreWhereABuyStaysUnpaidAndCloseReportsItsPath()
        {
            Play.BootToCoverPage();
            string closed = null;
            TallenorRoot.GetInstance<TallenorPopupClosedSignal>().AddListener(key => closed = key);
            Player.Program.Execute("tap CoverPage_Store");
            Assert.Contains("[popup] " + TallenorPopupKeys.MainStore + " opened", Play.Log);
            Assert.True(TallenorMainController.isPopupShowing);
            // A buy in the test host never completes payment, so the full version stays
            // unpurchased.
            Player.Program.Execute("tap Buy_FullVersion");
            Assert.False(TallenorRoot.GetInstance<TallenorStoreControl>().IsPurchased(TallenorStoreID.FullVersion));

            Player.Program.Execute("tap Close");
            // The closed signal carries the popup's key, here the main store key.
            Assert.Equal(TallenorPopupKeys.MainStore, closed);
            Assert.False(TallenorMainController.isPopupShowing);
        }
    }
}
