/*
 * Popup with three tabs: replay video, rank board and trophy shelf. It slides up from y = -768 to
 * 0 while a black mask fades in, and reverses both to close. Start picks the first tab: Trophy
 * when a trophy is waiting, else Rank when showRank is set, else Video. Both the trophy and rank
 * panels close the popup when their show ends. While the popup exists,
 * MapUnit.IsRankVideoPopupInProgress stays true.
 */
using ZenmeNia;
using ZenmeNia.Localization;
using Game.GLD;
using Game.Replay;
using Game.Role;
using TabTale;
using UnityEngine;
using UnityEngine.UI;

namespace Game
{
    public class RankVideoPopup : TallenorGenericPopupBase
    {
        public enum State
        {
            Video,
            Rank,
            Trophy
        }
        [SerializeField] Game.Replay.GameReplayView m_Replay;
        [SerializeField] Game.Rank.RankControl m_Rank;
        [SerializeField] TrophyControl m_TrophyControl;
        [SerializeField] private RankVideoCategoryControl m_CategoryControl;

        [SerializeField] Image m_Mask;

        [SerializeField] GameSeasonText m_SeasonText_EN;
        [SerializeField] GameSeasonText m_SeasonText_CN;

        [SerializeField] int m_TrophyPlayIndex;

        [Inject]
        public GameRoleModule roleModule { get; set; }

        [Inject]
        public GLDControl gldControl { get; set; }

        State m_State;

        bool m_InVideoState = true;

        public static RankVideoPopup Create()
        {
            return TallenorMainController.ShowPopup<RankVideoPopup>("RankVideoPopup", IModalMaskType.NonMasked);
        }

        protected override void ShowPopup()
        {

            m_ScaleParent.transform.localScale = Vector3.one;
            m_ScaleParent.transform.SetLocal_Y(-768);
            gameObject.SetActive(true);
            // The rank and trophy animations start only after the slide ends, through
            // OnShowFinished.
            LeanTween.moveLocalY(m_ScaleParent, 0, mNormalAniTime).setEase(LeanTweenType.easeInOutSine).setIgnoreTimeScale(true).setOnComplete(() =>
            {
                OnShowFinished();
            });

            // Takes 0.1 seconds less than the slide. Mask alpha goes from 0 to 150/255, about
            // 0.59, at percent 1.
            LeanTween.value(gameObject, (float percent) =>
            {
                float a = percent * 150f / 255f;
                m_Mask.color = new Color(0, 0, 0, a);
            }, 0, 1, mNormalAniTime - 0.1f);
        }

        protected override void CloseBtnClick()
        {
            LeanTween.value(gameObject, (float percent) =>
            {
                float a = percent * 150f / 255f;
                m_Mask.color = new Color(0, 0, 0, a);
            },1,0, mNormalAniTime);

            // ClosePopup runs only after the slide down ends, so the exit animation always plays
            // in full.
            LeanTween.moveLocalY(m_ScaleParent, -768, mNormalAniTime).setEase(LeanTweenType.easeInOutSine).setIgnoreTimeScale(true).setOnComplete(() =>
            {
                ClosePopup();
            });
        }

        protected override void Start()
        {

            base.Start();
            m_Replay.UpdateUISize();
            m_CategoryControl.InitPos();
            // Both Chinese variants use the Chinese season text. Every other language uses the
            // English one. Only the active text gets the season.
            if(TallenorLanguageSetting.Language == TallenorLanguage.ChineseSimplified || TallenorLanguageSetting.Language == TallenorLanguage.ChineseTraditional)
            {
                m_SeasonText_EN.gameObject.SetActive(false);
                m_SeasonText_CN.gameObject.SetActive(true);
                m_SeasonText_CN.SetSeason(gldControl.LevelUnit.CurrSeason);
            }
            else
            {
                m_SeasonText_CN.gameObject.SetActive(false);
                m_SeasonText_EN.gameObject.SetActive(true);
                m_SeasonText_EN.SetSeason(gldControl.LevelUnit.CurrSeason);
            }

            State targetState = State.Video;
            if(roleModule.TrophyData.needPlay)
            {
                targetState = State.Trophy;
            }else
            {
                if(roleModule.ContestSaveData.showRank)
                {
                    targetState = State.Rank;
                }
            }
           
            SetState(targetState);

            // Syncs the tab highlight without firing its click callback. Only real tab clicks call
            // back into SetState.
            m_CategoryControl.SetState(targetState);
            m_CategoryControl.OnCategoryClick = SetState;


            // When the trophy or rank show ends, the popup runs its animated close.
            m_TrophyControl.OnShowFinished = CloseBtnClick;
            m_Rank.OnShowFinished = CloseBtnClick;

        }

        /// <summary>
        /// The Video and Trophy tabs cancel pending tweens on the rank panel and hide it, so a
        /// half-played rank animation stops. The Rank tab leaves showing the rank panel to
        /// m_Rank.ShowPopup.
        /// </summary>
        public void SetState(State state)
        {
            switch (state)
            {
                case State.Video:
                    LeanTween.cancel(m_Rank.gameObject);
                    m_Rank.gameObject.SetActive(false);
                    m_Replay.gameObject.SetActive(true);
                    m_TrophyControl.gameObject.SetActive(false);
                    break;
                case State.Rank:
                    m_Rank.ShowPopup();
                    m_Replay.gameObject.SetActive(false);
                    m_TrophyControl.gameObject.SetActive(false);
                    break;
                case State.Trophy:
                    LeanTween.cancel(m_Rank.gameObject);
                    m_Rank.gameObject.SetActive(false);
                    m_Replay.gameObject.SetActive(false);
                    m_TrophyControl.gameObject.SetActive(true);
                    break;
            }
        }

        protected override void OnShowFinished()
        {
            base.OnShowFinished();

            // The rank fade-out starts whatever the tab. The trophy plays only when its panel is
            // active, which is true only in the Trophy tab.
            m_Rank.PlayFadeout();
            if (m_TrophyControl.gameObject.activeSelf)
            {
                m_TrophyControl.Play();
            }
        }

        protected override void Init()
        {
            base.Init();
            // The flag is set for the popup's lifetime and cleared in Clean before base cleanup.
            gldControl.MapUnit.IsRankVideoPopupInProgress = true;
        }

        protected override void Clean()
        {
            gldControl.MapUnit.IsRankVideoPopupInProgress = false;
            base.Clean();
        }
    }
}
