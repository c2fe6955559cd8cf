/*
 * Holds game-wide lookup data on top of TallenorGlobalData: role config ids, main role names, the
 * scene-to-store table, purchase-based scene locks and the preset outfits for the multi-role mode.
 * Init runs the base setup first and then fills the role and outfit tables. The scene-to-store
 * table is built lazily on the first GetSceneStoreID call. Purchase checks go through the injected
 * StoreControl, so injection must happen before IsPurchased or IsSceneLocked is called.
 */
using ZenmeNia;
using System.Collections.Generic;
using TabTale;
using UnityEngine;

namespace Game
{
    public class GameGlobalData : TallenorGlobalData
    {
        //与GameRoleID对应
        private Dictionary<GameRoleID, string> m_RoleIDDic;

        private List<Pair<GameRoleID, string>> m_MainRoleNames;

        //商城下载数据
        private Dictionary<TallenorSceneID, TallenorStoreID> m_SceneStoreData;

        public const float SCREEN_STANDARD_HEIGHT = 768f; // 适配所写分辨率高度
        /// <summary>
        /// Computed once when the type is first initialised, so later resolution or orientation
        /// changes are not picked up; for 1920x1080 it gives 768 * 1920 / 1080 ≈ 1365.3, and the
        /// float multiply comes first, so there is no integer division.
        /// </summary>
        public static float SCREEN_STANDARD_WIDTH = 768f * Screen.width / Screen.height; // 适配所写分辨率宽度

        public CoverShootType CurShootType;

        public GameGlobalData()
        {

        }

        protected override void Init()
        {
            base.Init();
            InitPlayer();
            InitStoreData();
            InitMultiRoleDressData();
        }

        /// <summary>
        /// An unconfigured id is only logged, not rejected, so callers still get whatever GetValue
        /// yields for a missing key.
        /// </summary>
        public string GetRoleConfigID(GameRoleID roleId)
        {
            if (!m_RoleIDDic.ContainsKey(roleId))
            {
                Debug.LogErrorFormat("{0}->GetRoleConfigID: role id [{1}] NOT configured! ", this.GetType().Name, roleId);
            }

            return m_RoleIDDic.GetValue(roleId);
        }

        public List<Pair<GameRoleID, string>> MainRoleNames
        {
            get { return m_MainRoleNames; }
        }

        private void InitPlayer()
        {
            // The dictionary is null until Init runs this, so GetRoleConfigID must not be called
            // earlier.
            m_RoleIDDic = new Dictionary<GameRoleID, string>()
            {
                {GameRoleID.Tallenor, "tallenor"},
                {GameRoleID.Clinic, "clinic"}
            };

            m_MainRoleNames = new List<Pair<GameRoleID, string>>()
            {
                new Pair<GameRoleID, string>(GameRoleID.Tallenor, "Tallenor"),
            };
        }

        #region 商城相关

        [Inject]
        public TallenorStoreControl StoreControl { get; set; }

        private void InitStoreData()
        {
        }

        private void InitSceneStoreData()
        {
            m_SceneStoreData = new Dictionary<TallenorSceneID, TallenorStoreID>();

            m_SceneStoreData.Add(TallenorSceneID.Makeup, TallenorStoreID.Makeup);
            m_SceneStoreData.Add(TallenorSceneID.Clinic, TallenorStoreID.Doctor);
        }

        /// <summary>
        /// Clinic resolves to Doctor, for example, while any scene without an entry, such as
        /// CoverPage, gives TallenorStoreID.None.
        /// </summary>
        public TallenorStoreID GetSceneStoreID(TallenorSceneID sceneID)
        {
            if (m_SceneStoreData == null)
            {
                InitSceneStoreData();
            }

            if (m_SceneStoreData.ContainsKey(sceneID))
            {
                return m_SceneStoreData[sceneID];
            }
            else
            {
                return TallenorStoreID.None;
            }
        }

        public bool IsPurchased(TallenorStoreID storeID)
        {
            return StoreControl.IsPurchased(storeID);
        }

        /// <summary>
        /// 某个场景是否要锁住
        /// </summary>
        public bool IsSceneLocked(TallenorSceneID pSceneID)
        {
            // Scenes outside the two cases stay unlocked; the pairs repeat those in
            // InitSceneStoreData rather than reading that table, so the two must be changed
            // together.
            bool isLocked = false;
            switch(pSceneID)
            {
                case TallenorSceneID.Makeup:
                    isLocked = !IsPurchased(TallenorStoreID.Makeup);
                    break;
                case TallenorSceneID.Clinic:
                    isLocked = !IsPurchased(TallenorStoreID.Doctor);
                    break;
            }
            return isLocked;
        }

        #endregion 商城相关

        public override void ClearRvRelease()
        {
            base.ClearRvRelease();
            TallenorRoot.GetInstance<TallenorDressStateModel>().ClearTempUnlockFlags();
            ButtonStateData.Instance.Clear();
        }

        /// <summary>
        /// Keyed by role index 0 to 3, each list holding a hair id and a leotard id; created at
        /// declaration, so InitMultiRoleDressData only adds to it.
        /// </summary>
        private Dictionary<int, List<string>> _multiRoleDressDic = new Dictionary<int, List<string>>();

        public Dictionary<int, List<string>> MultiRoleDressDic
        {
            get { return _multiRoleDressDic; }
        }

        /// <summary>
        /// Dictionary.Add throws on an existing key, so running this twice on one instance fails
        /// once key 0 is reached.
        /// </summary>
        private void InitMultiRoleDressData()
        {
            List<string> tempList = new List<string>() { "hair_001", "leotards_002_001" };
            _multiRoleDressDic.Add(0, tempList);
            tempList = new List<string>() { "hair_005", "leotards_001_003" };
            _multiRoleDressDic.Add(1, tempList);
            tempList = new List<string>() { "hair_009", "leotards_003_002" };
            _multiRoleDressDic.Add(2, tempList);
            tempList = new List<string>() { "hair_010", "leotards_007_004" };
            _multiRoleDressDic.Add(3, tempList);
        }

        /// <summary>
        /// The numbers match the hair ids stored in MultiRoleDressDic, e.g. role 1 gives 5 for
        /// "hair_005"; any index outside 0 to 3 falls back to 1, the same as role 0.
        /// </summary>
        public int GetMultiRoleHiarIndex(int roleIndex)
        {
            switch(roleIndex)
            {
                case 0:
                    return 1;
                case 1:
                    return 5;
                case 2:
                    return 9;
                case 3:
                    return 10;
                default:
                    return 1;
            }
        }

        /// <summary>
        /// Same 0 to 3 role range as the hair index; any other index falls back to 1, like role 0.
        /// </summary>
        public int GetMultiRoleHiarColorIndex(int roleIndex)
        {
            switch(roleIndex)
            {
                case 0:
                    return 1;
                case 1:
                    return 9;
                case 2:
                    return 3;
                case 3:
                    return 20;
                default:
                    return 1;
            }
        }

        /// <summary>
        /// For a landscape 2436x1125 screen the ratio is about 2.17, above 16/9 ≈ 1.78, so this
        /// returns true; a 1920x1080 screen is exactly 16:9 and returns false.
        /// </summary>
        public static bool IsIphoneX()
        {
            //改用分辨率判断，bug截图的是iosXs版本号是12.5，google搜索到的资料里都是说12.2以下，其他platform手机也有这个判断
            //测试崩掉的时候Screen.width是1080，Screen.height是2340
            return (float)Screen.width / Screen.height > 16f / 9f;
        }

        public static bool IsSafeArea()
        {

            return false;
        }
    }
}
