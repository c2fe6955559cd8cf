/*
 * Plays the intro dance for a new and a returning player. A new player's Start loads the Intro
 * scene additively and asks shapes, which the tests read from "[draw] <shape> shown" log lines and
 * draw back. The role choice that follows completes the Intro and RoleSelect first-time steps and
 * enters the map. Other tests cover a miss, back during the intro, and the intro button on a
 * second start.
 */
using System.Collections.Generic;
using System.Linq;
using Game.Contest;
using Game.GLD;
using UnityEngine;
using Xunit;
using ZenmeNia;

namespace Game.Tests
{
    public class IntroTests
    {
        /// <summary>
        /// The exact log line of the additive Intro load, used to check it happens only once.
        /// </summary>
        private const string IntroLoaded = "[scene] 11 Intro loaded (additive)";

        private static GLDFTUEUnit FTUE => TallenorRoot.GetInstance<GLDControl>().FTUEUnit;

        [Fact]
        public void ANewPlayersStartPlaysTheIntroThenTheRoleChoiceCompletesBothStepsAndEntersTheMap()
        {
            StartAsNewPlayer();
            // A v drawn at the first prompt leaves the tip in play, since in intro mode a wrong
            // shape can be drawn again.
            Player.Program.Execute("draw v");
            Assert.True(Object.FindObjectOfType<DrawTip>().InPlay);

            DrawAskedShapes();
            Player.Program.Execute("wait 10");
            // Exactly two prompts were shown, l then z.
            Assert.Equal(new[] { "[draw] l shown", "[draw] z shown" }, Play.Log.Where(l => l.StartsWith("[draw] ")));
            Assert.Null(Play.Find("Intro"));
            Assert.Contains("[popup] RoleSelectPopup opened", Play.Log);
            Assert.True(FTUE.IsStepCompleted(GLDFTUEStepId.Intro));
            Assert.False(FTUE.IsStepCompleted(GLDFTUEStepId.RoleSelect));

            Player.Program.Execute("tap character1");
            Player.Program.Execute("wait 2");
            Assert.True(FTUE.IsStepCompleted(GLDFTUEStepId.RoleSelect));
            // One intro load and one map load across the whole run, and the time scale back at 1.
            Assert.Single(Play.Log, IntroLoaded);
            Assert.Single(Play.Log, "[scene] 2 Map loaded");
            Assert.Equal(1f, Time.timeScale);
        }

        [Fact]
        public void AMissPlaysALoseClipAndReplaysTheStepFromItsFirstShape()
        {
            StartAsNewPlayer();
            List<string> played = new List<string>();
            TallenorRoot.GetInstance<TallenorRoleControl>().CurRole.Animation.m_OnPlayAnimation = data => played.Add(data.AnimName);

            // In the intro the tip lets a wrong shape be drawn again; out of intro mode it misses it, as in the contest.
            DrawTip tip = Object.FindObjectOfType<DrawTip>();
            Play.Set(tip, "m_InIntroMode", false);
            Host.Draw(Resources.Load<PointCloudGestureTemplate>("FingerCloud/gestures_v"));
            // Runs until the second prompt is shown, after the lose clip and the replayed move.
            Play.RunUntil(() => Play.Log.Count(l => l.StartsWith("[draw] ")) == 2);

            // lose01 or lose02, then the step restarts at dance01 and asks l again.
            Assert.Matches("swing_lose0[12]", played[0]);
            Assert.Equal("swing_dance01", played[1]);
            Assert.Equal("[draw] l shown", Play.Log.Last(l => l.StartsWith("[draw] ")));
        }

        [Fact]
        public void BackDuringTheIntroInterruptsItLeavesTheStepsUndoneAndBacksOutOfTheCoverPage()
        {
            StartAsNewPlayer();
            Player.Program.Execute("back");

            Assert.Null(Play.Find("Intro"));
            Assert.Equal(1f, Time.timeScale);
            Assert.False(FTUE.IsStepCompleted(GLDFTUEStepId.Intro));
            Assert.False(FTUE.IsStepCompleted(GLDFTUEStepId.RoleSelect));
            // Back also quits from the cover page, with both steps left undone.
            Assert.True(Host.QuitRequested);
        }

        [Fact]
        public void AReturningPlayersIntroButtonPlaysTheIntroAgainAndThenEntersTheMap()
        {
            // The intro button shows when the cover page opens with the Intro step done: a second start.
            string data = Play.NewDataFolder();
            Play.BootToCoverPage(dataFolder: data);
            // The second boot reads the progress the first left in the same data folder.
            Play.BootToCoverPage(dataFolder: data);
            // Fresh static signals after the second boot, so listeners from the first do not fire.
            Play.NewStaticSignals();
            Player.Program.Execute("tap CoverPage_Intro");
            Assert.Contains(IntroLoaded, Play.Log);

            DrawAskedShapes();
            Player.Program.Execute("wait 12");
            // A returning player goes straight to the map without the role choice.
            Assert.DoesNotContain("[popup] RoleSelectPopup opened", Play.Log);
            Assert.Single(Play.Log, "[scene] 2 Map loaded");
        }

        /// <summary>A new player's Start, on to the first shape asked.</summary>
        private static void StartAsNewPlayer()
        {
            Play.BootToCoverPage(introDone: false);
            Play.NewStaticSignals();
            Player.Program.Execute("tap CoverPage_Start");
            Assert.Contains(IntroLoaded, Play.Log);
            Play.RunUntil(() => Play.Log.Any(l => l.StartsWith("[draw] ")));
        }

        /// <summary>Draws each of the dance's two shapes once it is shown, as the player reads it.</summary>
        private static void DrawAskedShapes()
        {
            for (int i = 1; i <= 2; i++)
            {
                // Waits for the i-th "[draw]" line, then draws the shape in its second token:
                // "[draw] l shown" gives l.
                Play.RunUntil(() => Play.Log.Count(l => l.StartsWith("[draw] ")) == i);
                Player.Program.Execute("draw " + Play.Log.Last(l => l.StartsWith("[draw] ")).Split(' ')[1]);
            }
        }
    }
}
