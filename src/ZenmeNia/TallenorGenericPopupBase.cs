namespace ZenmeNia
{
    using Game;
    using TabTale;
    using UnityEngine;

    /// <summary>
    /// Base of the popups TallenorMainController.ShowPopup opens. Start runs Init and shows the
    /// popup (m_ScaleParent scales in); the close button scales it out, then ClosePopup destroys
    /// it and reports its path through TallenorPopupClosedSignal. Its tweens run on unscaled time,
    /// so a popup works while the game is paused.
    /// </summary>
    public class TallenorGenericPopupBase : GameView
    {
        [SerializeField] protected GameObject m_ScaleParent;
        [SerializeField] protected float mNormalAniTime = 0.3f;

        /// <summary>The path the popup was opened with.</summary>
        public string PopupKey { get; set; }

        public IModalMaskType MaskType { get; set; }

        /// <summary>The popup this one was opened over, enabled again when this one closes.</summary>
        public TallenorGenericPopupBase Beneath { get; set; }

        /// <summary>Called once the popup has closed.</summary>
        public System.Action onClose;

        [Inject]
        public TallenorUIButtonClickSignal ButtonClickSignal { get; set; }

        [Inject]
        public TallenorPopupClosedSignal PopupClosedSignal { get; set; }

        protected override void Start()
        {
            base.Start();
            Init();
            ShowPopup();
        }

        protected override void OnDestroy()
        {
            Clean();
            base.OnDestroy();
        }

        protected virtual void Init()
        {
        }

        protected virtual void Clean()
        {
        }

        /// <summary>The popup hears its buttons from the start, also when a popup's Start does not run the base one.</summary>
        protected override void OnRegister()
        {
            base.OnRegister();
            ButtonClickSignal.AddListener(OnButtonClick);
        }

        protected override void RemoveListeners()
        {
            ButtonClickSignal.RemoveListener(OnButtonClick);
            base.RemoveListeners();
        }

        /// <summary>Only the popup's own buttons reach it.</summary>
        private void OnButtonClick(TallenorUINormalButton button)
        {
            if (!button.transform.IsChildOf(transform))
            {
                return;
            }
            OnButtonClickWithButtonId(button.ButtonID);
            OnButtonClickWithButtonName(button.ButtonKey);
        }

        protected virtual void OnButtonClickWithButtonId(TallenorUIButtonID buttonID)
        {
            if (buttonID == TallenorUIButtonID.Popup_Close)
            {
                CloseBtnClick();
            }
        }

        protected virtual void OnButtonClickWithButtonName(string buttonName)
        {
        }

        protected virtual void ShowPopup()
        {
            m_ScaleParent.transform.localScale = Vector3.zero;
            LeanTween.scale(m_ScaleParent, Vector3.one, mNormalAniTime).setEase(LeanTweenType.easeOutBack).setIgnoreTimeScale(true)
                .setOnComplete(OnShowFinished);
        }

        protected virtual void OnShowFinished()
        {
        }

        protected virtual void CloseBtnClick()
        {
            LeanTween.scale(m_ScaleParent, Vector3.zero, mNormalAniTime).setEase(LeanTweenType.easeInBack).setIgnoreTimeScale(true)
                .setOnComplete(ClosePopup);
        }

        protected virtual void ClosePopup()
        {
            Destroy(gameObject);
            if (Beneath != null)
            {
                Beneath.gameObject.SetActive(true);
            }
            PopupClosedSignal.Dispatch(PopupKey);
            if (onClose != null)
            {
                onClose();
            }
        }
    }
}
