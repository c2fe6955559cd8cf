/*
 * Holds a lazily created single instance with 21 hair tint presets and writes the chosen preset
 * into the shader properties of a hair material. The presets are built once by the private
 * constructor, so a lookup never sees an empty list. The caller picks a preset by its 1-based
 * index, and one of three entry points applies it. The first finds the first renderer of the
 * role's "hair" items, the second does the same for "hair_hat", and the third takes a renderer
 * directly. Preset 1 is special: it only turns the tint off by zeroing the alpha of "_Hue".
 */
using System.Collections.Generic;
using UnityEngine;
using ZenmeNia;

namespace Game.Makeup
{
    public class HairColorData
    {
        /// <summary>
        /// Presets in list order, where position i holds index i+1; GetPaintData depends on that
        /// order.
        /// </summary>
        private List<HairPaintingData> paintingDatas;

        /// <summary>
        /// Created on the first read of Instance, with no locking, so the first read should come
        /// from one thread.
        /// </summary>
        private static HairColorData _this=null;
        public static HairColorData Instance
        {
            get{if(_this==null)
                {_this=new HairColorData();}
                return _this;
            }
        }

        /// <summary>
        /// Twenty-one six-digit hex strings. Nothing in this class reads them.
        /// </summary>
        public string[] ParticleColors = {
            "973D00","CD2A06","8A5500","816131","5B7F13",
            "166E1B","0CD606","06D1B7","065F76","0250BC",
            "081ACF","4603CF","501BF4","C90DE7","790759",
            "BF1038","DD072E","d9d636","cac9de","491800","000000"
        };
	
        private HairColorData()
        {
            InitPaintData ();
        }

