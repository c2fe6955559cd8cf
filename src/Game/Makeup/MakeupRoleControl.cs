/*
 * Applies a role's saved makeup to its character model. SetRole must run first: it stores the
 * role, the nail controller found under it, and the makeup data that the other methods read. Load
 * replays every stored item through SetRoleItem and then reapplies the hair color. SetRoleItem
 * picks the work by category: hair swaps a dress item and recolors it, face categories load an
 * indexed texture from Resources into a layer slot of the head or eyelash material, and nail
 * categories go to the nail controller.
 */
using UnityEngine;
using ZenmeNia;
using Game.Nail;


namespace Game.Makeup
{
    public class MakeupRoleControl
    {
        private TallenorRoleEntity m_CurRole;
        private Game.Role.GameRoleModule m_RoleMoule;
        private MakeupRoleData m_MakeupData;

        private Game.Nail.NailRootControl _nailRootControl;
        public MakeupRoleControl()
        {
        }

        public void SetRole(TallenorRoleEntity role, MakeupRoleData makeupData)
        {
            m_CurRole = role;
            // Passing true also searches inactive children; if no NailRootControl is found this
            // stays null, and the nail cases then throw.
            _nailRootControl = role.GetComponentInChildren<NailRootControl>(true);
            m_MakeupData = makeupData;
        }

        public void Load()
        {
            foreach (var item in m_MakeupData.makeupDataList)
            {
                SetRoleItem(item);
            }

            // Runs even when the list has no Hair entry, so the stored color still reaches the
            // hair item the role already wears.
            SetHairColor(m_CurRole, m_MakeupData.hairColorIndex);
        }

        public void SetRoleItem(MakeupRoleItemData pItemData)
        {
            switch (pItemData.category)
            {
                case GameMakeupCategory.Hair:
                    SetHair(pItemData);
                    break;
                case GameMakeupCategory.Eyeshadow:
                    SetEyeShadow(pItemData);
                    break;
                case GameMakeupCategory.Eyelash:
                    SetEyeLash(pItemData);
                    break;
                case GameMakeupCategory.Lipstick:
                    SetLipstick(pItemData);
                    break;
                case GameMakeupCategory.Painting:
                    SetPainting(pItemData);
                    break;
                case GameMakeupCategory.NailShape:
                    // Applying a shape also reapplies the stored nail color and sticker indices,
                    // so they are set again after the shape change.
                    _nailRootControl.SetShape(pItemData.index);
                    _nailRootControl.SetColor(m_MakeupData.GetItemData(GameMakeupCategory.NailColor).index);
                    _nailRootControl.SetPattern(m_MakeupData.GetItemData(GameMakeupCategory.NailSticker).index);
                    break;
                case GameMakeupCategory.NailColor:
                    _nailRootControl.SetColor(pItemData.index);
                    break;
                case GameMakeupCategory.NailSticker:
                    _nailRootControl.SetPattern(pItemData.index);
                    break;
            }
        }

        private void SetHair(MakeupRoleItemData pItemData)
        {
            // D3 zero-pads to three digits: index 7 gives "hair_007", while index 1234 stays
            // "hair_1234".
            var itemName = string.Format("hair_{0:D3}", pItemData.index);
            m_CurRole.Dress.AddDressItem(itemName, null);
            SetHairColor(m_CurRole, m_MakeupData.hairColorIndex);
        }

        public void SetHairColor(TallenorRoleEntity role, int pColorIndex)
        {
            // Only the first hair item is recolored; an empty result throws on the [0] index.
            var hairItem = role.Dress.GetDressItemsByCategory("hair")[0];

            // Renderer.material gives this renderer its own material instance, so these edits do
            // not reach other users of the shared material.
            Material mat = hairItem.ItemRenderers[0].material;

            HairPaintingData hairColor = HairColorData.Instance.GetPaintData(pColorIndex);
            if (hairColor.replaceHue)
            {
                // Hue is divided by 359 to fit HSVToRGB's 0–1 range, so hue 180 maps to about
                // 0.501; saturation and value are fixed at 0.5.
                mat.SetColor("_Hue", Color.HSVToRGB(hairColor.hue / 359f, 0.5f, 0.5f));
                mat.SetFloat("_SaturMin", hairColor.saturationFix.x);
                mat.SetFloat("_SaturRatio", hairColor.saturationFix.y);
                mat.SetFloat("_SaturAdd", hairColor.saturationFix.z);
                mat.SetFloat("_LightMax", hairColor.lightFix.x);
                mat.SetFloat("_LightRatio", hairColor.lightFix.y);
                mat.SetFloat("_LightAdd", hairColor.lightFix.z);
            }
            else
            {
                // When the palette entry does not replace hue, _Hue is cleared to black with zero
                // alpha.
                mat.SetColor("_Hue", new Color(0, 0, 0, 0));
            }
        }

        private void SetEyeShadow(MakeupRoleItemData pItemData)
        {
            var render = m_CurRole.Body.GetRenderer(TallenorRoleRendererID.Head);
            var tex = string.Format("texture/eyeshadow/eyeshadow_{0:D3}", pItemData.index);
            var mainTex = Resources.Load<Texture>(tex);
            // The head material holds three layers: lipstick in _LayerTex1, eyeshadow in
            // _LayerTex2, painting in _LayerTex3.
            render.material.SetTexture("_LayerTex2", mainTex);

            // Once the new texture is assigned, the old one may no longer be referenced, so this
            // can unload it; the call runs after every swap.
            Resources.UnloadUnusedAssets();
        }

        private void SetEyeLash(MakeupRoleItemData pItemData)
        {
            var render = m_CurRole.Body.GetRenderer(TallenorRoleRendererID.Eyelash);
            var tex = string.Format("texture/eyelash/eyelash_{0:D3}", pItemData.index);
            var mainTex = Resources.Load<Texture>(tex);
            // Eyelashes use their own renderer, so the texture goes in _MainTex instead of a head
            // layer slot.
            render.material.SetTexture("_MainTex", mainTex);

            Resources.UnloadUnusedAssets();
        }

        private void SetLipstick(MakeupRoleItemData pItemData)
        {
            var render = m_CurRole.Body.GetRenderer(TallenorRoleRendererID.Head);
            var tex = string.Format("texture/lipstick/lipgloss_{0:D3}", pItemData.index);
            var mainTex = Resources.Load<Texture>(tex);
            render.material.SetTexture("_LayerTex1", mainTex);

            Resources.UnloadUnusedAssets();
        }

        private void SetPainting(MakeupRoleItemData pItemData)
        {
            var render = m_CurRole.Body.GetRenderer(TallenorRoleRendererID.Head);
            var tex = string.Format("texture/painting/painting_{0:D3}", pItemData.index);
            // Resources.Load returns null for a missing path, and that null is still assigned to
            // the layer.
            var mainTex = Resources.Load<Texture>(tex);
            render.material.SetTexture("_LayerTex3", mainTex);

            Resources.UnloadUnusedAssets();
        }
    }

}
