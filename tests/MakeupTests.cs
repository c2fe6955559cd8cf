/*
 * Tests the hair and makeup stations reached from the map. Each test boots as a returning player
 * and taps an NPC. It then taps category, item and colour buttons by name and checks the saved
 * MakeupRoleData, what the role wears, the camera, and how many styling progress steps were sent.
 * EnterFromMap zeroes the shared step counter and adds a new listener, so s_Steps is only
 * meaningful after it has been called in the same test. Buying the Makeup scene switches the entry
 * NPC and opens the station on eyeshadow.
 */
using System.Linq;
using Game.GLD;
using Game.Makeup;
using Game.Nail;
using Game.StylingProgress;
using UnityEngine;
using Xunit;
using ZenmeNia;

namespace Game.Tests
{
    public class MakeupTests
    {
        private static TallenorRoleEntity Role => TallenorRoot.GetInstance<TallenorRoleControl>().CurRole;

        /// <summary>
        /// Reads the stored save rather than the live module, so the assertions show that a change
        /// was persisted.
        /// </summary>
        private static MakeupRoleData Saved => Play.Saved().makeUpData;

        /// <summary>
        /// For hair, 1 is the starting item. For eyeshadow, 0 is what is saved after it is taken
        /// off.
        /// </summary>
        private static int SavedIndex(GameMakeupCategory category) => Saved.GetItemData(category).index;

        /// <summary>
        /// Static and shared between tests. Only EnterFromMap resets it.
        /// </summary>
        private static int s_Steps;

        /// <summary>
        /// Boots to the map as a returning player and taps the hair NPC, or, with the Makeup scene
        /// bought, the makeup NPC; the station's panel has come in and progress steps are counted.
        /// </summary>
        private static void EnterFromMap(bool buyMakeup = false)
        {
            Play.EnterFromMap(buyMakeup ? "MakeupNPC" : "HairNPC", () =>
            {
                TallenorRoot.GetInstance<GLDControl>().FTUEUnit.CompleteStep(GLDFTUEStepId.Dressup);
                if (buyMakeup) Billing.BillingService.Own("makeup");
            });
            s_Steps = 0;
            // The listener ignores the signal's argument and counts every step, whether locked or
            // not.
            TallenorRoot.GetInstance<StylingProgressAddStepSignal>().AddListener(locked => s_Steps++);
        }

        /// <summary>
        /// Worn here means the station's button shows as selected. Whether the role has the item on
        /// is checked separately with ItemIsDressed.
        /// </summary>
        private static bool IsWorn(string item) => Play.Find(item).GetComponent<MakeupItemButton>().IsSelected;

        [Fact]
        public void TheHairStationOpensOnHairWithTheRoleOnItsStageANailCategoryMovesTheCameraAndBackGivesTheRoleBack()
        {
            EnterFromMap();
            Assert.True(IsWorn("Hair_1"));
            Assert.NotNull(Play.Find("haircolor_21"));
            Assert.Null(Play.Find("Eyeshadow"));
            Assert.Equal("RolePoint", Role.transform.parent.parent.parent.name);
            Assert.Equal("makeup_animator", Role.Animation.animator.runtimeAnimatorController.name);
            // The drag across the role must turn it away from its starting yaw. The 1 to 359 range
            // rules out anything within a degree of 0.
            Player.Program.Execute("drag Tallenor UIPoint");
            Assert.InRange(Role.transform.eulerAngles.y, 1f, 359f);

            Transform camera = Play.Find("Main Camera").transform;
            Vector3 start = camera.position;
            // A nail category moves the camera to a fixed close-up, plays nail_handup and removes
            // the hair list. Tapping Hair returns the camera exactly to its start.
            Player.Program.Execute("tap NailShape");
            Assert.Equal(new Vector3(-1.02f, 0.8262f, 2.605f), camera.position);
            Assert.True(Role.Animation.animator.GetCurrentAnimatorStateInfo(0).IsName("nail_handup"));
            Assert.Null(Play.Find("Hair_1"));
            Player.Program.Execute("tap Hair");
            Assert.Equal(start, camera.position);

            Player.Program.Execute("tap Map_Styling_Back");
            // Six seconds covers the return to the map. After it, the role must sit under
            // MainRoles again and the makeup popup must be gone.
            Host.Run(6f);
            Assert.True(Play.SceneLoaded(2, "Map"));
            Assert.Equal("MainRoles", Role.transform.parent.name);
            Assert.Null(Play.Find("makeup_popup_view(Clone)"));
        }

