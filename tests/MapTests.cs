/*
 * Tests the map scene by tapping, dragging and pinching named objects through the test player and
 * stepping the simulated host clock. Entrance taps are tracked by GLDControl's MapUnit. Its
 * InProgressEntranceId must return to None after each popup closes, which many tests assert. The
 * first test shows the order the map needs: its sub flows start after entry, and an entrance tap
 * made before they have run starts nothing. The other tests cover the first-time hint, the camera
 * rig limits, locked and paid entrances, star lighting, renaming, role select and the back button.
 */
using System.Collections.Generic;
using System.Linq;
using Cinemachine;
using Game.Common;
using Game.FTUE;
using Game.GLD;
using Game.Map;
using Game.Map.Avatar;
using Game.Map.EndShow;
using Game.Map.Entrance;
using Game.Misc;
using Game.Role;
using Game.Store;
using UnityEngine;
using Xunit;
using ZenmeNia;

namespace Game.Tests
{
    public class MapTests
    {
        /// <summary>
        /// True when any active object has a T component. Used to tell whether a popup is open.
        /// </summary>
        private static bool Has<T>() where T : Component => Host.ActiveObjects.Any(g => g.GetComponent<T>() != null);

        /// <summary>
        /// None means no entrance flow has been started by a tap.
        /// </summary>
        private static MapEntranceId EntranceInProgress => TallenorRoot.GetInstance<GLDControl>().MapUnit.InProgressEntranceId;

        [Fact]
        public void EnteringRunsTheThreeSubFlowsAndOnlyThenATapOnTheDressupNPCBlendsToItsCameraAndEntersDressup()
        {
            Play.BootToCoverPage();
            Player.Program.Execute("tap CoverPage_Start");
            bool entered = false;
            while (!Play.SceneLoaded(2, "Map")) Host.Frame();
            TallenorRoot.GetInstance<MapSceneEnteredSignal>().AddListener(() => entered = true);
            List<string> flows = new List<string>();
            TallenorRoot.GetInstance<FTUEStartSceneFlowSignal>().AddListener(() => flows.Add("SceneFTUE"));
            TallenorRoot.GetInstance<MapEndShowStartFlowSignal>().AddListener(() => flows.Add("EndShow"));
            TallenorRoot.GetInstance<FTUEStartEndShowFlowSignal>().AddListener(() => flows.Add("EndShowFTUE"));
            while (!entered) Host.Frame();
            // This tap comes before the sub flows have run. The flows list is still empty, and the
            // later None check shows that the tap started no entrance.
            Player.Program.Execute("tap DressupNPC");
            Assert.Empty(flows);
            Host.Run(3f);
            // The flows are sorted before comparing. The check is that each of the three ran once,
            // not the order they ran in.
            Assert.Equal(new[] { "EndShow", "EndShowFTUE", "SceneFTUE" }, flows.OrderBy(f => f));
            Assert.Equal(MapEntranceId.None, EntranceInProgress);

            // Now the tap is taken. The CinemachineBrain blends to the entrance's own CameraPoint
            // before Dressup loads.
            Player.Program.Execute("tap DressupNPC");
            CinemachineBrain brain = Play.Find("Main Camera").GetComponent<CinemachineBrain>();
            Assert.True(brain.IsBlending);
            Assert.Same(Play.Find("Dressup").GetComponent<MapEntranceBase>().CameraPoint, brain.ActiveVirtualCamera);
            Host.Run(4f);
            Assert.True(Play.SceneLoaded(4, "Dressup"));
        }

        [Fact]
        public void TheFirstTimeHintPointsAtTheDressupEntranceForANewPlayerAndAtPhotoOnceDressupIsDone()
        {
            Play.BootToMap();
            SimpleClickGuide guide = Object.FindObjectOfType<SimpleClickGuide>();
            // The guide is parented under the entrance it points at, so its parent's name
            // identifies the target.
            Assert.Equal("DressupNPC", guide.transform.parent.name);

            TallenorRoot.GetInstance<GLDControl>().FTUEUnit.CompleteStep(GLDFTUEStepId.Dressup);
            // Entering the map again rebuilds the guide, so it is looked up anew.
            TallenorMainController.EnterScene(TallenorSceneID.Map);
            Host.Run(6f);
            Assert.Equal("PhotoNPC", Object.FindObjectOfType<SimpleClickGuide>().transform.parent.name);
        }

