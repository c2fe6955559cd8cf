using System;
using TabTale;
using ZenmeNia;

namespace Game.Store
{
    /// <summary>
    /// The lock popup of a locked styling scene. Its buy button buys the store product that unlocks
    /// the scene; its close button runs BackClickAction, and the one who opened it removes it.
    /// </summary>
    public class GameSceneLockManager : GameView
    {
        private const string AssetPath = "store/scene_lock_popup";

        private TallenorStoreID _storeId;

        public Action BackClickAction;

        [Inject]
        public TallenorUIButtonClickSignal ButtonClickSignal { get; set; }

        [Inject]
        public TallenorStoreControl StoreControl { get; set; }

        /// <summary>Opens the popup on the UI canvas, offering the product that unlocks the scene.</summary>
        public static GameSceneLockManager Create(TallenorSceneID sceneId)
        {
            GameSceneLockManager popup = TallenorLoad.Instantiate<GameSceneLockManager>(AssetPath, TallenorMainController.Canvas_UI.transform, TallenorLoad.TransStayOption.Local);
            popup._storeId = TallenorRoot.GetInstance<GameGlobalData>().GetSceneStoreID(sceneId);
            return popup;
        }

        protected override void AddListeners()
        {
            base.AddListeners();
            ButtonClickSignal.AddListener(OnButtonClick);
        }

        protected override void RemoveListeners()
        {
            ButtonClickSignal.RemoveListener(OnButtonClick);
            base.RemoveListeners();
        }

        private void OnButtonClick(TallenorUINormalButton button)
        {
            if (!button.transform.IsChildOf(transform))
            {
                return;
            }
            if (button.ButtonID == TallenorUIButtonID.Popup_Close)
            {
                BackClickAction?.Invoke();
            }
            else if (button.ButtonKey == "Buy")
            {
                StoreControl.Buy(_storeId);
            }
        }
    }
}