        [Fact]
        public void ThePanelShownAgainAfterItsEndHoldsOneSetOfCategories()
        {
            EnterFromMap();
            MakeupModule module = Object.FindObjectOfType<MakeupModule>();
            // Ending the module and playing it again must not add a second set of category
            // buttons. Four active buttons means exactly one set.
            module.End(false, null);
            Host.Run(1f);
            module.Play(null);
            Host.Run(2f);
            Assert.Equal(4, Host.ActiveObjects.Count(g => g.GetComponent<MakeupCategoryButton>() != null));
        }

        [Fact]
        public void AHairItemPutOnIsSavedAndWornAndTappingItAgainKeepsItOn()
        {
            EnterFromMap();
            Player.Program.Execute("tap Hair_5");
            Assert.Equal(5, SavedIndex(GameMakeupCategory.Hair));
            Assert.True(Role.Dress.ItemIsDressed("hair_005"));
            Assert.False(IsWorn("Hair_1"));
            // A new hair counts one step, and the open_coins sound is logged with it.
            Assert.Equal(1, s_Steps);
            Assert.Contains("[audio] open_coins", Play.Log);

            // Tapping a worn hair again leaves it on and keeps index 5, unlike eyeshadow below.
            Player.Program.Execute("tap Hair_5");
            Assert.True(IsWorn("Hair_5"));
            Assert.Equal(5, SavedIndex(GameMakeupCategory.Hair));
        }

        [Fact]
        public void ANailColourAndAStickerReachTheNailsOfTheChosenShape()
        {
            EnterFromMap();
            // The taps run in order. Each category must be open before its numbered item can be
            // found, and the shape comes first so colour and sticker land on shape_001.
            foreach (string button in new[] { "NailShape", "NailShape_1", "NailColor", "NailColor_3", "NailSticker", "NailSticker_2" })
            {
                Player.Program.Execute("tap " + button);
            }
            Material nails = Role.GetComponentInChildren<NailRootControl>().transform.Find("shape_001").GetComponent<SkinnedMeshRenderer>().material;
            // The colour goes to _MainTex and the sticker to _LayerTex1 of the chosen shape's
            // material.
            Assert.Equal("nailcolor_003", nails.GetTexture("_MainTex").name);
            Assert.Equal("pattern_002", nails.GetTexture("_LayerTex1").name);
            Assert.Equal(2, SavedIndex(GameMakeupCategory.NailSticker));
        }

        [Fact]
        public void AHairColourIsSavedAndAddsOneStepOnlyWhenNew()
        {
            EnterFromMap();
            Player.Program.Execute("tap haircolor_5");
            Assert.Equal(5, Saved.hairColorIndex);
            Assert.Equal(1, s_Steps);
            // Picking the colour already saved adds no step, so the count stays at 1.
            Player.Program.Execute("tap haircolor_5");
            Assert.Equal(1, s_Steps);
        }

        [Fact]
        public void TheBoughtMakeupStationOpensOnEyeshadowWhoseItemGoesOnAndOffAndCountsOneStep()
        {
            EnterFromMap(buyMakeup: true);
            Player.Program.Execute("tap Eyeshadow_3");
            Assert.Equal(3, SavedIndex(GameMakeupCategory.Eyeshadow));
            Assert.Equal("eyeshadow_003", Role.Body.GetRenderer(TallenorRoleRendererID.Head).material.GetTexture("_LayerTex2").name);

            // The second tap takes the eyeshadow off and saves index 0. After it is put on again
            // the count is still 1.
            Player.Program.Execute("tap Eyeshadow_3");
            Assert.Equal(0, SavedIndex(GameMakeupCategory.Eyeshadow));
            Assert.False(IsWorn("Eyeshadow_3"));
            Player.Program.Execute("tap Eyeshadow_3");
            Assert.Equal(1, s_Steps);
        }

        [Fact]
        public void ALockedItemGoesToTheLockFlowAndIsNotPutOn()
        {
            EnterFromMap();
            // Hair_2 is locked. The tap opens the mini store, the saved hair stays 1 and hair_002
            // is not dressed.
            Player.Program.Execute("tap Hair_2");
            Assert.Contains("[popup] " + TallenorPopupKeys.MiniStore + " opened", Play.Log);
            Assert.Equal(1, SavedIndex(GameMakeupCategory.Hair));
            Assert.False(Role.Dress.ItemIsDressed("hair_002"));
        }
    }
}