        [Fact]
        public void AfterADressupVisitAndBackTheDressupNPCsTapEntersDressupAgain()
        {
            Play.EnterFromMap("DressupNPC");
            Player.Program.Execute("back");
            Host.Run(6f);
            Player.Program.Execute("tap DressupNPC");
            Host.Run(6f);
            // Dressup loaded on both visits, so the entrance works again after coming back.
            Assert.Equal(2, Play.SceneLoads(4, "Dressup"));
        }

        [Fact]
        public void ADragPansAndAPinchZoomsTheCameraRigUpToTheEndsOfItsRanges()
        {
            Play.BootToMap();
            ObjectViewportMovement rig = Play.Find("Map").GetComponent<MapSceneManager>().CameraMovement;
            Vector3 start = rig.transform.position;
            // This drag overshoots, so the rig stops at start.x plus XRange.x, compared to three
            // decimals. The drag back must leave it at least 0.1 past that end without passing
            // XRange.y.
            Player.Program.Execute("drag DressupNPC ContestNPC");
            Assert.Equal(start.x + rig.XRange.x, rig.transform.position.x, 3);
            Player.Program.Execute("drag ContestNPC DressupNPC");
            Assert.InRange(rig.transform.position.x, start.x + rig.XRange.x + 0.1f, start.x + rig.XRange.y);

            // A pinch of 1.5 zooms partway. A pinch of 8 clamps z at start.z plus ZRange.y.
            Player.Program.Execute("pinch 1.5");
            float zoomed = rig.transform.position.z;
            Assert.InRange(zoomed, start.z + 0.1f, start.z + rig.ZRange.y);
            Player.Program.Execute("pinch 8");
            Assert.Equal(start.z + rig.ZRange.y, rig.transform.position.z, 3);
        }

        [Fact]
        public void TheUnpaidMakeupEntranceOpensTheLockPopupAndClosingItStaysOnTheMapOnceBoughtItEnters()
        {
            Play.BootToMap();
            Player.Program.Execute("tap MakeupNPC");
            Host.Run(2f);
            Assert.True(Has<GameSceneLockManager>());
            Player.Program.Execute("tap Buy");
            // The test billing cancels the buy, so the lock popup stays until Close. After Close
            // no entrance is left in progress.
            Assert.Contains("[billing] purchase of makeup cancelled: nothing can be bought here", Play.Log);
            Player.Program.Execute("tap Close");
            Host.Run(3f);
            Assert.False(Has<GameSceneLockManager>());
            Assert.Equal(MapEntranceId.None, EntranceInProgress);

            // Once makeup is owned, the same tap skips the lock popup and loads Makeup.
            Billing.BillingService.Own("makeup");
            Player.Program.Execute("tap MakeupNPC");
            Host.Run(5f);
            Assert.True(Play.SceneLoaded(5, "Makeup"));
        }

        [Fact]
        public void ThePhotoPopupsBackExitsTheEntranceAndFansEntersTheCoverShootWithThatShootType()
        {
            Play.BootToMap();
            Player.Program.Execute("tap PhotoNPC");
            Host.Run(2f);
            // Back on the stage popup leaves the entrance. A later fans choice is stored as
            // CoverShootType.Fans in GameGlobalData before CoverShoot loads.
            Player.Program.Execute("tap photoBack");
            Host.Run(3f);
            Assert.False(Has<SelectStagePopup>());
            Assert.Equal(MapEntranceId.None, EntranceInProgress);

            Player.Program.Execute("tap PhotoNPC");
            Host.Run(2f);
            Player.Program.Execute("tap fans");
            Host.Run(3f);
            Assert.Equal(CoverShootType.Fans, TallenorRoot.GetInstance<GameGlobalData>().CurShootType);
            Assert.True(Play.SceneLoaded(9, "CoverShoot"));
        }

        [Fact]
        public void WithoutFullStarsTheContestEntranceOpensTheNotEnoughStarPopupAndACompletedStylingLightsTheStarAndEntersTheContest()
        {
            Play.BootToMap();
            Player.Program.Execute("tap ContestNPC");
            Host.Run(3f);
            Assert.True(Has<MapContestNotEnoughStarPopup>());
            Player.Program.Execute("tap Map_Contest_Ok");
            Host.Run(3f);
            Assert.False(Has<MapContestNotEnoughStarPopup>());
            Assert.Equal(MapEntranceId.None, EntranceInProgress);

            // Completing the dressup styling is what the contest entrance needs. The tap lights
            // light1 at once, before the scene changes.
            TallenorRoot.GetInstance<GLDControl>().StylingUnit.CompleteProgress(GLDStylingType.Dressup);
            Player.Program.Execute("tap ContestNPC");
            Assert.True(Play.Find("light1").activeSelf);
            Host.Run(4f);
            Assert.True(Play.SceneLoaded(6, "Contest"));
        }