        /// <summary>
        /// Every preset except 1 sets replaceHue true. Hue is in degrees, and the list is not
        /// sorted by hue (index 18 is 58). Presets 4, 19, 20 and 21 also set lightFix; the rest
        /// keep whatever lightFix the type gives them by default.
        /// </summary>
        private void InitPaintData()
        {
            paintingDatas = new List<HairPaintingData>();
            // Index 1 is the default colour. SetHairMaterial returns before reading its hue or fix
            // values, so they have no effect there.
            HairPaintingData data = new HairPaintingData();
            data.replaceHue = false;
            data.hue = 0;
            data.saturationFix = new Vector3(0, 1.0f, 0.1f);
            data.index=1;
            this.paintingDatas.Add(data);

            data = new HairPaintingData();
            data.replaceHue = true;
            data.hue = 11;
            data.saturationFix = new Vector3(0, 1.0f, 0.1f);
            data.index=2;
            this.paintingDatas.Add(data);

            data = new HairPaintingData();
            data.replaceHue = true;
            data.hue = 26;
            data.saturationFix = new Vector3(0, 1.0f, 0.1f);
            data.index=3;
            this.paintingDatas.Add(data);

            data = new HairPaintingData();
            data.replaceHue = true;
            data.hue = 36;
            data.saturationFix = new Vector3(1.1f, 1.0f, -0.2f);
            data.lightFix = new Vector3(0.4f, 0.94f, 0.0f);
            data.index=4;
            this.paintingDatas.Add(data);

            data = new HairPaintingData();
            data.replaceHue = true;
            data.hue = 80;
            data.saturationFix = new Vector3(0, 1.0f, 0.1f);
            data.index=5;
            this.paintingDatas.Add(data);

            data = new HairPaintingData();
            data.replaceHue = true;
            data.hue = 98;
            data.saturationFix = new Vector3(0, 1.0f, 0.1f);
            data.index=6;
            this.paintingDatas.Add(data);

            data = new HairPaintingData();
            data.replaceHue = true;
            data.hue = 118;
            data.saturationFix = new Vector3(0, 1.0f, 0.1f);
            data.index=7;
            this.paintingDatas.Add(data);

            data = new HairPaintingData();
            data.replaceHue = true;
            data.hue = 172;
            data.saturationFix = new Vector3(0, 1.0f, 0.1f);
            data.index=8;
            this.paintingDatas.Add(data);

            data = new HairPaintingData();
            data.replaceHue = true;
            data.hue = 192;
            data.saturationFix = new Vector3(0, 1.0f, 0.1f);
            data.index=9;
            this.paintingDatas.Add(data);

            data = new HairPaintingData();
            data.replaceHue = true;
            data.hue = 214;
            data.saturationFix = new Vector3(0, 1.0f, 0.1f);
            data.index = 10;
            this.paintingDatas.Add(data);

            data = new HairPaintingData();
            data.replaceHue = true;
            data.hue = 234;
            data.saturationFix = new Vector3(0, 1.0f, 0.1f);
            data.index = 11;
            this.paintingDatas.Add(data);

            data = new HairPaintingData();
            data.replaceHue = true;
            data.hue = 259;
            data.saturationFix = new Vector3(0, 1.0f, 0.1f);
            data.index = 12;
            this.paintingDatas.Add(data);

            data = new HairPaintingData();
            data.replaceHue = true;
            data.hue = 271;
            data.saturationFix = new Vector3(0, 1.0f, 0.1f);
            data.index = 13;
            this.paintingDatas.Add(data);

            data = new HairPaintingData();
            data.replaceHue = true;
            data.hue = 291;
            data.saturationFix = new Vector3(0, 1.0f, 0.1f);
            data.index = 14;
            this.paintingDatas.Add(data);

            data = new HairPaintingData();
            data.replaceHue = true;
            data.hue = 316;
            data.saturationFix = new Vector3(0, 1.0f, 0.1f);
            data.index=15;
            this.paintingDatas.Add(data);

            data = new HairPaintingData();
            data.replaceHue = true;
            data.hue = 333;
            data.saturationFix = new Vector3(0, 1.0f, 0.1f);
            data.index=16;
            this.paintingDatas.Add(data);

            data = new HairPaintingData();
            data.replaceHue = true;
            data.hue = 348;
            data.saturationFix = new Vector3(0, 1.0f, 0.1f);
            data.index=17;
            this.paintingDatas.Add(data);

            data = new HairPaintingData();
            data.replaceHue = true;
            data.hue = 58;
            data.saturationFix = new Vector3(0, 1.0f, 0.1f);
            data.index=18;
            this.paintingDatas.Add(data);

            data = new HairPaintingData();
            data.replaceHue = true;
            data.hue = 241;
            data.saturationFix = new Vector3(1.1f, 0.060f, 0.01f);
            data.lightFix = new Vector3(0.9f, 0.9f,  0.1f);
            data.index = 19;
            this.paintingDatas.Add(data);

            data = new HairPaintingData();
            data.replaceHue = true;
            data.hue = 20.0f;
            data.saturationFix = new Vector3(1.1f, 1.0f, 0.01f);
            data.lightFix = new Vector3(0.1f, 0.5f,   0.0f);
            data.index = 20;
            this.paintingDatas.Add(data);

            data = new HairPaintingData();
            data.replaceHue = true;
            data.hue = 21.0f;
            data.saturationFix = new Vector3(1.1f, 0.010f, 0.01f);
            data.lightFix = new Vector3(0.01f, 0.5f, -0.26f);
            data.index = 21;
            this.paintingDatas.Add(data);
        }

        /// <summary>
        /// Maps the 1-based index to a list position, for example texture_index 5 gives position 4,
        /// which holds hue 80. Any value below 1 or above 21 yields null rather than throwing.
        /// </summary>
        public HairPaintingData GetPaintData(int texture_index)
        {
            int list_index = texture_index - 1;
            if (list_index < 0 || list_index >= this.paintingDatas.Count)
            {return null;}
            return this.paintingDatas[list_index];
        }

        /// <summary>
        /// Looks the preset up by its index field rather than by list position, so an unknown
        /// pIndex simply leaves the material untouched.
        /// </summary>
        public void SetHairMaterial(TallenorRoleEntity pRoleEntiry, int pIndex)
        {
            var hair_dressitem_items = pRoleEntiry.Dress.GetDressItemsByCategory("hair");
            if(hair_dressitem_items == null || hair_dressitem_items.Count == 0 ){return;}

            // Only the first hair item and its first renderer are tinted; any further renderers
            // keep their current values.
            var dress_item_set = hair_dressitem_items[0];
            var skin_mesh_renderer = dress_item_set.ItemRenderers[0];
            // Unity's Renderer.material hands back a material instance owned by this renderer, so
            // the change does not spread to other objects sharing the asset.
            var mat = skin_mesh_renderer.material;

            HairPaintingData data = this.paintingDatas.Find(x => x.index == pIndex);
            if (data == null) {return;}
            // Zeroing only the alpha switches the tint off, but the saturation and light floats
            // from an earlier preset stay on the material.
            if ( data.index == 1) //默认颜色
            {
                Color hue = mat.GetColor("_Hue");
                hue.a = 0;
                mat.SetColor("_Hue", hue);
                return;
            }

            // Turns degrees into Unity's 0..1 hue at full saturation and value. For example, hue
            // 118 gives 118/359 ≈ 0.329, a pure green. Alpha 1 switches the tint back on.
            Color hue1 = Color.HSVToRGB(data.hue / 359.0f, 1, 1);
            hue1.a = 1;
            mat.SetColor("_Hue", hue1 );
            // The x, y and z of saturationFix go to _SaturMin, _SaturRatio and _SaturAdd in that
            // order. lightFix maps the same way to the _Light properties.
            mat.SetFloat ("_SaturMin", data.saturationFix.x);
            mat.SetFloat ("_SaturRatio", data.saturationFix.y);
            mat.SetFloat ("_SaturAdd", data.saturationFix.z);
            mat.SetFloat ("_LightMax", data.lightFix.x);
            mat.SetFloat ("_LightRatio", data.lightFix.y);
            mat.SetFloat ("_LightAdd", data.lightFix.z);
        }

