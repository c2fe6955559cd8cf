/*
 * A Go button whose press animation, click handling, icon and highlight effect switch together
 * through SetButtonEnable. Start turns pressing and clicking off. Because m_ButtonEnable starts
 * false, a first SetButtonEnable(false) returns early and leaves the icon as the prefab set it.
 */
using UnityEngine;
using ZenmeNia;

namespace Game.Contest
{
    public class ContestStepGoButton : TallenorUINormalButton
    {
        [SerializeField]
        private Sprite m_IconEnable;

        [SerializeField]
        private Sprite m_IconDisable;

        [SerializeField]
        private GameObject m_SelectedEffect;

        private bool m_ButtonEnable;

        protected override void Start()
        {
            base.Start();

            pressScale.Used = false;
            handleClick = false;
        }

        public void SetButtonEnable(bool enable)
        {
            if (m_ButtonEnable == enable)
            {
                return;
            }

            m_ButtonEnable = enable;

            pressScale.Used = enable;
            handleClick = enable;
            MainImage.sprite = enable ? m_IconEnable : m_IconDisable;

            m_SelectedEffect.SetActive(enable);
        }
    }
}
