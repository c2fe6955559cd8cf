/*
 * Makes one button in a group of role choices that share RoleSelectItemClickSignal to keep a
 * single highlight. A click sets the item's own flag and dispatches the signal. Every subscribed
 * item then shows its background and name highlight only if its flag is set, and clears the flag,
 * so only the clicked item stays highlighted.
 */
using ZenmeNia;
using Game;
using UnityEngine;
using UnityEngine.UI;

namespace Game
{
    public class RoleSelectItem : TallenorUINormalButton
    {
        [SerializeField] private Image m_BgSelect;
        [SerializeField] private Image m_nameSelect;
        [SerializeField] private Text roleNameText;
        [SerializeField] private bool m_isSelect;

        [Inject]
        public RoleSelectItemClickSignal m_roleItemClick { get; set; }

        protected override void AddListeners()
        {
            base.AddListeners();
            m_roleItemClick.AddListener(OnItemClick);
        }

        protected override void RemoveListeners()
        {
            m_roleItemClick.RemoveListener(OnItemClick);
            base.RemoveListeners();
        }

        protected override void Start()
        {
            base.Start();
            // Highlights start hidden and appear only after the first dispatch.
            m_BgSelect.gameObject.SetActive(false);
            m_nameSelect.gameObject.SetActive(false);
        }

        protected override void OnClick()
        {
            base.OnClick();
            // Set before Dispatch, so that when this item's own OnItemClick runs it sees itself as
            // the clicked one.
            m_isSelect = true;
            m_roleItemClick.Dispatch();
        }

        private void OnItemClick()
        {
            if (m_isSelect)
            {
                m_BgSelect.gameObject.SetActive(true);
                m_nameSelect.gameObject.SetActive(true);
            }
            else
            {
                m_BgSelect.gameObject.SetActive(false);
                m_nameSelect.gameObject.SetActive(false);
            }

            // Cleared on every dispatch, so a later click on another item removes this one's
            // highlight.
            m_isSelect = false;
        }
    }

    public class RoleSelectItemClickSignal : strange.extensions.signal.impl.Signal
    {
    }
}
