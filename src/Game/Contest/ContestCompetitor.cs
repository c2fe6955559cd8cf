/*
 * Shows the contestant cards of a contest round and decides who loses and who wins it. Init
 * chooses which of the four serialized cards to show: two in elimination mode, otherwise one more
 * than the rank list. It then assigns icons and move slots and hides the cards. StartShow reveals
 * the cards with a title and advances the scene step after four seconds. Results come later from
 * PlayResultScore, which ranks vote counts, or PlayResultStar, which ranks judge stars. Both set
 * m_FailItem, m_WinItem and m_IsFailed, update rank data and dispatch ContestSaveSingal before
 * fading the loser and stamping a medal; the vote or judge result has to be set through its setter
 * first.
 */
using ZenmeNia;
using Game.GLD;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Game.Contest
{
    [ExecuteInEditMode]
    public class ContestCompetitor : GameBackView
    {
        [Inject]
        public Game.Role.GameRoleModule roleModule { get; set; }

        [SerializeField]
        private TallenorUINormalButton m_ButtonNext;
        [SerializeField]
        private TallenorUINormalButton m_ButtonComplete;

        [SerializeField]
        private GameObject m_Tittle;
        [SerializeField]
        private GameObject m_TittleOne;

        [SerializeField]
        private GameObject m_Medal;

        [SerializeField]
        private CompetitorItem[] m_CompetitorArray;
        [SerializeField]
        private CompetitorMove[] m_MoveArray;
        [SerializeField]
        private CompetitorMove[] m_SpecialMoveArray;


        private List<CompetitorItem> m_ShowList; // 需要显示的选手
        /// <summary>
        /// Move-slot indices for each shown card, taken from rank data by card count; PlayStar also
        /// uses them as the order in which stars are revealed.
        /// </summary>
        private List<int> m_SortList;

        public Action OnComplete;

        Vector3 m_Offset;

        bool m_EliminationMode;

        /// <summary>
        /// Always the card at index 2, whatever the card count, so the player's card is present in
        /// every layout.
        /// </summary>
        CompetitorItem m_MainItem;

        CompetitorItem m_FailItem;

        CompetitorItem m_WinItem;

        GameObject m_BgRoot;

        bool m_IsFailed;

        int m_ShowCount;

        /// <summary>
        /// True only while the intro is running; it lets the back button skip the intro.
        /// </summary>
        bool m_InShow;

        GLDContestShowJudgeResult m_JudgeResult;

        public GLDContestShowVoteResult m_VoteResult;

        /// <summary>
        /// Loads the "contest_competitor" prefab; Init must still be called before any show or
        /// result method.
        /// </summary>
        public static ContestCompetitor Create(Transform parent)
        {
            return TallenorLoad.Instantiate<ContestCompetitor>(
                "contest_competitor",
                parent,
                TallenorLoad.TransStayOption.Non
            );
        }

        /// <summary>
        /// When touch is disabled, the back press is consumed and nothing happens. During the intro
        /// it skips ahead as the Next button does. Otherwise it returns false and leaves the press
        /// to other handlers.
        /// </summary>
        protected override bool OnBackButtonPress()
        {
            if (!TallenorMainController.Instance.TouchEnable)
            {
                return true;
            }
            if (m_InShow && this.gameObject.activeInHierarchy)
            {
                PlayNext();
                return true;
            }
            return false;
        }

        public void SetJudgeResult(GLDContestShowJudgeResult result)
        {
            m_JudgeResult = result;   
        }

        public void SetVoteResult(GLDContestShowVoteResult result)
        {
            m_VoteResult = result;
        }

        public bool IsFailed
        {
            get
            {
                return m_IsFailed;
            }
        }

        void PlayNext()
        {
            // Tweens and coroutines are stopped first, so the pending ShowRole cannot dispatch the
            // Competitor step a second time after this dispatch.
            LeanTween.cancel(this.gameObject);
            this.StopAllCoroutines();
            gameObject.SetActive(false);
            ContestSignals.ContestStepSingal.Dispatch(ContestSceneStep.Competitor);
            m_InShow = false;
        }

        /// <summary>
        /// Must run before StartShow or either result coroutine. Each call adds the button handlers
        /// again, so calling it twice fires them twice.
        /// </summary>
        public void Init(bool eliminationMode)
        {
            m_EliminationMode = eliminationMode;
            m_ShowList = new List<CompetitorItem>();
            m_MainItem = m_CompetitorArray[2];
            m_MainItem.SetMainRole();
            m_ButtonNext.OnClickEvent += (button) => {
                PlayNext();
            };
            m_ButtonComplete.OnClickEvent += (button) => {
                if (OnComplete != null)
                {
                    OnComplete();
                }
            };
            var rankList = roleModule.RankData.competitorList;
            // Example: elimination mode gives 2 cards; otherwise a rank list of 2 gives 3 cards,
            // and a list of 3 or more falls to the last branch and shows all four.
            m_ShowCount = m_EliminationMode ? 2 : rankList.Count + 1;
            if (m_ShowCount == 2)
            {
                m_ShowList.Add(m_CompetitorArray[1]);
                m_ShowList.Add(m_CompetitorArray[2]);
                // Unused cards are destroyed rather than hidden; after this only m_ShowList is
                // read.
                GameObject.Destroy(m_CompetitorArray[0].gameObject);
                GameObject.Destroy(m_CompetitorArray[3].gameObject);
            }
            else if (m_ShowCount == 3)
            {
                m_ShowList.Add(m_CompetitorArray[0]);
                m_ShowList.Add(m_CompetitorArray[1]);
                m_ShowList.Add(m_CompetitorArray[2]);
                GameObject.Destroy(m_CompetitorArray[3].gameObject);
            }
            else
            {
                m_ShowList.AddRange(m_CompetitorArray);
            }

            var sortList = GetSortList();
            m_SortList = sortList;
            // Only the three-card layout uses the special move slots.
            var specialMoveMode = m_ShowCount == 3;
            var moveArray = specialMoveMode ? m_SpecialMoveArray : m_MoveArray;
            // rankListIndex advances only for opponent cards, so the player's card consumes no
            // rank entry; with cards 0, 1 and 2, cards 0 and 1 read rankList[0] and rankList[1].
            for (int i = 0, rankListIndex = 0; i < m_ShowList.Count; i++)    
            {
                var item = m_ShowList[i];
                item.SetFansEnable(false);
                if (item != m_MainItem)
                {
                    var index = rankList[rankListIndex];
                    // In elimination mode, an index saved by SetStar after a tie replaces the rank
                    // entry, so the tied opponent's icon is shown again.
                    if (eliminationMode && roleModule.ContestSaveData.eliminationIndex != -1)
                    {
                        index = roleModule.ContestSaveData.eliminationIndex;
                    }
                    item.SetRoleIcon(index);
                    item.SetMoveItem(moveArray[sortList[i]]);
                    rankListIndex++;
                }
                else
                {
                    item.SetMoveItem(moveArray[sortList[i]]);
                }
                item.SetHideState();
                item.gameObject.SetActive(false);
            }
            // Titles start at 0.8 scale, and ShowRole tweens the chosen one up to 1.
            m_Tittle.transform.localScale = Vector3.one * 0.8f;
            m_Tittle.SetActive(false);
            m_TittleOne.transform.localScale = Vector3.one * 0.8f;
            m_TittleOne.SetActive(false);
        }

        List<int> GetSortList()
        {
            if (m_ShowCount == 2)
            {
                return roleModule.RankData.role02;
            }
            if (m_ShowCount == 3)
            {
                return roleModule.RankData.role03;
            }
            return roleModule.RankData.role04;
        }

        public void StartShow()
        {
            StartCoroutine(ShowRole());
        }

        /// <summary>
        /// Intro sequence: reveal the cards, start the one-time device check, pop the title, then
        /// after 4 s advance the scene step and hide this object.
        /// </summary>
        IEnumerator ShowRole()
        {
            m_InShow = true;
            yield return ShowUI();
            if (!roleModule.ContestSaveData.IsDeviceInit)
            {
                // Runs on the main controller because coroutines on this object stop when it is
                // deactivated four seconds later, which could cut the two-second measurement
                // short.
                TallenorMainController.Instance.StartCoroutine(CheckDevice());
            }
            var tittle = m_EliminationMode ? m_TittleOne : m_Tittle;
            tittle.SetActive(true);
            var tween = LeanTween.scale(tittle, Vector3.one, 0.3f).setEaseInOutBack();
            yield return new WaitForSeconds(4f);
            ContestSignals.ContestStepSingal.Dispatch(ContestSceneStep.Competitor);
            gameObject.SetActive(false);
            m_InShow = false;
        }

        IEnumerator ShowUI()
        {
            TallenorAudio.PlaySound("contest_cards_in");
            foreach (var item in m_ShowList)
            {
                item.gameObject.SetActive(true);
                item.Show();
            }
            yield return new WaitForSeconds(0.5f);
        }

        /// <summary>
        /// Vote-based result; SetVoteResult must have been called first. The loser always fades
        /// out, and the object destroys itself at the end, so each instance plays one result.
        /// </summary>
        public IEnumerator PlayResultScore()
        {
            gameObject.SetActive(true);
            m_TittleOne.SetActive(false);
            m_Tittle.gameObject.SetActive(false);
            m_ButtonNext.gameObject.SetActive(false);
            m_ButtonComplete.gameObject.SetActive(false);
            foreach (var item in m_ShowList)
            {
                item.SetFansEnable(true);
                item.SetHideState();
                item.gameObject.SetActive(true);
            }
            TallenorAudio.PlaySound("contest/contenders_popup");
            yield return ShowUI();
            yield return PlayScore();
            yield return m_FailItem.PlayFadeOut();
            if (m_WinItem == m_MainItem)
            {
                yield return PlayMedal();
            }
            yield return new WaitForSeconds(0.5f);
            yield return new WaitForSeconds(1f);
            GameObject.Destroy(this.gameObject);
        }


        /// <summary>
        /// Star-based result. Fade-out and medal play only when m_FadeOutEnable is set. If the
        /// player did not fail, the object stays and shows the Complete button; if the player
        /// failed, the object is destroyed.
        /// </summary>
        public IEnumerator PlayResultStar()
        {
            gameObject.SetActive(true);
            m_TittleOne.SetActive(false);
            m_Tittle.gameObject.SetActive(false);
            m_ButtonNext.gameObject.SetActive(false);
            m_ButtonComplete.gameObject.SetActive(false);
            foreach (var item in m_ShowList)
            {
                item.Stars.gameObject.SetActive(true);
                item.SetHideState();
                item.gameObject.SetActive(true);
            }
            // Stars are set before the cards appear, so each card shows its final count and the
            // outcome is already decided and saved.
            SetStar();
            TallenorAudio.PlaySound("contest/contenders_popup");
            yield return ShowUI();
            yield return PlayStar();
            if (m_FadeOutEnable)
            {
                yield return m_FailItem.PlayFadeOut();
            }
            if (m_WinItem == m_MainItem && m_FadeOutEnable)
            {
                yield return PlayMedal();
            }
            yield return new WaitForSeconds(0.5f);
            if (!m_IsFailed)
            {
                m_ButtonComplete.gameObject.SetActive(true);
            }
            else
            {
                yield return new WaitForSeconds(1f);
                GameObject.Destroy(this.gameObject);
            }
        }

        bool m_FadeOutEnable;
        /// <summary>
        /// True in elimination mode, when the player is the loser, or when the loser's stars differ
        /// from the player's. False only when a lowest-ranked opponent ties with the player, for
        /// example 3 stars against 3.
        /// </summary>
        private bool GetPlayFadeoutEnable()
        {
            return m_EliminationMode || m_MainItem == m_FailItem || m_MainItem.Stars.star != m_FailItem.Stars.star;
        }


        /// <summary>
        /// Scores pair with m_ShowList by index, matching the two-card elimination layout: card 1
        /// gets AI votes and the player's card gets player votes.
        /// </summary>
        IEnumerator PlayScore()
        {
            var scoreList = GetScores();
            CompetitorItem minItem = null;
            CompetitorItem maxItem = null;
            int min = 0;
            int max = 0;
            for (int i = 0; i < m_ShowList.Count; i++)
            {
                var score = scoreList[i];
                var item = m_ShowList[i];
                item.Fans.Play(scoreList[i]);
                if (i == 0)
                {
                    minItem = item;
                    min = score;
                }
                else if (min > score || (min == score && minItem == m_MainItem))
                {
                    minItem = item;
                    min = score;
                }
                if (max < score || (max == score && item == m_MainItem))
                {
                    max = score;
                    maxItem = item;
                }
            }
            m_FailItem = minItem;
            m_WinItem = maxItem;
            TallenorAudio.PlayOnTarget(this.gameObject, "button_click_10", true);
            // Waits as long as the winner's counting animation, with a looping click sound stopped
            // afterward.
            yield return new WaitForSeconds(maxItem.Fans.time);
            TallenorAudio.StopOnTarget(this.gameObject);
            m_IsFailed = m_FailItem == m_MainItem;
            if (!m_IsFailed)
            {
                // Only a round the player passes marks the loser as failed in rank data.
                roleModule.RankData.SetFailed(m_FailItem.roleIndex);
            }
            // Listeners persist the outcome here, before the fade-out and medal play.
            ContestSignals.ContestSaveSingal.Dispatch(m_IsFailed);
            yield return new WaitForSeconds(0.3f);
        }

        /// <summary>
        /// Order must follow m_ShowList: AI votes first, player votes second.
        /// </summary>
        List<int> GetScores()
        {
            return new List<int>
            {
               m_VoteResult.AiVotes,
               m_VoteResult.PlayerVotes,
            };
        }

        /// <summary>
        /// The medal starts at 3x scale over the winner's card, then shrinks to 1x while moving to
        /// MedalPos over 0.5 s.
        /// </summary>
        IEnumerator PlayMedal()
        {
            m_Medal.transform.localScale = Vector3.one * 3;
            m_Medal.transform.position = m_WinItem.transform.position;
            m_Medal.SetActive(true);
            TallenorAudio.PlaySound("contest/reward_stamp");
            yield return new WaitForSeconds(0.1f);
            LeanTween.scale(m_Medal, Vector3.one, 0.5f).setEaseInBack();
            LeanTween.move(m_Medal, m_WinItem.MedalPos, 0.5f).setEaseInBack();
            yield return new WaitForSeconds(0.5f);
        }

        /// <summary>
        /// Opponents read starList in order, and any opponent beyond its length gets a random 0 to
        /// 4 (the upper bound is excluded). At equal stars, a later opponent takes the loss and the
        /// player takes the win. Example: opponents 2 and 2 with the player at 2 make the second
        /// opponent the loser and the player the winner.
        /// </summary>
        void SetStar()
        {
            var starList = GetStars();
            CompetitorItem minItem = null;
            CompetitorItem maxItem = null;
            int min = 0;
            int max = 0;
            int index = 0;
            for(int i = 0;i < m_ShowList.Count; i++)
            {
                var item = m_ShowList[i];
                int star = 0;
                if (item == m_MainItem)
                {
                    // Without a judge result (the case GetStars logs) the player's card keeps 0 stars.
                    star = m_JudgeResult != null ? m_JudgeResult.PlayerStars : 0;
                }
                else
                {
                    star = index <= starList.Count - 1 ? starList[index] : UnityEngine.Random.Range(0, 5);
                    index++;
                }
                item.Stars.InitStar(star);
                if ( i == 0)
                {
                    minItem = item;
                    min = star;
                }
                else if (min > star || (min == star && item != m_MainItem))
                {
                    minItem = item;
                    min = star;
                }
                if (max < star || (max == star && item == m_MainItem))
                {
                    max = star;
                    maxItem = item;
                }
            }
            m_FailItem = minItem;
            m_WinItem = maxItem;
            m_FadeOutEnable = GetPlayFadeoutEnable();
            // A tie between the player and the lowest opponent counts as a failed round for the
            // player, with no fade-out.
            m_IsFailed = m_FailItem == m_MainItem || !m_FadeOutEnable;
            if (m_IsFailed)
            {
                roleModule.ContestSaveData.eliminationIndex = -1;
            }
            if (!m_IsFailed)
            {
                roleModule.RankData.SetFailed(m_FailItem.roleIndex);
            }
            // Runs after the reset above, so in the tied case the saved index becomes the tied
            // opponent's instead of -1; Init reads it back in elimination mode.
            if (!m_FadeOutEnable)
            {
                roleModule.ContestSaveData.eliminationIndex = m_FailItem.roleIndex;
            }
            ContestSignals.ContestSaveSingal.Dispatch(m_IsFailed);
        }

        IEnumerator PlayStar()
        {
            // Subtracting the first entry turns sort values into m_ShowList positions, so each
            // entry minus the first must be a valid index; for example {2,3,4} reveals cards 0, 1
            // and 2 in turn.
            var startIndedx = m_SortList[0];
            foreach (var index in m_SortList)
            {
                yield return m_ShowList[index - startIndedx].Stars.PlayStar();
            }
        }

        /// <summary>
        /// Returns a copy of AiStars. With no judge result set, it logs an error and falls back to
        /// 1, 2 and 3 stars.
        /// </summary>
        List<int> GetStars()
        {
            var judgeResult = m_JudgeResult;

            if (judgeResult != null)
            {
                return new List<int>(judgeResult.AiStars);
            }
            else
            {
                CCDebug.Log("judgeResult == null; m_EliminationMode = " + m_EliminationMode);
                Debug.LogError("judgeResult == null; m_EliminationMode = " + m_EliminationMode);
                return new List<int>()
                    {
                        1,2,3
                    };
            }
        }

        /// <summary>
        /// Counts frames against unscaled time, so time-scale changes don't skew the result. After
        /// more than 2 s it reports fps above 15; for example, 40 frames in 2.05 s is about 19.5
        /// fps, which reports true.
        /// </summary>
        public static IEnumerator CheckDevice()
        {
            int startFrame = Time.frameCount;
            float startTime = Time.unscaledTime;
            while (true)
            {
                var spendTime = Time.unscaledTime - startTime;
                if (spendTime > 2f)
                {
                    var fps = (Time.frameCount - startFrame) / spendTime;
                    ContestSignals.DeviceCheckFPSSingal.Dispatch(fps > 15);
                    yield break;
                }
                yield return new WaitForEndOfFrame();
            }
            
        }
    }
}
