/*
 * Checks the startup sequence from Play.Boot to the cover page: scene one loads with the expansion
 * file and not without it, a refused storage permission is recorded and asked again, and the back
 * key quits. Device conditions are set on DeviceSettings after the boot call but before Host.Run
 * advances time.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    public class StartupTests
    {
        [Fact]
        public void WithTheExpansionFileStartupLoadsSceneOne()
        {
            Play.Boot();
            Host.Run(Player.Program.BootSeconds);
            Assert.True(Play.SceneLoaded(1, "CoverPage"));
            // Once scene one has loaded, the GameStartup object must no longer exist.
            Assert.Null(Play.Find("GameStartup"));
        }

        [Fact]
        public void OnAndroidTenTheTextToSpeechIsStarted()
        {
            Play.Boot();
            DeviceSettings.Sdk = 29;
            Host.Run(1f);
            Assert.Contains("[device] text-to-speech started", Play.Log);
        }

        [Fact]
        public void ARefusedStoragePermissionIsRecordedAndAskedAgainUntilGranted()
        {
            Play.Boot();
            DeviceSettings.Sdk = 23;
            DeviceSettings.PermissionAnswer = "denied";
            Host.Run(3f);
            // A refusal leaves 2 in the PermissionRequestFlag preference.
            Assert.Equal(2, PlayerPrefs.GetInt("PermissionRequestFlag"));
            Assert.True(Play.Log.Count(l => l.StartsWith("[device] permission dialog")) > 1);
            Assert.Contains(Play.Log, l => l.StartsWith("[alert] "));
            // While the answer stays refused, scene one is held back; changing it to granted lets
            // the same run go on to load it.
            Assert.False(Play.SceneLoaded(1, "CoverPage"));

            DeviceSettings.PermissionAnswer = "granted";
            Host.Run(3f);
            Assert.True(Play.SceneLoaded(1, "CoverPage"));
        }

        [Fact]
        public void WithoutTheExpansionFileTheRefusedDownloadShowsAndSceneOneNeverLoads()
        {
            Play.Boot(expansionFileInstalled: false);
            Host.Run(10f);
            // The server-state text must match the string GetOBBDownloadStateStr gives for the
            // unlicensed failure state.
            Assert.Equal(OBBDownloadState.STATE_FAILED_UNLICENSED.GetOBBDownloadStateStr(), Play.Find("m_SeverState").GetComponent<Text>().text);
            Assert.False(Play.SceneLoaded(1, "CoverPage"));
        }

        [Fact]
        public void BackDuringStartupQuits()
        {
            Play.Boot();
            // Back is pressed after half a second, before startup has finished.
            Host.Run(0.5f);
            Player.Program.Execute("back");
            Assert.True(Host.QuitRequested);
        }
    }
}