        [Fact]
        public void ATapOnAnEntranceAfterTheFirstOfTwoFlyingStarsLandedLightsOnlyTheSecond()
        {
            Play.BootToCoverPage();
            GLDControl gld = TallenorRoot.GetInstance<GLDControl>();
            // Two stylings are completed before start, so two stars fly in. Tapping after light1
            // appears lights light2 only, and light3 never exists.
            gld.FTUEUnit.CompleteStep(GLDFTUEStepId.Contest);
            gld.StylingUnit.CompleteProgress(GLDStylingType.Dressup);
            gld.StylingUnit.CompleteProgress(GLDStylingType.Hair);
            Player.Program.Execute("tap CoverPage_Start");
            Play.RunUntil(() => Play.Find("light1") != null);
            Player.Program.Execute("tap PhotoNPC");
            Assert.NotNull(Play.Find("light2"));
            Assert.Null(Play.Find("light3"));
        }

        [Fact]
        public void RenameSavesTheNewNameAndAnEmptyNameIsNotSaved()
        {
            Play.BootToMap();
            Player.Program.Execute("tap Map_Avatar");
            Player.Program.Execute("tap changename");
            Player.Program.Execute("text NameInput Alice");
            Player.Program.Execute("tap Save");
            Assert.Equal("Alice", Play.Saved().roleName);

            Player.Program.Execute("tap changename");
            // The text command with no value leaves the input empty. Save must then keep the old
            // name in both the save and GameRoleModule.
            Player.Program.Execute("text NameInput");
            Player.Program.Execute("tap Save");
            Assert.Equal("Alice", Play.Saved().roleName);
            Assert.Equal("Alice", TallenorRoot.GetInstance<GameRoleModule>().RoleName);
        }

        [Fact]
        public void RoleSelectAppliesSavesAndRendersTheChosenPreset()
        {
            Play.BootToMap();
            bool rendered = false;
            TallenorRoot.GetInstance<MapAvatarUpdatedSignal>().AddListener(() => rendered = true);
            Player.Program.Execute("tap Map_Avatar");
            Player.Program.Execute("tap EnterRoleSelect");
            // character3 is saved as curRoleIndex 2, and its saved hair comes from
            // GetMultiRoleHiarIndex for that index.
            Player.Program.Execute("tap character3");
            Host.Run(2f);
            Assert.Equal(2, Play.Saved().curRoleIndex);
            Assert.Equal(TallenorRoot.GetInstance<GameGlobalData>().GetMultiRoleHiarIndex(2), Play.Saved().makeUpData.GetItemData(Makeup.GameMakeupCategory.Hair).index);
            Assert.True(rendered);
            Assert.False(Has<RoleSelectPopupControl>());
        }

        [Fact]
        public void BackOnTheMapGoesToTheCoverPage()
        {
            Play.BootToMap();
            // Back on the bare map loads CoverPage again. The count of 2 includes the load at
            // boot.
            Player.Program.Execute("back");
            Host.Run(3f);
            Assert.Equal(2, Play.SceneLoads(1, "CoverPage"));
        }

        [Fact]
        public void BackOverAPopupLeavesTheMapAndThePopupAndOverTheStagePopupClicksItsCloseButton()
        {
            Play.BootToMap();
            Player.Program.Execute("tap Map_Store");
            // Back while the store popup is open leaves both the popup and the map in place, and
            // the final count shows CoverPage loaded only once.
            Player.Program.Execute("back");
            Host.Run(3f);
            Assert.True(Has<TallenorStorePopup>());
            Player.Program.Execute("tap Close");

            Player.Program.Execute("tap PhotoNPC");
            Host.Run(2f);
            bool clicked = false;
            // Back over the stage popup goes through its CloseButton's click event, which this
            // handler records.
            Object.FindObjectOfType<SelectStagePopup>().CloseButton.OnClickEvent += button => clicked = true;
            Player.Program.Execute("back");
            Host.Run(3f);
            Assert.True(clicked);
            Assert.False(Has<SelectStagePopup>());
            Assert.Equal(MapEntranceId.None, EntranceInProgress);
            Assert.Equal(1, Play.SceneLoads(1, "CoverPage"));
        }
    }
}
