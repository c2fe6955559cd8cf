/*
 * Applies a role preset, chosen by index 0 to 3, to a role entity: the preset's dress list, skin
 * color, head blend shape, eye texture and eyebrow texture. SetMultiRoleData bundles the four body
 * settings, and DistributeDress handles clothing. Load and RecoveryCurRoleSet reapply the body
 * settings, the latter for the index stored in GameRoleModule. Textures come from the Resources
 * folder by indexed path.
 */
using ZenmeNia;
using Game;
using Game.Role;
using TabTale;
using UnityEngine;

public class ShapingRoleData
{
    [Inject]
    public GameGlobalData gameGlobalData { get; set; }

    public void Load(TallenorRoleEntity tRoleEntity, int pIndex)
    {
        SetMultiRoleData(tRoleEntity, pIndex);
    }

    public void SetMultiRoleData(TallenorRoleEntity tRoleEntity, int pIndex)
    {
        //肤色
        SetSkinColor(tRoleEntity, pIndex);
        //头型
        SetHeadSize(tRoleEntity, pIndex);
        //眼睛
        SetEyeball(tRoleEntity, pIndex);
        //眉毛
        SetEyebrow(tRoleEntity, pIndex);
    }

    public void DistributeDress(TallenorRoleEntity tRoleEntity, int roleNameIndex)
    {
        // 先去饰品
        tRoleEntity.Dress.RemoveDressItemByCategory("accessories");
        tRoleEntity.Dress.RemoveDressItemByCategory("tights");
        // The lazy lookup covers instances created with new, where injection has not filled the
        // property.
        if (gameGlobalData == null)
        {
            gameGlobalData = TallenorRoot.GetInstance<GameGlobalData>();
        }

        // Adds the dress ids for the index after accessories and tights are removed, so those two
        // categories hold only what the preset lists.
        foreach (string tDressId in gameGlobalData.MultiRoleDressDic[roleNameIndex])
        {
            tRoleEntity.Dress.AddDressItem(tDressId);
        }
    }

    /// <summary>
    /// Lists skin tones by preset index, 0 to 3; an index outside that range throws in
    /// SetSkinColor.
    /// </summary>
    private Color32[] mSkinColor =
    {
        new Color32(255, 255, 255, 255),
        new Color32(240, 171, 155, 255),
        new Color32(238, 201, 216, 255),
        new Color32(182, 116, 104, 255)
    };

    public void SetSkinColor(TallenorRoleEntity pRole, int pIndex)
    {
        SkinnedMeshRenderer tArmRenderer = pRole.Body.GetRenderer(TallenorRoleRendererID.Arm);
        SkinnedMeshRenderer tBodyRenderer = pRole.Body.GetRenderer(TallenorRoleRendererID.Body);
        SkinnedMeshRenderer tHandRenderer = pRole.Body.GetRenderer(TallenorRoleRendererID.Hand);
        SkinnedMeshRenderer tHeadRenderer = pRole.Body.GetRenderer(TallenorRoleRendererID.Head);
        SkinnedMeshRenderer tLegRenderer = pRole.Body.GetRenderer(TallenorRoleRendererID.Leg);
        
        Color32 tColor = mSkinColor[pIndex];
        // Renderer.material gives each renderer its own material instance, so the color change
        // affects only this role.
        tArmRenderer.material.color =tColor;
        tBodyRenderer.material.color = tColor;
        tHandRenderer.material.color = tColor;
        tHeadRenderer.material.color = tColor;
        tLegRenderer.material.color = tColor;
    }

    public void SetEyeball(TallenorRoleEntity tRoleEntity, int pIndex)
    {
        SkinnedMeshRenderer tEyeBallRenderer = tRoleEntity.Body.GetRenderer(TallenorRoleRendererID.EyeBall);
        // D1 writes the index with at least one digit, so preset 2 loads "multiRole/eye_2".
        string bundlePath = $"multiRole/eye_{pIndex:D1}";
        Texture tTexture = Resources.Load<Texture>(bundlePath);
        tEyeBallRenderer.material.SetTexture("_MainTex", tTexture);
        // Releases assets no longer referenced once the old texture has been replaced.
        Resources.UnloadUnusedAssets();
    }

    public void SetEyebrow(TallenorRoleEntity tRoleEntity, int pIndex)
    {
        SkinnedMeshRenderer tEyeBrowRenderer = tRoleEntity.Body.GetRenderer(TallenorRoleRendererID.EyeBrow);
        string bundlePath = $"multiRole/eyebrow_001_{pIndex:D1}";
        Texture tTexture = Resources.Load<Texture>(bundlePath);
        tEyeBrowRenderer.material.SetTexture("_MainTex", tTexture);
        Resources.UnloadUnusedAssets();
    }

    public void SetHeadSize(TallenorRoleEntity pRole, int pIndex)
    {
        var tModelHolder = pRole.Body;
        SkinnedMeshRenderer tRenderer = tModelHolder.GetRenderer(TallenorRoleRendererID.Head);
        if (pIndex == 0)
        {
            // Blend shapes 6, 7 and 8 are the head variants, and preset 0 sets all three to zero.
            for (var k = 1; k <= 3; k++)
            {
                tRenderer.SetBlendShapeWeight(5 + k, 0);
            }

            return;
        }

        // For preset k, only shape 5+k is set to 100: preset 2 gives shape 7 at 100 and shapes 6
        // and 8 at 0. An index above 3 leaves all three at 0.
        for (var k = 1; k <= 3; k++)
        {
            if (pIndex == k)
            {
                tRenderer.SetBlendShapeWeight(5 + k, 100);
            }
            else
            {
                tRenderer.SetBlendShapeWeight(5 + k, 0);
            }
        }
    }

    public void RecoveryCurRoleSet(TallenorRoleEntity pRole)
    {
        GameRoleModule l_RoleModule = TallenorRoot.GetInstance<GameRoleModule>();
        // Reapplies only the body settings for the stored index and does not touch the dress.
        Load(pRole, l_RoleModule.CurRoleIndex);
    }
}
