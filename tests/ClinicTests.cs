/*
 * End-to-end checks of the clinic mini-game, driven through Player.Program text commands such as
 * tap, drag and back, and through host frames. EnterClinic boots to the map, marks the dressup
 * FTUE step done and, unless asked not to, owns the doctor product, then counts every
 * StylingProgressAddStepSignal dispatch in m_Steps. Cure state is read back from ClinicData, and
 * scene changes are checked through Play.SceneLoaded. xUnit makes a new class instance per test,
 * so each test counts its steps from zero.
 */
using System.Linq;
using Game.Clinic;
using Game.GLD;
using Game.Store;
using Game.StylingProgress;
using UnityEngine;
using Xunit;
using ZenmeNia;

namespace Game.Tests
{
    public class ClinicTests
    {
        private int m_Steps;

        /// <summary>
        /// Boots to the map as a returning player and taps the clinic's NPC, with the Doctor product
        /// bought unless unpaid; bought, the station has come in and its progress steps are counted.
        /// </summary>
        private void EnterClinic(bool bought = true)
        {
            Play.EnterFromMap("ClinicNPC", () =>
            {
                TallenorRoot.GetInstance<GLDControl>().FTUEUnit.CompleteStep(GLDFTUEStepId.Dressup);
                if (bought) Billing.BillingService.Own("doctor");
            });
            // The listener is attached only after entry, so steps dispatched while entering are
            // not counted; unpaid, nothing is counted and m_Steps is never checked.
            if (bought) TallenorRoot.GetInstance<StylingProgressAddStepSignal>().AddListener(useRV => m_Steps++);
        }

        private static ClinicData Data => TallenorRoot.GetInstance<ClinicData>();

        private static bool Cured(ClinicItemId tool) => Data.GetClinicItemState(tool);

        /// <summary>The X-ray dragged onto its marker; its bone game has come up.</summary>
        private static void OpenBoneGame()
        {
            Player.Program.Execute("drag Perspective PerspectiveMarker");
            Host.Run(1f);
        }

        [Fact]
        public void TheStationSeatsThePatientAndShowsFourToolsOfTheConfigInItsOrderWithTheirMarkersAndGoesWithItsScene()
        {
            EnterClinic();
            ClinicItemId[] config = ClinicConfigData.Load().ItemDatas.Select(data => data.ItemId).ToArray();
            ClinicItemId[] tools = Host.ActiveObjects.Select(g => g.GetComponent<ClinicItemView>()).Where(v => v != null).Select(v => v.ItemID).ToArray();
            // Both numbers must be 4: four tools, none of them repeated.
            Assert.Equal(new[] { 4, 4 }, new[] { tools.Length, tools.Distinct().Count() });
            // OrderBy is stable, so the sorted copy equals the original only if the tools already
            // stand in config order; a tool missing from the config gets index -1 and would sort
            // first.
            Assert.Equal(tools.OrderBy(id => System.Array.IndexOf(config, id)), tools);
            Assert.All(tools, id => Assert.NotNull(Play.Find(id + "Marker")));
            Assert.NotNull(Play.Find("clinic").GetComponentInParent<ClinicRoleUnit>());
            // Multi-touch is off inside the clinic and must be back on after leaving it.
            Assert.False(Input.multiTouchEnabled);

            Player.Program.Execute("tap Map_Styling_Back");
            // Six seconds cover the way back to the map; SceneLoaded(2, "Map") then matches build
            // index 2 and the name logged by the scene manager.
            Host.Run(6f);
            Assert.True(Play.SceneLoaded(2, "Map"));
            Assert.Null(Object.FindObjectOfType<ClinicModule>());
            Assert.Null(Play.Find("clinic"));
            Assert.True(Input.multiTouchEnabled);
        }

        [Fact]
        public void APressShowsTheToolsTipAndTheToolDroppedOnItsMarkerCuresItWithOneProgressStepDroppedOnAnotherItDoesNot()
        {
            EnterClinic();
            // A press on the pill shows the arrow under PillMarker after one frame.
            Host.Tap(Play.Find("Pill(Clone)"));
            Host.Frame();
            Assert.True(Play.Find("PillMarker").transform.Find("arrow").gameObject.activeSelf);

            // A tool dropped on another tool's marker must neither cure nor add a progress step.
            Player.Program.Execute("drag IceBag PillMarker");
            Host.Run(2f);
            Assert.False(Cured(ClinicItemId.IceBag));
            Assert.Equal(0, m_Steps);

            Player.Program.Execute("drag Pill PillMarker");
            // The clip is read straight after the drag, before any frame runs, so the medicine
            // animation must start during the drop itself.
            Animator patient = Play.Find("clinic").GetComponentInChildren<Animator>();
            Assert.Equal("clinic_takemedicine", patient.GetCurrentAnimatorClipInfo(0)[0].clip.name);
            Host.Run(2f);
            Assert.True(Cured(ClinicItemId.Pill));
            Assert.Null(Play.Find("PillMarker"));
            Assert.True(Play.Find("Pill(Clone)").transform.Find("completeObj").gameObject.activeSelf);
            Assert.Equal(1, m_Steps);
        }

