using Game.GLD;
using UnityEngine;
using ZenmeNia;

namespace Game
{
    /// <summary>
    /// Base of the scene managers. It hears the scene's button clicks, the end of the scene's
    /// loading, and, as a back view, the back button; back leaves the scene: the cover page quits,
    /// the map goes back to the cover page, any other scene to the map.
    /// </summary>
    public class GameGenericSceneBase : GameBackView
    {
        [Inject]
        public GLDControl gldControl { get; set; }

        [Inject]
        public GameGlobalData gameGlobalData { get; set; }

        [Inject]
        public TallenorRoleControl roleControl { get; set; }

        [Inject]
        public TallenorUIButtonClickSignal ButtonClickSignal { get; set; }

        [Inject]
        public TallenorSceneLoadingFinishSignal SceneLoadingFinishSignal { get; set; }

        protected override void AddListeners()
        {
            base.AddListeners();
            ButtonClickSignal.AddListener(OnButtonClick);
            SceneLoadingFinishSignal.AddListener(OnLoadingFinished);
        }

        protected override void RemoveListeners()
        {
            SceneLoadingFinishSignal.RemoveListener(OnLoadingFinished);
            ButtonClickSignal.RemoveListener(OnButtonClick);
            base.RemoveListeners();
        }

        protected override void OnDestroy()
        {
            cleanCharacter();
            base.OnDestroy();
        }

        /// <summary>Runs once the scene has been entered and its transition has finished.</summary>
        protected virtual void OnLoadingFinished()
        {
        }

        private void OnButtonClick(TallenorUINormalButton button)
        {
            OnButtonClickWithButtonId(button, button.ButtonID);
            OnButtonClickWithButtonName(button, button.ButtonKey);
        }

        protected virtual void OnButtonClickWithButtonId(TallenorUINormalButton button, TallenorUIButtonID buttonID)
        {
        }

        protected virtual void OnButtonClickWithButtonName(TallenorUINormalButton button, string buttonName)
        {
        }

        /// <summary>While a popup is open the press ends at it, so back never leaves a scene from under a popup.</summary>
        protected override bool OnBackButtonPress()
        {
            if (TallenorMainController.isPopupShowing)
            {
                return true;
            }
            return base.OnBackButtonPress();
        }

        protected override void OnBackButtonClick()
        {
            switch (gameGlobalData.CurSceneID)
            {
                case TallenorSceneID.CoverPage:
                    Application.Quit();
                    break;
                case TallenorSceneID.Map:
                    TallenorMainController.EnterScene(TallenorSceneID.CoverPage);
                    break;
                default:
                    TallenorMainController.EnterScene(TallenorSceneID.Map);
                    break;
            }
        }

        /// <summary>Runs as the scene goes, for the scene to let go of the role.</summary>
        protected virtual void cleanCharacter()
        {
        }
    }
}
