/*
 * A yes/no debug popup whose buttons report the choice through onButtonClicked. A click is ignored
 * unless the popup is shown. Otherwise the popup hides with a tween, and only after the hide
 * finishes does it invoke the callback and close the modal view on the same object, if there is
 * one.
 */
using UnityEngine;
using UnityEngine.UI;
using TabTale;

namespace Game.Common
{
    public class DebugSkipRVPopup : GameView
    {
        /// <summary>
        /// Asset path passed to the modality manager to open this popup.
        /// </summary>
        public const string ASSET_PATH = "DebugSkipRVPopup";

        [SerializeField]
        private ZenmeNia.TallenorTweenShowOrHide _entity;
        [SerializeField]
        private Button m_YesButton;
        [SerializeField]
        private Button m_NoButton;

        public System.Action<bool> onButtonClicked;

        protected override void Start()
        {
            base.Start();

            m_YesButton.onClick.AddListener(() =>
            {
                OnButtonClicked(true);
            });
            m_NoButton.onClick.AddListener(() =>
            {
                OnButtonClicked(false);
            });
        }

        private void OnButtonClicked(bool yes)
        {
            if (!_entity.IsShowed)
            {
                return;
            }

            _entity.Hide(() =>
            {
                onButtonClicked?.Invoke(yes);
                var appModal = GetComponent<AppModalView>();
                if (appModal != null)
                {
                    appModal.Close();
                }
            });
        }
    }
}
