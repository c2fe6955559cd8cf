namespace ZenmeNia
{
    using System.Collections;
    using Game;
    using TabTale;
    using UnityEngine;
    using UnityEngine.EventSystems;
    using UnityEngine.SceneManagement;

    /// <summary>
    /// The game's persistent root, held by scene 1 together with the start module. It enters
    /// scenes through the scene transition, opens popups on the UI canvas and holds the global
    /// touch lock. A second copy, made when scene 1 is entered again, removes itself.
    /// </summary>
    public class TallenorMainController : MonoBehaviour
    {
        [SerializeField] private TallenorStartModule m_StartModule;
        [SerializeField] private TallenorSceneTransitionBase m_SceneTransition;
        [SerializeField] private Camera m_UICamera;
        [SerializeField] private Canvas m_CanvasUI;
        [SerializeField] private EventSystem m_EventSystem;
        /// <summary>The scene that scene 1 holds.</summary>
        [SerializeField] private TallenorSceneID m_FirstSceneID = TallenorSceneID.CoverPage;

        public static TallenorMainController Instance { get; private set; }

        public TallenorStartModule StartModule => m_StartModule;

        public static Camera MainCamera => Camera.main;

        public static Camera UICamera => Instance.m_UICamera;

        public static Canvas Canvas_UI => Instance.m_CanvasUI;

        public static TallenorPluginManager PluginManager { get; } = new TallenorPluginManager();

        public static bool isPopupShowing => Canvas_UI.GetComponentsInChildren<TallenorGenericPopupBase>().Length > 0;

        /// <summary>While false no touch reaches the game.</summary>
        public bool TouchEnable
        {
            get { return m_EventSystem.enabled; }
            set { m_EventSystem.enabled = value; }
        }

        private void Awake()
        {
            if (Instance != null)
            {
                DestroyImmediate(gameObject);
                return;
            }
            Instance = this;
            DontDestroyOnLoad(gameObject);
        }

        private void OnDestroy()
        {
            if (Instance == this)
            {
                Instance = null;
            }
        }

        /// <summary>A cold start: scene 1 is already in, so only the scene's music and the loading-finished call remain.</summary>
        private void Start()
        {
            TallenorRoot.GetInstance<TallenorGlobalData>().CurSceneID = m_FirstSceneID;
            StartCoroutine(FinishEntering(m_FirstSceneID));
        }

        public static void EnterScene(TallenorSceneID sceneID)
        {
            Instance.StartCoroutine(Instance.EnterSceneAsync(sceneID));
        }

        private IEnumerator EnterSceneAsync(TallenorSceneID sceneID)
        {
            TouchEnable = false;
            yield return m_SceneTransition.TransitionInAsync();
            TallenorGlobalData globalData = TallenorRoot.GetInstance<TallenorGlobalData>();
            globalData.ClearRvRelease();
            globalData.FrontSceneID = globalData.CurSceneID;
            globalData.CurSceneID = sceneID;
            yield return SceneManager.LoadSceneAsync(m_StartModule.SceneConfigDataDic[sceneID]);
            yield return m_SceneTransition.TransitionOutAsync();
            TouchEnable = true;
            yield return FinishEntering(sceneID);
        }

        /// <summary>Waits a frame so the scene's views have started, then plays its music and reports it entered.</summary>
        private IEnumerator FinishEntering(TallenorSceneID sceneID)
        {
            yield return null;
            TallenorAudio.PlayBgMusic(TallenorRoot.GetInstance<GameAudioData>().GetSceneBgMusicID(sceneID));
            TallenorRoot.GetInstance<TallenorSceneLoadingFinishSignal>().Dispatch();
        }

        /// <summary>The store, with storeID's product first (all products for None).</summary>
        public void ShowMainStorePopup(Vector3 position, TallenorStoreID storeID = TallenorStoreID.None)
        {
            TallenorStorePopup popup = ShowPopup<TallenorStorePopup>(TallenorPopupKeys.MainStore);
            popup.OpenPosition = position;
            if (storeID != TallenorStoreID.None)
            {
                popup.Products.Add(storeID);
            }
            foreach (TallenorStoreID product in TallenorRoot.GetInstance<StoreConfigData>().StoreIds)
            {
                if (product != storeID)
                {
                    popup.Products.Add(product);
                }
            }
        }

        /// <summary>A store with only the product that unlocks an item; it looks the same however it was opened.</summary>
        public void ShowMiniStorePopup(TallenorStoreID storeProductId, TallenorMiniStoreOpenType openType)
        {
            TallenorStorePopup popup = ShowPopup<TallenorStorePopup>(TallenorPopupKeys.MiniStore);
            popup.Products.Add(storeProductId);
        }

        public static TallenorGenericPopupBase ShowPopup(string path, IModalMaskType maskType = IModalMaskType.Masked, TallenorAudioID audioID = TallenorAudioID.None)
        {
            return ShowPopup<TallenorGenericPopupBase>(path, maskType, audioID);
        }

        /// <summary>Opens the popup prefab at path on the UI canvas, over the open one, which is disabled until it closes; it reports the path when it closes.</summary>
        public static T ShowPopup<T>(string path, IModalMaskType maskType = IModalMaskType.Masked, TallenorAudioID audioID = TallenorAudioID.None) where T : TallenorGenericPopupBase
        {
            TallenorAudio.PlaySound(audioID);
            TallenorGenericPopupBase beneath = Canvas_UI.GetComponentInChildren<TallenorGenericPopupBase>();
            T popup = TallenorLoad.Instantiate<T>(path, Canvas_UI.transform, TallenorLoad.TransStayOption.Local);
            popup.PopupKey = path;
            popup.MaskType = maskType;
            popup.Beneath = beneath;
            if (beneath != null)
            {
                beneath.gameObject.SetActive(false);
            }
            return popup;
        }
    }
}
