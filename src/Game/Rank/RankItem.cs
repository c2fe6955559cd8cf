using System.Collections;
using ZenmeNia;
using UnityEngine;
using UnityEngine.UI;

namespace Game.Rank
{
    /// <summary>
    /// One row of the Rank tab: the place, the portrait and the name of a rival or the player.
    /// </summary>
    public class RankItem : MonoBehaviour
    {
        [SerializeField] private Text m_TextRank;
        [SerializeField] private Text m_TextName;
        [SerializeField] private Image m_Icon;

        /// <summary>index is 1-based, as in RankConfigData: 3 gives "competitors/competitors_03".</summary>
        public void SetRival(int index)
        {
            m_TextName.text = RankConfigData.PlayersName[index - 1];
            TallenorSprite.SetSprite(m_Icon, string.Format("competitors/competitors_{0:D2}", index), false);
        }

        public void SetPlayer(string roleName)
        {
            m_TextName.text = roleName;
        }

        public void SetRank(int rank)
        {
            m_TextRank.text = rank.ToString();
        }

        /// <summary>Greys the portrait and the name over 0.5 s: a rival the player has passed.</summary>
        public IEnumerator PlayFadeOut()
        {
            Color grey = new Color(0.65f, 0.65f, 0.65f);
            LeanTween.value(gameObject, (float percent) =>
            {
                m_Icon.color = Color.Lerp(Color.white, grey, percent);
                m_TextName.color = Color.Lerp(Color.white, grey, percent);
            }, 0f, 1f, 0.5f);
            yield return new WaitForSeconds(0.5f);
        }
    }
}
