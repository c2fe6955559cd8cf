/*
 * Tab bar for RankVideoPopup. Each of the three buttons reports its state. A click on the tab
 * already selected is ignored. Any other click moves the highlight and then calls OnCategoryClick.
 * SetState can also be called from outside to change the highlight without calling back.
 */
using Game.Rank;
using UnityEngine;

public class RankVideoCategoryControl : MonoBehaviour
{
    [SerializeField] Game.GameRankTypeButton m_ButtonRank;
    [SerializeField] Game.GameRankTypeButton m_ButtonVideo;
    [SerializeField] Game.GameRankTypeButton m_TrophyButton;
    [SerializeField] GameObject m_SelectedSign;

    [SerializeField] GameObject m_AnchorObj;

    public System.Action<Game.RankVideoPopup.State> OnCategoryClick;

    Game.RankVideoPopup.State m_Sate;

    void Start()
    {
        m_ButtonRank.OnCategoryClick = OnButtonClick;
        m_ButtonVideo.OnCategoryClick = OnButtonClick;
        m_TrophyButton.OnCategoryClick = OnButtonClick;
    }

    /// <summary>
    /// Aligns the bar's world X with the anchor object. Callers run this before the first SetState.
    /// </summary>
    public void InitPos()
    {
        transform.Set_X(m_AnchorObj.transform.position.x);
    }

    /// <summary>
    /// Clicks on the current tab return early, so the popup does not rebuild the same tab.
    /// </summary>
    void OnButtonClick(Game.RankVideoPopup.State state)
    {
        if (m_Sate == state)
        {
            return;
        }
        SetState(state);

        if(OnCategoryClick!=null)
        {
            OnCategoryClick(state);
        }
    }

    /// <summary>
    /// Stores the state first, so later clicks compare against it. Then it selects one button,
    /// clears the other two, and moves the selection sign to the chosen button's X.
    /// </summary>
    public void SetState(Game.RankVideoPopup.State state)
    {
        m_Sate = state;
        switch (state)
        {
            case Game.RankVideoPopup.State.Rank:
                m_ButtonRank.SetSelcted();
                m_ButtonVideo.SetUnSelected();
                m_TrophyButton.SetUnSelected();
                m_SelectedSign.transform.Set_X(m_ButtonRank.transform.position.x);
                break;
            case Game.RankVideoPopup.State.Video:
                m_ButtonRank.SetUnSelected();
                m_ButtonVideo.SetSelcted();
                m_TrophyButton.SetUnSelected();
                m_SelectedSign.transform.Set_X(m_ButtonVideo.transform.position.x);
                break;
            case Game.RankVideoPopup.State.Trophy:
                m_ButtonRank.SetUnSelected();
                m_ButtonVideo.SetUnSelected();
                m_TrophyButton.SetSelcted();
                m_SelectedSign.transform.Set_X(m_TrophyButton.transform.position.x);
                break;
        }
    }
}
