/*
 * Plays the vote-based result of a photo contest and saves its outcome. Start creates a
 * ContestCompetitor in elimination mode and runs its PlayResultScore with the stored vote result.
 * During that coroutine, ContestSaveSingal calls Save, which records pass or fail, level and
 * season changes inside a multi-state save. Afterward Play compares the season captured beforehand
 * to choose the trophy popup, the map or the game-over popup. Create must supply the vote result,
 * because Save reads PlayerVotes from it.
 */
using ZenmeNia;
using Game.GLD;
using System.Collections;
using System.Collections.Generic;
using TabTale;
using UnityEngine;

namespace Game.Contest
{
    public class PhotoContestControl : GameView
    {
        [Inject]
        public Game.Role.GameRoleModule m_RoleModule { get; set; }

        [Inject]
        public GLDControl m_GLDConrol { get; set; }

        [SerializeField]
        private Transform m_UIRoot;

        private ContestCompetitor m_ContestCompetitor;

        /// <summary>
        /// Read before the result plays, so Save sees the guide state as it was before Save marks
        /// the guide finished.
        /// </summary>
        bool InFirstFailedGuide;

        GLDContestShowVoteResult m_VoteResult;

        public static void Create(GLDContestShowVoteResult result,Transform parent)
        {
            var control = TallenorLoad.Instantiate<PhotoContestControl>(
                "contest_photo",
                parent,
                TallenorLoad.TransStayOption.Local
            );
            control.SetVoteResult(result);
        }

        /// <summary>
        /// Save runs whenever ContestSaveSingal is dispatched while this view is listening.
        /// </summary>
        protected override void AddListeners()
        {
            base.AddListeners();
            ContestSignals.ContestSaveSingal.AddListener(Save);
        }

        protected override void RemoveListeners()
        {
            base.RemoveListeners();
            ContestSignals.ContestSaveSingal.RemoveListener(Save);
        }

        protected override void Start()
        {
            base.Start();
            m_ContestCompetitor = ContestCompetitor.Create(m_UIRoot);
            // True selects elimination mode, whose two cards match the two vote scores.
            m_ContestCompetitor.Init(true);
            m_ContestCompetitor.OnComplete = EnterMap;
            StartCoroutine(Play());
        }

        public void EnterMap()
        {
            TallenorMainController.EnterScene(TallenorSceneID.Map);
        }

        void SetVoteResult(GLDContestShowVoteResult result)
        {
            m_VoteResult = result;
        }

        IEnumerator Play()
        {
            // Captured before the result plays, because Save may level up during PlayResultScore;
            // a higher season afterward means the season was completed.
            var season = m_GLDConrol.LevelUnit.CurrSeason;
            InFirstFailedGuide = m_RoleModule.ContestSaveData.IsInFirstFailed;
            m_ContestCompetitor.SetVoteResult(m_VoteResult);
            yield return m_ContestCompetitor.PlayResultScore();
            if (!m_ContestCompetitor.IsFailed)
            {
                // 晋级
                if (m_GLDConrol.LevelUnit.CurrSeason > season)
                {
                    ContestTrophyPopup.Create();
                }
                else
                {
                    EnterMap();
                }
            }
            else
            {
                yield return new WaitForSeconds(1f);
                ContestResultPopup.CreateGameOver();
            }
        }

        public void Save(bool failed)
        {
            m_RoleModule.ContestSaveData.SetContestFailed(failed);
            // 新手期比赛失败(可能存在都是自己淘汰自己)，保存进入新手期比赛失败
            if (InFirstFailedGuide)
            {
                m_RoleModule.ContestSaveData.SetFirstFailedFinished();
            }
            // Level, season, styling and contest-unit changes are grouped between
            // SaveMultiStateBegin and SaveMultiStateEnd.
            m_GLDConrol.SaveMultiStateBegin();
            if (!failed)
            {
                var season = m_GLDConrol.LevelUnit.CurrSeason;
                m_GLDConrol.LevelUnit.LevelUp();
                m_RoleModule.ContestSaveData.showRank = true;
                m_RoleModule.RankData.UpdateCompetitorList();
                // The season comparison grants a trophy only when this level-up moves into a new
                // season.
                if (m_GLDConrol.LevelUnit.CurrSeason > season)
                {
                    m_RoleModule.TrophyData.Add();
                }

                GameCenterData.Instance.AddUserData("key_superstar", m_RoleModule.RankData.GetTopCount());
                GameCenterData.Instance.AddRoleBehavior("key_saveyourself");
                if (m_GLDConrol.LevelUnit.IsSeasonChanged)
                {
                    GameCenterData.Instance.AddRoleBehavior("key_winner");
                }
            }
            else
            {
                m_RoleModule.ContestSaveData.showRank = false;
            }           
            if (failed)
            {
                // A failure resets contest save data and the season, and marks the first-failure
                // guide finished whether or not the guide was active.
                m_RoleModule.ContestSaveData.Init();
                m_RoleModule.ContestSaveData.SetFirstFailedFinished();
                m_GLDConrol.LevelUnit.ResetSeason();
            }
            m_RoleModule.ContestGoPhoto = false;
            m_RoleModule.ContestSaveData.contestMode = ContestMode.Contest;
            // 清理风格冲顶进度
            m_GLDConrol.StylingUnit.CleanProgress();
            m_GLDConrol.ContestUnit.CompleteShow();
            m_GLDConrol.SaveMultiStateEnd();
            // Rank data is reinitialised after the save group closes, only when the season
            // changed.
            if (m_GLDConrol.LevelUnit.IsSeasonChanged)
            {
                m_RoleModule.RankData.Init();
            }
            // Player votes become the role's likes, then role state is saved.
            m_RoleModule.Likes = m_VoteResult.PlayerVotes;
            m_RoleModule.SaveState();
        }
    }
}
