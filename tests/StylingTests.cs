/*
 * Drives the styling scenes entered from the map, checking that the role and dress panel come in,
 * items go on and off, the progress bar fills with stars, and the complete, back and drag or pinch
 * controls behave. Each test boots through EnterFromMap, which taps an NPC and, for a returning
 * player, completes the Dressup step in the boot callback. GLD and Role look up their instance on
 * every access, so they follow whatever the latest boot created. Stars counts shown progress steps
 * by their StylingStepStar component.
 */
using System.Linq;
using Game.Common;
using Game.GLD;
using Game.StylingProgress;
using UnityEngine;
using Xunit;
using ZenmeNia;

namespace Game.Tests
{
    public class StylingTests
    {
        private static GLDControl GLD => TallenorRoot.GetInstance<GLDControl>();

        private static TallenorRoleEntity Role => TallenorRoot.GetInstance<TallenorRoleControl>().CurRole;

        /// <summary>Boots to the map, as a returning player unless firstVisit, and taps the NPC of a styling scene; its station has come in.</summary>
        private static void EnterFromMap(string npc = "DressupNPC", bool firstVisit = false)
        {
            Play.EnterFromMap(npc, () =>
            {
                // Leaving this step open gives the first-visit path that the hint test and the
                // full-bar test need.
                if (!firstVisit) GLD.FTUEUnit.CompleteStep(GLDFTUEStepId.Dressup);
            });
        }

        private static int Stars => Host.ActiveObjects.Count(g => g.GetComponent<StylingStepStar>() != null);

        [Fact]
        public void TheDressupNPCEntersTheDressupSceneWhereTheRoleAndTheDressPanelComeIn()
        {
            EnterFromMap();
            Assert.True(Play.SceneLoaded(4, "Dressup"));
            // The role is placed three levels below the RolePoint object, at that parent's origin.
            Assert.Equal("RolePoint", Role.transform.parent.parent.parent.name);
            Assert.Equal(Vector3.zero, Role.transform.localPosition);
            Assert.NotNull(Play.Find("leotards_001_003"));
            Assert.NotNull(Play.Find("styling_step_unit(Clone)"));
        }

        [Fact]
        public void ACategorySwitchShowsItsItemsAndAnItemPutOnDressesTheRoleAndAddsAProgressStepTakenOffItGoes()
        {
            EnterFromMap();
            Player.Program.Execute("tap hair");
            Assert.Null(Play.Find("leotards_001_003"));
            Player.Program.Execute("tap hair_002");
            Host.Run(1f);
            Assert.True(Role.Dress.ItemIsDressed("hair_002"));
            Assert.False(Role.Dress.ItemIsDressed("hair_001"));
            Assert.Equal(4, Stars);
            // One item put on raises the UseDress difference count to 1 and reports
            // key_fashionista with 1.
            Assert.Equal(1, GLD.StatisticsUnit.GetDifferenceCount(GLDStatisticsDifferenceCountType.UseDress));
            Assert.Contains("[gamecenter] key_fashionista 1", Play.Log);
            Assert.True(Role.Animation.animator.GetCurrentAnimatorStateInfo(0).IsName("special"));

            // Tapping a dressed item a second time takes it off.
            Player.Program.Execute("tap hair_002");
            Assert.False(Role.Dress.ItemIsDressed("hair_002"));
        }

        [Fact]
        public void AFullBarGivesAFinalStarAndTheCompleteButtonWhoseTapReturnsToTheMapWhereTheStarJoinsTheBar()
        {
            EnterFromMap(firstVisit: true);
            Player.Program.Execute("tap hair");
            // On a first visit these four hair items fill the bar, and the 12 seconds let the
            // final star and completion run.
            foreach (string item in new[] { "hair_002", "hair_003", "hair_004", "hair_005" }) Player.Program.Execute("tap " + item);
            Host.Run(12f);
            Assert.Equal(1, GLD.StylingUnit.FinalStarCount);
            // The Dressup type waits in WillAddStylingTypes until the return to the map takes it,
            // which is why it is empty at 244.
            Assert.Equal(new[] { GLDStylingType.Dressup }, GLD.StylingUnit.WillAddStylingTypes);
            Assert.True(GLD.FTUEUnit.IsStepCompleted(GLDFTUEStepId.Dressup));
            Assert.NotNull(Play.Find("Map_Styling_Complete"));

            Player.Program.Execute("tap Map_Styling_Complete");
            Host.Run(8f);
            // A count of 2 covers the first Map load made by EnterFromMap and the one made by the
            // complete button.
            Assert.Equal(2, Play.SceneLoads(2, "Map"));
            Assert.Empty(GLD.StylingUnit.WillAddStylingTypes);
            // light1 appears on the map once the star joins the bar;
            // BackLeavesForTheMapWithoutAStar requires it absent.
            Assert.NotNull(Play.Find("light1"));
            Assert.True(Role.Dress.ItemIsDressed("hair_005"));
        }

