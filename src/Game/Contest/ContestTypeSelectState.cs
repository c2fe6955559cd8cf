/*
 * Extends the shared button state control so that, after the base update, the normal label state
 * shows the normal info object and any other state shows the lock info, with exactly one of the
 * two active.
 */
using UnityEngine;
using Game.Common;
using ZenmeNia;

namespace Game.Contest {
    public class ContestTypeSelectState : ButtonStateControl
    {
        [SerializeField]
        GameObject m_LockInfo;
        [SerializeField]
        GameObject m_NormalInfo;

        protected override void UpdateState() {
            base.UpdateState();
            if (m_LabelState == LabelState.Normal) {
                m_LockInfo.SetActive(false);
                m_NormalInfo.SetActive(true);
            } else {
                m_LockInfo.SetActive(true);
                m_NormalInfo.SetActive(false);
            }
        }
    }
}