        /// <summary>
        /// Same as SetHairMaterial but for "hair_hat": the default preset likewise zeroes the alpha
        /// of _Hue, so the hat hair drops a tint applied earlier as the normal hair does.
        /// </summary>
        public void SetHatHairMaterial(TallenorRoleEntity pRoleEntiry, int pIndex)
        {
            // The only difference from SetHairMaterial is the category key; the rest of the steps
            // match line for line.
            var hair_dressitem_items = pRoleEntiry.Dress.GetDressItemsByCategory("hair_hat");
            if(hair_dressitem_items == null || hair_dressitem_items.Count == 0 ){return;}

            var dress_item_set = hair_dressitem_items[0];
            var skin_mesh_renderer = dress_item_set.ItemRenderers[0];
            var mat = skin_mesh_renderer.material;

            // An index outside 1..21 finds no preset and returns without touching the material.
            HairPaintingData data = this.paintingDatas.Find(x => x.index == pIndex);
            if (data == null) {return;}
            if ( data.index == 1) //默认颜色
            {
                Color hue = mat.GetColor("_Hue");
                hue.a = 0;
                mat.SetColor("_Hue", hue);
                return;
            }

            // Same conversion as the normal hair, so hair and hat hair given one index get the
            // same tint colour.
            Color hue1 = Color.HSVToRGB(data.hue / 359.0f, 1, 1);
            hue1.a = 1;
            mat.SetColor("_Hue", hue1 );
            mat.SetFloat ("_SaturMin", data.saturationFix.x);
            mat.SetFloat ("_SaturRatio", data.saturationFix.y);
            mat.SetFloat("_SaturAdd", data.saturationFix.z);
            mat.SetFloat ("_LightMax", data.lightFix.x);
            mat.SetFloat ("_LightRatio", data.lightFix.y);
            mat.SetFloat("_LightAdd", data.lightFix.z);
        }

        /// <summary>
        /// Applies a preset directly to the given renderer. The material instance is fetched before
        /// the null check on data, and index 1 only zeroes the alpha of _Hue.
        /// </summary>
        public void SetHairMaterial(Renderer meshrenderer, HairPaintingData data)
        {
            Material mat = meshrenderer.material;
            // Unlike the other two methods, the preset is passed in. A caller would usually get it
            // from GetPaintData, which returns null for an out-of-range index.
            if (data == null) {return;}
            if ( data.index == 1) //默认颜色
            {
                Color hue = mat.GetColor("_Hue");
                hue.a = 0;
                mat.SetColor("_Hue", hue);
                return;
            }

            // For example, preset 21 gives hue 21/359 ≈ 0.058 and writes its lightFix z of -0.26
            // to _LightAdd.
            Color hue1 = Color.HSVToRGB(data.hue / 359.0f, 1, 1);
            hue1.a = 1;
            mat.SetColor("_Hue", hue1 );
            mat.SetFloat ("_SaturMin", data.saturationFix.x);
            mat.SetFloat ("_SaturRatio", data.saturationFix.y);
            mat.SetFloat("_SaturAdd", data.saturationFix.z);
            mat.SetFloat ("_LightMax", data.lightFix.x);
            mat.SetFloat ("_LightRatio", data.lightFix.y);
            mat.SetFloat("_LightAdd", data.lightFix.z);
        }
    }
}
