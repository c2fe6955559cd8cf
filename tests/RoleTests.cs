/*
 * Tests the role entity's parts on a booted game. MakeupRoleControl puts makeup and hair colour on
 * a role and loads them from saved data onto a temp role. TallenorRoleDress swaps items by
 * category. TallenorRoleControl keeps one main role across a scene change. TallenorRoleAnimation
 * chains clips with their voices when auto switch is on. Temp roles come from CreateTempRole, so
 * the main role is not changed by those tests.
 */
using System.Collections.Generic;
using System.IO;
using Game.Makeup;
using Game.Nail;
using Game.Role;
using UnityEngine;
using Xunit;
using ZenmeNia;

namespace Game.Tests
{
    public class RoleTests
    {
        private static TallenorRoleControl RoleControl => TallenorRoot.GetInstance<TallenorRoleControl>();

        private static GameRoleModule RoleModule => TallenorRoot.GetInstance<GameRoleModule>();

        /// <summary>
        /// Eyeshadow is read as _LayerTex2 on the head renderer's material.
        /// </summary>
        private static Texture EyeShadow(TallenorRoleEntity role) => role.Body.GetRenderer(TallenorRoleRendererID.Head).material.GetTexture("_LayerTex2");

        /// <summary>
        /// The hair colour is read as _Hue on the first renderer of the first hair item.
        /// </summary>
        private static Color HairHue(TallenorRoleEntity role) => role.Dress.GetDressItemsByCategory("hair")[0].ItemRenderers[0].material.GetColor("_Hue");

        [Fact]
        public void MakeupAndHairColourReachTheRoleAndLoadRepeatsTheSavedLookOnATempRole()
        {
            Play.BootToCoverPage();
            MakeupRoleData saved = RoleModule.MakeUpData;
            TallenorRoleEntity role = RoleControl.CurRole;
            // The main role starts inactive, as the main role test shows, so it is switched on
            // before makeup is put on it.
            role.gameObject.SetActive(true);
            MakeupRoleControl makeup = new MakeupRoleControl();
            makeup.SetRole(role, saved);
            foreach (MakeupRoleItemData item in new[]
            {
                new MakeupRoleItemData { category = GameMakeupCategory.Eyeshadow, index = 3 },
                new MakeupRoleItemData { category = GameMakeupCategory.Hair, index = 4 },
            })
            {
                // Each item is written to the saved data and also applied to the role, so the
                // later Load has the same data to read.
                saved.SetItemData(item);
                makeup.SetRoleItem(item);
            }
            saved.hairColorIndex = 8;
            makeup.SetHairColor(role, 8);

            // The expected _Hue for hairColorIndex 8. The temp role loaded from the save must
            // match it too.
            Color hue = Color.HSVToRGB(172 / 359f, 0.5f, 0.5f);
            Assert.Equal("eyeshadow_003", EyeShadow(role).name);
            Assert.Equal(hue, HairHue(role));

            TallenorRoleEntity temp = RoleControl.CreateTempRole("tallenor", "temp", null, false);
            // A nailRoot is added under the temp role before Load. The main role already has one,
            // as the main role test checks.
            TallenorLoad.Instantiate<NailRootControl>("nailRoot", temp.transform);
            MakeupRoleControl load = new MakeupRoleControl();
            load.SetRole(temp, saved);
            load.Load();
            Assert.Equal("eyeshadow_003", EyeShadow(temp).name);
            Assert.Equal("hair_004", temp.Dress.GetDressItemsByCategory("hair")[0].ItemId);
            Assert.Equal(hue, HairHue(temp));
        }

        [Fact]
        public void PuttingOnReplacesTheItemOfItsCategoryAndTakingOffRemovesIt()
        {
            Play.BootToCoverPage();
            TallenorRoleDress dress = RoleControl.CreateTempRole("tallenor", "temp", null, false).Dress;
            // A new temp role wears hair_001 and leotards_002_001 by default.
            Assert.Equal(new List<string> { "hair_001", "leotards_002_001" }, dress.GetAllDressIds());

            dress.AddDressItem("tights_001");
            // hair_005 replaces hair_001 and moves to the end of the list, while tights_001 is
            // simply added.
            dress.AddDressItem("hair_005");
            Assert.Equal(new List<string> { "leotards_002_001", "tights_001", "hair_005" }, dress.GetAllDressIds());

            dress.RemoveDressItem("tights_001", null);
            // Unity destroys objects at the end of the frame, so one frame passes before checking
            // that model/tights_001 is gone.
            Host.Frame();
            Assert.Equal(new List<string> { "leotards_002_001", "hair_005" }, dress.GetAllDressIds());
            Assert.Null(dress.transform.Find("model/tights_001"));
        }

        [Fact]
        public void TheMainRoleIsMadeOnceInTheSavedPresetAndLookAndOutlivesASceneChange()
        {
            Play.BootToCoverPage();
            // The index is set before CurRole is first read, so the role is built in preset 2 with
            // leotards_003_002 and this arm colour.
            RoleModule.CurRoleIndex = 2;
            TallenorRoleEntity role = RoleControl.CurRole;
            Assert.False(role.gameObject.activeSelf);
            Assert.Equal(new List<string> { "leotards_003_002", "hair_001" }, role.Dress.GetAllDressIds());
            Assert.Equal((Color)new Color32(238, 201, 216, 255), role.Body.GetRenderer(TallenorRoleRendererID.Arm).material.color);
            Assert.NotNull(role.GetComponentInChildren<NailRootControl>(true));

            Player.Program.Execute("tap CoverPage_Start");
            Host.Run(3f);
            Assert.True(Play.SceneLoaded(2, "Map"));
            // Unity's overloaded null check fails for a destroyed object, so this shows the role
            // survived the scene change.
            Assert.True(role != null);
            Assert.Same(role, RoleControl.CurRole);
        }

        [Fact]
        public void WithAutoSwitchEachEndedClipPlaysTheNextOfTheSceneDataWithItsVoice()
        {
            Play.BootToCoverPage();
            TallenorRoleAnimation animation = RoleControl.CreateTempRole("tallenor", "temp", null, false).Animation;
            List<CCAnimationData> played = new List<CCAnimationData>();
            animation.m_OnPlayAnimation = played.Add;
            animation.SetAnimatorController("makeup_animator");
            animation.SetAnimationData(new MakeupAnimationData());
            // With auto switch on, each clip that ends plays a next one from MakeupAnimationData.
            // In 2.5 seconds there are three plays: standby, standby again, then a different clip.
            animation.SetAutoSwithEnable(true);
            animation.Play("girl_face_standby");

            Host.Run(2.5f);
            Assert.Equal(3, played.Count);
            Assert.Equal("girl_face_standby", played[1].AnimName);
            Assert.NotEqual("girl_face_standby", played[2].AnimName);
            Assert.Equal(played[2].AnimName, animation._CurPlayingClip.name);
            // The voice is logged by file name only, so Path.GetFileName drops the folder from
            // VoicePath.
            Assert.Contains("[audio] " + Path.GetFileName(played[2].VoicePath), Play.Log);
        }
    }
}
