using Game.GLD;
using TabTale;
using UnityEngine;
using ZenmeNia;

namespace Game
{
    /// <summary>
    /// Base of the scene managers. It hears the scene's button clicks, the end of the scene's
    /// loading, and the back button while it is the newest listener; back leaves the scene: the
    /// cover page quits, the map goes back to the cover page, any other scene to the map.
    /// </summary>
    public class GameGenericSceneBase : GameView, IBackButtonListener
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

        [Inject]
        public IBackButtonService BackButtonService { get; set; }

        protected override void AddListeners()
        {
            base.AddListeners();
            ButtonClickSignal.AddListener(OnButtonClick);
            SceneLoadingFinishSignal.AddListener(OnLoadingFinished);
            BackButtonService.AddListener(this);
        }

        protected override void RemoveListeners()
        {
            BackButtonService.RemoveListener(this);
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

        public bool HandleBackButtonPress()
        {
            return OnBackButtonPress();
        }

        /// <summary>
        /// True when the press is used up. While touch is disabled the press is used up without
        /// acting.
        /// </summary>
        protected virtual bool OnBackButtonPress()
        {
            if (!TallenorMainController.Instance.TouchEnable)
            {
                return true;
            }
            OnBackButtonClick();
            return true;
        }

        protected virtual void OnBackButtonClick()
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
