/*
 * Exercises the cover page's sound and privacy buttons and the debug tools, booting the game and
 * driving taps through Player.Program.Execute. Results are read from Play.Log lines, objects found
 * by name and scenes reported loaded. Release, development and privacy-link variants are chosen by
 * process environment variables that WithSetting sets. In the privacy test only the boot runs
 * under the setting, and the checks afterwards rely on the cover page built during that boot.
 */
using System;
using System.Linq;
using Game.GLD;
using UnityEngine;
using Xunit;
using ZenmeNia;

namespace Game.Tests
{
    public class SettingsAndDebugToolsTests
    {
        /// <summary>Runs body with a device setting changed, restoring it afterwards.</summary>
        private static void WithSetting(string name, string value, Action body)
        {
            Environment.SetEnvironmentVariable(name, value);
            try
            {
                body();
            }
            finally
            {
                // Passing null removes the variable, and doing it in finally means a failed
                // assertion inside body cannot leave the setting on for later tests.
                Environment.SetEnvironmentVariable(name, null);
            }
        }

        [Fact]
        public void TheSoundButtonTurnsAudioOffAndOnAgain()
        {
            Play.BootToCoverPage();
            Player.Program.Execute("tap CoverPage_Sound");
            // While sound is off, PlaySound must write no "[audio]" line, which the next two lines
            // check.
            Assert.False(TallenorAudio.IsOn);
            TallenorAudio.PlaySound("button_click_04");
            Assert.DoesNotContain("[audio] button_click_04", Play.Log);

            // The music lines are counted before sound is turned back on, so the test can require
            // exactly one new "[music]" line rather than merely some music line.
            int music = Play.Log.Count(l => l.StartsWith("[music]"));
            Player.Program.Execute("tap CoverPage_Sound");
            Assert.True(TallenorAudio.IsOn);
            Assert.Equal(music + 1, Play.Log.Count(l => l.StartsWith("[music]")));
            TallenorAudio.PlaySound("button_click_04");
            Assert.Contains("[audio] button_click_04", Play.Log);
        }

        [Fact]
        public void ThePrivacyButtonShowsTheSettingsWhenOfferedAndTheLinksWhenNot()
        {
            Play.BootToCoverPage();
            // By default the cover page offers the settings button, so the policy link object is
            // absent.
            Assert.Null(Play.Find("m_OriginPrivacyPolicy"));
            Player.Program.Execute("tap CoverPage_Privacy");
            Assert.Contains("[psdk] privacy settings shown", Play.Log);

            // The variable is cleared again before the assertions below, which then check the
            // cover page that this boot built with links.
            WithSetting("GAME_PRIVACY", "links", () => Play.BootToCoverPage());
            Assert.Null(Play.Find("CoverPage_Privacy"));
            Assert.NotNull(Play.Find("m_OriginPrivacyPolicy"));
            Assert.NotNull(Play.Find("m_OriginTermsofUes"));
        }

        [Fact]
        public void InAReleaseBuildTheDebugObjectsAreGone()
        {
            Play.BootToCoverPage();
            foreach (TallenorSceneID scene in new[] { TallenorSceneID.CoverPage, TallenorSceneID.Map, TallenorSceneID.Contest })
            {
                // CoverPage is already loaded by the boot and is checked without being entered;
                // Map and Contest are entered and each given 3 seconds to load.
                if (scene != TallenorSceneID.CoverPage)
                {
                    TallenorMainController.EnterScene(scene);
                    Host.Run(3f);
                }
                // GetComponentInParent also matches objects that sit anywhere under a
                // GameDebugObject, not only objects that carry one.
                Assert.DoesNotContain(Host.ActiveObjects, g => g.GetComponentInParent<GameDebugObject>() != null);
            }
        }

        [Fact]
        public void InADevelopmentBuildTheSkipButtonCompletesTheFirstTimeFlowSoStartEntersTheMap()
        {
            // Both boots share this folder, so the skip recorded by the first boot is the state
            // the second boot starts from.
            string dataFolder = Play.NewDataFolder();
            WithSetting("GAME_BUILD", "development", () =>
            {
                Play.BootToCoverPage(introDone: false, dataFolder: dataFolder);
                Player.Program.Execute("tap SkipFTUE");
                Assert.True(TallenorRoot.GetInstance<GLDControl>().FTUEUnit.IsSkiped);

                // The second boot again passes introDone false, so reaching the Map from Start
                // shows that the skip was kept in the data folder.
                Play.BootToCoverPage(introDone: false, dataFolder: dataFolder);
                Player.Program.Execute("tap CoverPage_Start");
                Host.Run(3f);
                Assert.True(Play.SceneLoaded(2, "Map"));
                Player.Program.Execute("tap TestMapContest");
                Host.Run(3f);
                Assert.True(Play.SceneLoaded(6, "Contest"));
            });
        }

        [Fact]
        public void InADevelopmentBuildChoosingASceneOfTheSwitcherEntersIt()
        {
            WithSetting("GAME_BUILD", "development", () =>
            {
                Play.BootToCoverPage();
                Player.Program.Execute("tap SceneSwitcher");
                Player.Program.Execute("tap Dressup");
                Host.Run(3f);
                Assert.True(Play.SceneLoaded(4, "Dressup"));
            });
        }
    }
}
