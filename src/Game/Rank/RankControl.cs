using System.Collections;
using System.Linq;
using ZenmeNia;
using Game.Role;
using TabTale;
using UnityEngine;

namespace Game.Rank
{
    /// <summary>
    /// The Rank tab of the rank/video popup: the rivals still above the player from the top down,
    /// the player, then the rivals already passed. After a won show the player first stands below
    /// the rival just passed; PlayFadeout greys that rival, lifts the player past it, clears the
    /// pending rank and reports OnShowFinished.
    /// </summary>
    public class RankControl : GameView
    {
        [SerializeField] private Transform m_ItemRoot;
        [SerializeField] private string m_ItemAssetPath = "rank/rank_item";
        [SerializeField] private float m_ItemHeight = 110f;

        [Inject]
        public GameRoleModule RoleModule { get; set; }

        public System.Action OnShowFinished;

        private RankItem m_PlayerItem;
        private RankItem m_PassedItem;
        private int m_PlayerRank;
        private bool m_PlayEnable;

        public void ShowPopup()
        {
            gameObject.SetActive(true);
            m_ItemRoot.RemoveAllChildren();
            RankData rankData = RoleModule.RankData;
            m_PlayerRank = rankData.rankList.Count + 1;
            m_PlayEnable = RoleModule.ContestSaveData.showRank;

            // rankList holds the rivals above the player nearest first, so the top rival is last.
            int row = 0;
            for (int i = rankData.rankList.Count - 1; i >= 0; i--)
            {
                CreateItem(row++).SetRival(rankData.rankList[i]);
            }
            m_PlayerItem = CreateItem(row++);
            m_PlayerItem.SetPlayer(RoleModule.RoleName);
            m_PassedItem = null;
            foreach (int index in Enumerable.Range(1, RankConfigData.PlayersName.Length).Except(rankData.rankList).Reverse())
            {
                RankItem item = CreateItem(row++);
                item.SetRival(index);
                m_PassedItem = m_PassedItem ?? item;
            }

            // The rank before the win: the rival just passed still stands one place above.
            if (m_PlayEnable && m_PassedItem != null)
            {
                SwapRows();
            }
        }

        public void PlayFadeout()
        {
            if (!m_PlayEnable || !gameObject.activeInHierarchy)
            {
                return;
            }
            m_PlayEnable = false;
            RoleModule.ContestSaveData.showRank = false;
            RoleModule.SaveState();
            StartCoroutine(PlayRankUp());
        }

        private IEnumerator PlayRankUp()
        {
            if (m_PassedItem != null)
            {
                yield return m_PassedItem.PlayFadeOut();
                LeanTween.moveLocalY(m_PlayerItem.gameObject, m_PassedItem.transform.localPosition.y, 0.5f).setEaseInOutSine();
                LeanTween.moveLocalY(m_PassedItem.gameObject, m_PlayerItem.transform.localPosition.y, 0.5f).setEaseInOutSine();
                yield return new WaitForSeconds(0.5f);
                m_PlayerItem.SetRank(m_PlayerRank);
                m_PassedItem.SetRank(m_PlayerRank + 1);
            }
            yield return new WaitForSeconds(1f);
            if (OnShowFinished != null)
            {
                OnShowFinished();
            }
        }

        private RankItem CreateItem(int row)
        {
            RankItem item = TallenorLoad.Instantiate<RankItem>(m_ItemAssetPath, m_ItemRoot, TallenorLoad.TransStayOption.Non);
            item.transform.SetLocal_Y(-row * m_ItemHeight);
            item.SetRank(row + 1);
            return item;
        }

        private void SwapRows()
        {
            float y = m_PlayerItem.transform.localPosition.y;
            m_PlayerItem.transform.SetLocal_Y(m_PassedItem.transform.localPosition.y);
            m_PassedItem.transform.SetLocal_Y(y);
            m_PlayerItem.SetRank(m_PlayerRank + 1);
            m_PassedItem.SetRank(m_PlayerRank);
        }
    }
}
