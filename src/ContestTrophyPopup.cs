/*
 * Shows a masked popup with the large sprite for the trophy slot waiting to be played, scales it
 * from 0.7 to full size, and accepts closing only once that scale-in ends. A delayed call tries to
 * close it after 4 seconds. Closing also calls ContestResultPopup.CreateNewSeason.
 */
using Game.Role;
using UnityEngine;
using UnityEngine.UI;
using TabTale;
using Game;
using ZenmeNia;

public class ContestTrophyPopup : TallenorGenericPopupBase
{
    [SerializeField]Image m_ImageIcon;
    [SerializeField] TallenorUINormalButton m_CloseButton;

    [Inject]
    public GameRoleModule m_RoleModule { get; set; }

    bool m_CloseEnable;

    public static void Create()
    {
        TallenorMainController.ShowPopup("contest_popup_trophy", IModalMaskType.Masked, TallenorAudioID.None);
    }

    protected override void Start()
    {
        base.Start();
        TallenorSprite.SetSprite(m_ImageIcon, string.Format("trophy/trophy_{0:D2}_big", m_RoleModule.TrophyData.needPlayIndex),true);
        m_CloseEnable = false;
    }

    protected override void ShowPopup()
    {
        m_ScaleParent.transform.localScale = Vector3.one * 0.7f;
        gameObject.SetActive(true);
        LeanTween.scale(m_ScaleParent, Vector3.one, 0.4f).setEaseInOutBack().setIgnoreTimeScale(true).setOnComplete(() => {
            m_CloseEnable = true;
        });

        LeanTween.delayedCall(gameObject, 4, CloseBtnClick);
    }
    protected override void CloseBtnClick()
    {
        // Clicks that arrive during the 0.4 second scale-in are dropped, so the popup cannot close
        // mid-animation, and the season follow-up cannot start mid-animation either.
        if(!m_CloseEnable)
        {
            return;
        }
        ClosePopup();

        ContestResultPopup.CreateNewSeason();
    }
}
