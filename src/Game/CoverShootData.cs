/*
 * Shared state and lookup tables for the cover shoot: captured photos per cover ID and the chosen
 * ID, sticker file names with random sticker layouts, per-phone camera poses, and the photo filter
 * catalogue. A lazily created singleton holds it, and construction fills the filter and sticker
 * tables at once. GameInstaFilterData turns a filter's shader name and texture paths into a cached
 * Material. ContestStickerSaveInfo stores one sticker's layout, with string forms of its vectors
 * for JSON.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using strange.extensions.signal.impl;
using UnityEngine.UI;
using ZenmeNia;
using TabTale;
namespace Game
{
    public class CoverShootData
    {

        /// <summary>
        /// Created on first Instance access and never cleared here, so photos and choices persist
        /// for every user of Instance.
        /// </summary>
        private static CoverShootData _instance;
        public List<string> StickerFileNames;
        /// <summary>
        /// Sticker views tracked alongside the saved infos below; nothing in this class fills
        /// either list.
        /// </summary>
        public List<ContestStickerOperateItemView> Stickers = new List<ContestStickerOperateItemView>();
        public CoverPhotoID SelectPhotoId;
        public Dictionary<CoverPhotoID, Texture2D> PlayerPhotoDict = new Dictionary<CoverPhotoID, Texture2D>();
        public Dictionary<GameInstaFilterType, GameInstaFilterData> FilterDataDic;
        public int PlayerFilterType = -1;
        public List<ContestStickerSaveInfo> PlayerStickerSaveInfos = new List<ContestStickerSaveInfo>();
        /// <summary>
        /// Signals carried by this shared object: step changes, sticker additions with an int and a
        /// position, and filter changes with an int.
        /// </summary>
        public Signal<ContestStep> signalChangeStep = new Signal<ContestStep>();
        public Signal<int,Vector3> signalAddSticker = new Signal<int,Vector3>();
        public Signal<int> signalChangeFilter = new Signal<int>();

        /// <summary>
        /// The constructor is public, so extra instances can be built outside the singleton, each
        /// with its own freshly filled tables.
        /// </summary>
        public CoverShootData()
        {
            Init();
        }

        public static CoverShootData Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new CoverShootData();
                }
                return _instance;
            }
        }

        /// <summary>
        /// Filters are filled first, then sticker names; neither depends on the other.
        /// </summary>
        void Init()
        {
            InitFilterDatas();
            InitStickerData();
        }

        /// <summary>
        /// Reads the photo under SelectPhotoId; the dictionary indexer throws KeyNotFoundException
        /// if no photo was stored for that ID.
        /// </summary>
        public Texture2D PlayerTargetPhoto
        {
            get
            {
                return PlayerPhotoDict[SelectPhotoId];
            }
        }



        #region[Sticker]
        void InitStickerData()
        {
            StickerFileNames = new List<string>();
            // Builds 55 names, icon_000 through icon_054, since D3 pads the index to three digits.
            for (int i = 0; i < 55; i++)
            {
                string fileName = string.Format("icon_{0:D3}", i);
                StickerFileNames.Add(fileName);
            }
        }

        public Vector3 GetRandomStickerPostion()
        {

            float x;
            // Random.value above 0.5 puts the sticker on the right, otherwise on the left, so x
            // lands in 120 to 200 or -200 to -120 and a central band 240 wide stays clear; y spans
            // -200 to 200.
            if (UnityEngine.Random.value > 0.5f)
            {
                x = UnityEngine.Random.Range(120f, 200f);
            }
            else
            {
                x = UnityEngine.Random.Range(-200f, -120f);
            }
            float y = UnityEngine.Random.Range(-200f, 200f);

            return new Vector3(x, y, 0);
        }

        public List<ContestStickerSaveInfo> GetRandomStickerSaveInfos()
        {
            List<ContestStickerSaveInfo> saveInfos = new List<ContestStickerSaveInfo>();
            // Integer Random.Range excludes its upper bound, so this yields 1 to 3 stickers.
            int counts = UnityEngine.Random.Range(1, 4);

            for (int i = 0; i < counts; i++)
            {


                ContestStickerSaveInfo info = new ContestStickerSaveInfo();
                // Names are drawn independently, so the same sticker may appear twice.
                info.fileName = StickerFileNames[UnityEngine.Random.Range(0, StickerFileNames.Count)];
                info.postion = GetRandomStickerPostion();
                // Integer ranges again exclude the top: size is a square of 50 to 99 units, and
                // rotation about z runs from -45 to 44 degrees.
                info.size = Vector2.one * UnityEngine.Random.Range(50, 100);
                info.rotation = new Vector3(0, 0, UnityEngine.Random.Range(-45, 45));
                saveInfos.Add(info);
            }
            return saveInfos;
        }

        public void CreateStickers(Transform parent, List<ContestStickerSaveInfo> infos = null)
        {


            // Without a saved list a fresh random layout is generated, so each call without infos
            // places different stickers.
            if (infos == null) infos = GetRandomStickerSaveInfos();

            foreach (var item in infos)
            {
                // Each info becomes a new Image under parent, with position and rotation set in
                // local space and its size applied through its RectTransform.
                Image image = TallenorLoad.InstantiateOrCreate<Image>(string.Empty, parent);
                // Sprites load from Resources under Stickers/ by file name, for example icon_007
                // from Stickers/icon_007.
                image.sprite = Resources.Load<Sprite>("Stickers/" + item.fileName);
                image.transform.localPosition = item.postion;
                image.transform.localEulerAngles = item.rotation;
                image.GetComponent<RectTransform>().SetSize(item.size);
            }
        }
        #endregion
        /// <summary>
        /// Returns a two-element array, camera position first and Euler rotation second; any index
        /// other than 0, 1 or 2 gives two zero vectors.
        /// </summary>
        public Vector3[] getCameraPosRotationByPhoneIndex(int idx)
        {
            Vector3 camPos = Vector3.zero;
            Vector3 camRotation = Vector3.zero;
            if (idx == 0)//phone 0
            {
                camPos = new Vector3(0.026f, 1.701f, 0.604f);
                camRotation = new Vector3(21.678f, -175.534f, -1.289f);
            }
            else if (idx == 1)//phone 1
            {
                camPos = new Vector3(0.223f, 1.721f, 0.538f);
                camRotation = new Vector3(25.180f, -170.265f, 0.803f);
            }
            else if (idx == 2)//phone 2
            {

                camPos = new Vector3(0.057f, 1.720f, 0.580f);
                camRotation = new Vector3(25.1812f, -174f, -0.789f);
            }
            return new Vector3[] { camPos, camRotation };
        }

        void InitFilterDatas()
        {
            // Eighteen filters are registered, each with a shader name and texture properties that
            // map shader property names to Resources paths; Add throws if a filter type is listed
            // twice.
            FilterDataDic = new Dictionary<GameInstaFilterType, GameInstaFilterData>();
            GameInstaFilterData data = null;

            data = new GameInstaFilterData(GameInstaFilterType.IF_Amaro, "Tallenor/UI/Default/Filter - Map");
            // Amaro, Rise and Hudson share the generic Map shader and the overlay map, and differ
            // in their blowout and main map textures.
            data.AddTextureProperty("_BlowoutTex", "filter/blackboard1024");
            data.AddTextureProperty("_OverlayTex", "filter/overlayMap");
            data.AddTextureProperty("_MainMapTex", "filter/amaroMap");
            FilterDataDic.Add(data.FilterType, data);

            data = new GameInstaFilterData(GameInstaFilterType.IF_Rise, "Tallenor/UI/Default/Filter - Map");
            data.AddTextureProperty("_BlowoutTex", "filter/blackboard1024");
            data.AddTextureProperty("_OverlayTex", "filter/overlayMap");
            data.AddTextureProperty("_MainMapTex", "filter/riseMap");
            FilterDataDic.Add(data.FilterType, data);

            data = new GameInstaFilterData(GameInstaFilterType.IF_Hudson, "Tallenor/UI/Default/Filter - Map");
            data.AddTextureProperty("_BlowoutTex", "filter/hudsonBackground");
            data.AddTextureProperty("_OverlayTex", "filter/overlayMap");
            data.AddTextureProperty("_MainMapTex", "filter/hudsonMap");
            FilterDataDic.Add(data.FilterType, data);

            data = new GameInstaFilterData(GameInstaFilterType.IF_Xproii, "Tallenor/UI/Default/Filter - Vignette Map");
            data.AddTextureProperty("_MainMapTex", "filter/xproMap");
            data.AddTextureProperty("_VigMapTex", "filter/vignetteMap");
            FilterDataDic.Add(data.FilterType, data);

            data = new GameInstaFilterData(GameInstaFilterType.IF_Sierra, "Tallenor/UI/Default/Filter - Map");
            data.AddTextureProperty("_BlowoutTex", "filter/sierraVignette");
            data.AddTextureProperty("_OverlayTex", "filter/overlayMap");
            data.AddTextureProperty("_MainMapTex", "filter/sierraMap");
            FilterDataDic.Add(data.FilterType, data);

            data = new GameInstaFilterData(GameInstaFilterType.IF_Lomofi, "Tallenor/UI/Default/Filter - Lomo Map");
            data.AddTextureProperty("_MainMapTex", "filter/lomoMap");
            data.AddTextureProperty("_LomoMapTex", "filter/vignetteMap");
            FilterDataDic.Add(data.FilterType, data);

            // Earlybird binds five textures, the most of any filter here, a count shared with
            // Sutro, Toaster, Brannan and Hefe.
            data = new GameInstaFilterData(GameInstaFilterType.IF_Earlybird, "Tallenor/UI/Default/Filter - EarlyBird Map");
            data.AddTextureProperty("_CurvesTex", "filter/earlyBirdCurves");
            data.AddTextureProperty("_OverlayTex", "filter/earlybirdOverlayMap");
            data.AddTextureProperty("_VigMapTex", "filter/vignetteMap");
            data.AddTextureProperty("_BlowoutTex", "filter/earlybirdBlowout");
            data.AddTextureProperty("_MainMapTex", "filter/earlybirdMap");
            FilterDataDic.Add(data.FilterType, data);

            data = new GameInstaFilterData(GameInstaFilterType.IF_Sutro, "Tallenor/UI/Default/Filter - Sutro Map");
            data.AddTextureProperty("_MainMapTex", "filter/vignetteMap");
            data.AddTextureProperty("_MetalTex", "filter/sutroMetal");
            data.AddTextureProperty("_SoftLightTex", "filter/softLight");
            data.AddTextureProperty("_EdgeburnTex", "filter/sutroEdgeBurn");
            data.AddTextureProperty("_CurvesTex", "filter/sutroCurves");
            FilterDataDic.Add(data.FilterType, data);

            data = new GameInstaFilterData(GameInstaFilterType.IF_Toaster, "Tallenor/UI/Default/Filter - Toaster Map");
            data.AddTextureProperty("_MetalTex", "filter/toasterMetal");
            data.AddTextureProperty("_SoftLightTex", "filter/toasterSoftLight");
            data.AddTextureProperty("_CurvesTex", "filter/toasterCurves");
            data.AddTextureProperty("_OverlayTex", "filter/toasterOverlayMapWarm");
            data.AddTextureProperty("_ColorshiftTex", "filter/toasterColorShift");
            FilterDataDic.Add(data.FilterType, data);

            data = new GameInstaFilterData(GameInstaFilterType.IF_Brannan, "Tallenor/UI/Default/Filter - Brannan Map");
            data.AddTextureProperty("_ProcessTex", "filter/brannanProcess");
            data.AddTextureProperty("_BlowoutTex", "filter/brannanBlowout");
            data.AddTextureProperty("_ContrastTex", "filter/brannanContrast");
            data.AddTextureProperty("_LumaTex", "filter/brannanLuma");
            data.AddTextureProperty("_ScreenTex", "filter/brannanScreen");
            FilterDataDic.Add(data.FilterType, data);

            data = new GameInstaFilterData(GameInstaFilterType.IF_Inkwell, "Tallenor/UI/Default/Filter - Inkwell Map");
            data.AddTextureProperty("_MainMapTex", "filter/inkwellMap");
            FilterDataDic.Add(data.FilterType, data);

            // Walden reuses the Lomo Map shader with its own main map, just as 1977 below reuses
            // the Nashville Map shader.
            data = new GameInstaFilterData(GameInstaFilterType.IF_Walden, "Tallenor/UI/Default/Filter - Lomo Map");
            data.AddTextureProperty("_MainMapTex", "filter/waldenMap");
            data.AddTextureProperty("_LomoMapTex", "filter/vignetteMap");
            FilterDataDic.Add(data.FilterType, data);

            data = new GameInstaFilterData(GameInstaFilterType.IF_Hefe, "Tallenor/UI/Default/Filter - Hefe Map");
            data.AddTextureProperty("_EdgeburnTex", "filter/edgeBurn");
            data.AddTextureProperty("_MainMapTex", "filter/hefeMap");
            data.AddTextureProperty("_GradientTex", "filter/hefeGradientMap");
            data.AddTextureProperty("_SoftLightTex", "filter/hefeSoftLight");
            data.AddTextureProperty("_MetalTex", "filter/hefeMetal");
            FilterDataDic.Add(data.FilterType, data);

            data = new GameInstaFilterData(GameInstaFilterType.IF_Valencia, "Tallenor/UI/Default/Filter - Valencia Map");
            data.AddTextureProperty("_MainMapTex", "filter/valenciaMap");
            data.AddTextureProperty("_GradientTex", "filter/valenciaGradientMap");
            FilterDataDic.Add(data.FilterType, data);

            data = new GameInstaFilterData(GameInstaFilterType.IF_Nashville, "Tallenor/UI/Default/Filter - Nashville Map");
            data.AddTextureProperty("_MainMapTex", "filter/nashvilleMap");
            FilterDataDic.Add(data.FilterType, data);

            data = new GameInstaFilterData(GameInstaFilterType.IF_1977, "Tallenor/UI/Default/Filter - Nashville Map");
            data.AddTextureProperty("_MainMapTex", "filter/1977map");
            data.AddTextureProperty("_BlowoutTex", "filter/1977blowout");
            FilterDataDic.Add(data.FilterType, data);

            data = new GameInstaFilterData(GameInstaFilterType.IF_Lordkelvin, "Tallenor/UI/Default/Filter - Lordkelvin Map");
            data.AddTextureProperty("_MainMapTex", "filter/kelvinMap");
            FilterDataDic.Add(data.FilterType, data);

            // Sepia is added with no texture properties, so its material keeps only the shader's
            // default values.
            data = new GameInstaFilterData(GameInstaFilterType.IF_Sepia, "Tallenor/UI/Default/Filter - Sepia Map");
            FilterDataDic.Add(data.FilterType, data);
        }


        public GameInstaFilterType getRandomFilterType()
        {
            // Picks an int from 0 up to the filter count minus one and casts it to the enum; with
            // all 18 filters the value is 0 to 17.
            return (GameInstaFilterType)UnityEngine.Random.Range(0, FilterDataDic.Keys.Count);

        }

    }


    /// <summary>
    /// Describes one filter: its type, the shader to find by name, and the texture to load for each
    /// shader property, turned into a Material on demand.
    /// </summary>
    public class GameInstaFilterData
    {
        public GameInstaFilterData(GameInstaFilterType fliterType, string shaderName)
        {

            FilterType = fliterType;
            ShaderName = shaderName;
            TexturePropertyDic = new Dictionary<string, string>();

        }

        public GameInstaFilterType FilterType { get; private set; }
        public string ShaderName { get; private set; }
        public Dictionary<string, string> TexturePropertyDic { get; private set; }

        public void AddTextureProperty(string propertyName, string textureAsstPath)
        {
            // The first path registered for a property wins; later duplicates are ignored instead
            // of throwing.
            if (TexturePropertyDic.ContainsKey(propertyName))
            {
                return;
            }
            TexturePropertyDic.Add(propertyName, textureAsstPath);
        }

        public Material GenerateFilterMaterial()
        {
            // The material is built once and cached, so texture properties added afterwards do not
            // reach it.
            if (m_Material != null) return m_Material;

            if (string.IsNullOrEmpty(ShaderName)) return null;

            Shader s = Shader.Find(ShaderName);

            // A missing shader name or a failed Shader.Find returns null without caching, so the
            // lookup repeats on the next call.
            if (s == null) return null;
            m_Material = new Material(s);
    
            // Each property name from the dictionary is paired with the texture loaded from its
            // Resources path.
            this.TexturePropertyDic.ForEach((property,texturePath) => 
            {
                var tex = Resources.Load<Texture>(texturePath);
                // Paths that fail to load are skipped, leaving that property at the shader's
                // default.
                if (tex == null) return;
                m_Material.SetTexture(property, tex);
            });

            return m_Material;
        }

        private Material m_Material;
    }

    /// <summary>
    /// One sticker's layout. The vector fields are hidden from LitJson and travel instead through
    /// the string properties below, which hold JsonUtility text for each vector.
    /// </summary>
    [Serializable]
    public class ContestStickerSaveInfo
    {
        public string fileName;
        [LitJson.JsonIgnore]
        public Vector3 postion;
        [LitJson.JsonIgnore]
        public Vector2 size;
        [LitJson.JsonIgnore]
        public Vector3 rotation;

        //for json
        public string postionStr
        {
            get
            {
                return JsonUtility.ToJson(postion);
            }
            set
            {
                // Setting the string parses it back into the vector, so a saved info restores
                // position, size and rotation when read.
                postion = JsonUtility.FromJson<Vector3>(value);
            }
        }
        public string sizeStr
        {
            get
            {
                return JsonUtility.ToJson(size);
            }
            set
            {
                size = JsonUtility.FromJson<Vector2>(value);
            }
        }
        public string rotationStr
        {
            get
            {
                return JsonUtility.ToJson(rotation);
            }
            set
            {
                rotation = JsonUtility.FromJson<Vector3>(value);
            }
        }
    }
}