        [Fact]
        public void SprayCuresItsWoundOnlyAfterEnoughRubbing()
        {
            EnterClinic();
            Renderer wound = Play.Find("SprayMarker").GetComponent<ClinicSickItemView>().Wound.Renderer;
            // No frames run between drags, so rubbing counts per drag command: five leave the
            // wound's alpha between 0.1 and 0.3 and uncured, and a sixth cures it and clears the
            // alpha to 0.
            for (int i = 0; i < 5; i++) Player.Program.Execute("drag Spray SprayMarker");
            Assert.InRange(wound.material.color.a, 0.1f, 0.3f);
            Assert.False(Cured(ClinicItemId.Spray));

            Player.Program.Execute("drag Spray SprayMarker");
            Assert.True(Cured(ClinicItemId.Spray));
            Assert.Equal(0f, wound.material.color.a);
            Assert.Equal(1, m_Steps);
        }

        [Fact]
        public void TheXRayOpensTheBoneGameWhichBackClosesLeavingPerspectiveUncuredAndDraggableAndAllPiecesPlacedCureIt()
        {
            EnterClinic();
            OpenBoneGame();
            Assert.NotNull(Play.Find("BoneGamePopup"));
            // Back closes the popup without a cure and stays in the Clinic scene, build index 10,
            // so the X-ray can be dragged again.
            Player.Program.Execute("back");
            Assert.Null(Play.Find("BoneGamePopup"));
            Assert.False(Cured(ClinicItemId.Perspective));
            Assert.True(Play.SceneLoaded(10, "Clinic"));

            OpenBoneGame();
            // One placed piece is not enough; the second plus a second of frames cures, closes the
            // popup and adds one step.
            Player.Program.Execute("drag Piece1 Target1");
            Assert.False(Cured(ClinicItemId.Perspective));
            Player.Program.Execute("drag Piece2 Target2");
            Host.Run(1f);
            Assert.True(Cured(ClinicItemId.Perspective));
            Assert.Null(Play.Find("BoneGamePopup"));
            Assert.Equal(1, m_Steps);
        }

        [Fact]
        public void CuringEveryToolPlaysTheWinAndCompletesTheClinicsStylingWhichGivesKeyMediccare()
        {
            EnterClinic();
            Player.Program.Execute("drag Pill PillMarker");
            Host.Run(1f);
            Player.Program.Execute("drag IceBag IceBagMarker");
            Host.Run(1f);
            while (!Cured(ClinicItemId.Spray)) Player.Program.Execute("drag Spray SprayMarker");
            // The spray loop just above repeats drags with no cap until cured; the X-ray comes
            // last and its two pieces go in without frames between them.
            OpenBoneGame();
            Player.Program.Execute("drag Piece1 Target1");
            Player.Program.Execute("drag Piece2 Target2");
            Animator patient = Play.Find("clinic").GetComponentInChildren<Animator>();
            // RunUntil steps until the patient plays the win clip; twelve more seconds then let
            // the key_mediccare achievement log and the styling complete view appear.
            Play.RunUntil(() => patient.GetCurrentAnimatorClipInfo(0)[0].clip.name == "clinic_win");
            Assert.Equal("clinic_win", patient.GetCurrentAnimatorClipInfo(0)[0].clip.name);
            Host.Run(12f);
            Assert.Contains("[gamecenter] key_mediccare 1", Play.Log);
            Assert.NotNull(Play.Find("Map_Styling_Complete"));
        }

        [Fact]
        public void AToolSetBackToIncompleteAndCompletedAgainCountsOnceTowardsAllComplete()
        {
            EnterClinic();
            ClinicItemId[] tools = Host.ActiveObjects.Select(g => g.GetComponent<ClinicItemView>()).Where(v => v != null).Select(v => v.ItemID).ToArray();
            // A count raised on every set to true would reach 4 here, one from the toggled tool
            // and three from the loop, so all complete must stay false because the first tool
            // counts once.
            Data.SetClinicItemState(tools[0], true);
            Data.SetClinicItemState(tools[0], false);
            foreach (ClinicItemId tool in tools.Take(3)) Data.SetClinicItemState(tool, true);
            Assert.False(Data.isAllComplete);
        }

        [Fact]
        public void UnpaidTheClinicEntranceOpensTheLockPopupInstead()
        {
            // Unpaid, the entrance brings up the lock manager and the Clinic scene, build index
            // 10, is never loaded.
            EnterClinic(bought: false);
            Assert.NotNull(Object.FindObjectOfType<GameSceneLockManager>());
            Assert.False(Play.SceneLoaded(10, "Clinic"));
        }
    }
}