        [Fact]
        public void BackLeavesForTheMapWithoutAStar()
        {
            EnterFromMap();
            Player.Program.Execute("tap hair");
            Player.Program.Execute("tap hair_002");
            Player.Program.Execute("tap Map_Styling_Back");
            Host.Run(8f);
            Assert.Equal(2, Play.SceneLoads(2, "Map"));
            Assert.Equal(0, GLD.StylingUnit.FinalStarCount);
            Assert.Null(Play.Find("light1"));
        }

        [Fact]
        public void AnRVItemIsUnlockedByTheVideoAndPutOnAnIAPItemOpensTheStoreAndStaysLocked()
        {
            EnterFromMap();
            // The video unlocks this item and it is dressed within one second.
            Player.Program.Execute("tap leotards_004_002");
            Host.Run(1f);
            Assert.True(Role.Dress.ItemIsDressed("leotards_004_002"));

            Player.Program.Execute("tap leotards_005_001");
            Host.Run(1f);
            Assert.Contains("[popup] " + TallenorPopupKeys.MiniStore + " opened", Play.Log);
            // Opening the MiniStore leaves this item undressed.
            Assert.False(Role.Dress.ItemIsDressed("leotards_005_001"));
        }

        [Fact]
        public void ANewPlayersFirstVisitPointsTheHintAtACategoryThenAnItemAndEndsOnceAnItemIsOn()
        {
            EnterFromMap(firstVisit: true);
            // The guide's first child is the pointer whose position is compared with the hinted
            // button.
            SimpleClickGuide guide = Host.ActiveObjects.Select(g => g.GetComponent<SimpleClickGuide>()).First(g => g != null);
            Assert.Equal(Play.Find("leotards").transform.position, guide.transform.GetChild(0).position);

            Player.Program.Execute("tap leotards");
            // After the category tap, the pointer moves to the first entry under Items.
            Assert.Equal(Play.Find("Items").transform.GetChild(0).position, guide.transform.GetChild(0).position);
            Player.Program.Execute("tap leotards_001_003");
            // Once an item is on, the pointer is deactivated, not destroyed.
            Assert.False(guide.transform.GetChild(0).gameObject.activeSelf);
        }

        [Fact]
        public void AHorizontalDragTurnsTheRoleAVerticalDragMovesTheCameraDownAndAPinchZoomsIn()
        {
            EnterFromMap();
            Player.Program.Execute("drag Tallenor UIPoint");
            // Any turn either way passes, while a y angle within one degree of zero fails.
            Assert.InRange(Role.transform.eulerAngles.y, 1f, 359f);

            Transform camera = Play.Find("Main Camera").transform;
            Vector3 start = camera.position;
            Player.Program.Execute("drag Tallenor Progress");
            // A vertical drag over Progress must lower the camera by more than half a unit.
            Assert.True(camera.position.y < start.y - 0.5f);
            Player.Program.Execute("pinch 1.5");
            // A pinch of 1.5 must move the camera forward along z by more than 0.1.
            Assert.True(camera.position.z > start.z + 0.1f);
        }

        [Fact]
        public void TheHairSceneRunsItsProgressBarAndTheBackKeyEndsItsStationAndReturnsToTheMap()
        {
            EnterFromMap("HairNPC");
            Assert.True(Play.SceneLoaded(7, "Hair"));
            Assert.NotNull(Play.Find("styling_step_unit(Clone)"));
            // In the Hair scene the back key ends its station and returns to the map within 6
            // seconds.
            Player.Program.Execute("back");
            Host.Run(6f);
            Assert.Equal(2, Play.SceneLoads(2, "Map"));
        }
    }
}
