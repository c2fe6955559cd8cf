using System;
using ZenmeNia;

namespace Game.Store
{
    /// <summary>
    /// The lock popup of a locked styling scene. Its buy button buys the store product that unlocks
    /// the scene; its close button runs BackClickAction, and the one who opened it removes it.
    /// </summary>
    public class GameSceneLockManager : TallenorGenericPopupBase
    {
        private const string AssetPath = "store/scene_lock_popup";

        private TallenorStoreID _storeId;

        public Action BackClickAction;

        [Inject]
        public TallenorStoreControl StoreControl { get; set; }

        /// <summary>Opens the popup, offering the product that unlocks the scene.</summary>
        public static GameSceneLockManager Create(TallenorSceneID sceneId)
        {
            GameSceneLockManager popup = TallenorMainController.ShowPopup<GameSceneLockManager>(AssetPath);
            popup._storeId = TallenorRoot.GetInstance<GameGlobalData>().GetSceneStoreID(sceneId);
            return popup;
        }

        protected override void CloseBtnClick()
        {
            BackClickAction?.Invoke();
        }

        protected override void OnButtonClickWithButtonName(string buttonName)
        {
            base.OnButtonClickWithButtonName(buttonName);
            if (buttonName == "Buy")
            {
                StoreControl.Buy(_storeId);
            }
        }
    }
}
