/*
 * Runs the contest scene as a fixed chain of steps. Each step's UI dispatches ContestStepSingal
 * when it finishes, and OnStepComplete moves to the step after it in m_StepArray. PlayStep sets
 * the camera, background and UI for whichever step is current. At the Rater step the scene scores
 * either with judges and stars or, in elimination mode, with votes only. SaveReplayData is driven
 * by ContestSaveSingal and records the replay, the level-up or the elimination reset. m_CurStep
 * controls what the back button does, and InFirstFailedGuide carries the first-failure state from
 * the elimination rater to the save.
 */
using System.Collections;
using ZenmeNia;
using Game.GLD;
using UnityEngine;

namespace Game.Contest
{
    public class ContestSceneManager : GameGenericSceneBase
    {
        [Inject]
        public Game.Role.GameRoleModule m_RoleModule { get; set; }

        [Inject]
        public ContestData m_ContestData { get; set; }

        /// <summary>
        /// GetNextStep walks this order. For example, SelectStep is followed by ScreenShot, and
        /// Rater, being last, has no successor.
        /// </summary>
        private ContestSceneStep[] m_StepArray = new ContestSceneStep[7]
        {
            ContestSceneStep.Competitor,
            ContestSceneStep.Admission,
            ContestSceneStep.SelectType,
            ContestSceneStep.SelectStep,
            ContestSceneStep.ScreenShot,
            ContestSceneStep.Dance,
            ContestSceneStep.Rater
        };

        /// <summary>
        /// Created in Start, and destroyed in PlayRater when the player fails.
        /// </summary>
        private ContestCompetitor m_ContestCompetitor;
        /// <summary>
        /// Set when SelectStep starts and cleared when the player steps back to SelectType.
        /// </summary>
        private ContestStepControl m_SetpControl;

        [SerializeField]
        private Transform m_UIRoot;
        [SerializeField]
        private Transform m_BgRoot;

        [SerializeField]
        private DanceControl m_DanceControl;
        [SerializeField]
        private ContestRaterControl m_RaterControl;
        [SerializeField]
        private ContestScreenShot m_ScreenShot;
        [SerializeField]
        private GameObject m_RoleIcon;

        /// <summary>
        /// Set at the top of PlayStep. Back-button handling reads it to decide whether to leave, go
        /// back a step or pause.
        /// </summary>
        private ContestSceneStep m_CurStep;
        /// <summary>
        /// Set only in PlayRaterElimination, before its vote result is generated, and read by
        /// SaveReplayData. In the normal rater path it stays false.
        /// </summary>
        private bool InFirstFailedGuide;

        /// <summary>
        /// The signals are static, so these listeners outlive the scene unless RemoveListeners
        /// takes them off again.
        /// </summary>
        protected override void AddListeners()
        {
            base.AddListeners();
            ContestSignals.ContestStepSingal.AddListener(OnStepComplete);
            ContestSignals.ContestSaveSingal.AddListener(SaveReplayData);
        }


        protected override void RemoveListeners()
        {
            base.RemoveListeners();
            ContestSignals.ContestStepSingal.RemoveListener(OnStepComplete);
            ContestSignals.ContestSaveSingal.RemoveListener(SaveReplayData);
        }


        /// <summary>
        /// The contest's mode is fixed here from saved state. A contest whose previous run failed
        /// starts in elimination mode, and the competitor UI is built for that mode. The
        /// competitor's OnComplete returns to the map.
        /// </summary>
        protected override void Start()
        {
            base.Start();
            // The role's shadow is hidden for the whole scene. OnDestroy turns it back on.
            roleControl.CurRole.Shadow.gameObject.SetActive(false);

            if (m_RoleModule.ContestSaveData.IsContestFailed)
            {
                m_ContestData.SetEliminationMode();
            }


            m_DanceControl.gameObject.SetActive(false);
            m_ContestCompetitor = ContestCompetitor.Create(m_UIRoot);
            m_ContestCompetitor.Init(m_ContestData.IsEliminationMode);
            m_ContestCompetitor.OnComplete = EnterMap;
            m_BgRoot.gameObject.SetActive(true);
            m_RaterControl.SetCameraStep();
        }

        protected override void OnLoadingFinished()
        {
            base.OnLoadingFinished();
            // The first step starts only after loading finishes, not in Start, so the competitor
            // show does not play behind the loading screen.
            PlayStep(ContestSceneStep.Competitor);
            TallenorAudio.StopBgMusic();
        }


        protected override void OnButtonClickWithButtonName(TallenorUINormalButton button, string pButtonName)
        {
            base.OnButtonClickWithButtonName(button, pButtonName);

            if (button.ButtonKey == "contest_step_back")
            {
                StepBackType();
            }

        }

        /// <summary>
        /// Only valid while choosing the step. The step control is cleared before SelectType
        /// replays, so its UI does not stay alongside the type picker.
        /// </summary>
        private void StepBackType()
        {
            if (m_CurStep != ContestSceneStep.SelectStep)
            {
                return;
            }

            if (m_SetpControl != null)
            {
                m_SetpControl.Clear();
                m_SetpControl = null;
            }

            PlayStep(ContestSceneStep.SelectType);
        }

        private void OnStepComplete(ContestSceneStep step)
        {
            PlayStep(GetNextStep(step));
        }

        /// <summary>
        /// The background root is hidden first, and each case turns it back on if it needs it. A
        /// Null step matches no case, so it only records the step and hides the background.
        /// </summary>
        private void PlayStep(ContestSceneStep step)
        {
            m_CurStep = step;
            m_BgRoot.gameObject.SetActive(false);
            switch (step)
            {
                // ================================================
                // 介绍选手
                // ================================================
                case ContestSceneStep.Competitor:
                    m_RaterControl.SetCameraStep();
                    m_BgRoot.gameObject.SetActive(true);
                    m_ContestCompetitor.StartShow();
                    break;
                // ================================================
                // 入场舞姬
                // ================================================
                case ContestSceneStep.Admission:
                    TallenorAudio.PlayOnTarget(gameObject, "contest/crowd_cheering");
                    ContestAdmissionControl.Create();
                    break;
                // ================================================
                // 选择类型
                // ================================================
                case ContestSceneStep.SelectType:
                    m_RoleIcon.SetActive(true);
                    m_RaterControl.NpcControl.PlayPose();
                    m_RaterControl.PlayRolePose();
                    // The elimination tip shows only in elimination mode when the saved mode is
                    // not Contest. Choosing photo saves Photo mode and returns to the map.
                    // Otherwise the scene saves Contest mode and moves on to type selection. For
                    // example, after a failed run PlayRater saves mode None, so the next
                    // elimination contest shows this tip.
                    if (m_ContestData.IsEliminationMode && m_RoleModule.ContestSaveData.contestMode != ContestMode.Contest)
                    {
                        m_RaterControl.SetCameraType();
                        ContestEliminationTip.Create(m_UIRoot,
                        (goPhoto) =>
                        {
                            if (goPhoto)
                            {
                                m_RoleModule.ContestSaveData.contestMode = ContestMode.Photo;
                                m_RoleModule.SaveState();
                                EnterMap();
                            }
                            else
                            {
                                m_RoleModule.ContestSaveData.contestMode = ContestMode.Contest;
                                m_RoleModule.SaveState();
                                m_RaterControl.SetCameraType();
                                ContestTypeControl.Create(m_UIRoot);
                            }
                        }
                        );
                    }
                    else
                    {
                        m_RaterControl.SetCameraType();
                        ContestTypeControl.Create(m_UIRoot);
                    }
                    break;
                // ================================================
                // 选择水平
                // ================================================
                case ContestSceneStep.SelectStep:
                    m_RoleIcon.SetActive(true);
                    m_RaterControl.NpcControl.PlayStandby();
                    m_RaterControl.StopRolePose();
                    m_RaterControl.SetCameraStep();
                    m_BgRoot.gameObject.SetActive(true);
                    // The guided step picker is used until the Contest tutorial step is recorded
                    // as completed.
                    if (gldControl.FTUEUnit.IsStepCompleted(GLD.GLDFTUEStepId.Contest))
                    {
                        m_SetpControl = ContestStepControl.Create(m_UIRoot);
                    }
                    else
                    {
                        m_SetpControl = ContestStepControl.CreateGuide(m_UIRoot);
                    }

                    break;
                // ================================================
                // 截图
                // ================================================
                case ContestSceneStep.ScreenShot:
                    m_RoleIcon.SetActive(false);
                    m_BgRoot.gameObject.SetActive(true);
                    // The dance control is activated and given the cloned shot camera before the
                    // shot coroutine runs. When the coroutine finishes, the callback clears the
                    // shot state.
                    m_DanceControl.gameObject.SetActive(true);
                    m_DanceControl.Init();
                    m_ScreenShot.CloneCamera();
                    m_DanceControl.SetShotCamera(m_ScreenShot.CameraShot);
                    m_DanceControl.SetStateScreenShot();
                    StartCoroutine(m_ScreenShot.PlayShot(
                        delegate
                        {
                            m_DanceControl.ShotClear();
                        }));

                    break;
                // ================================================
                // 跳舞
                // ================================================
                case ContestSceneStep.Dance:
                    PlayBgMusic();
                    m_DanceControl.gameObject.SetActive(true);
                    TallenorAudio.PlayOnTarget(gameObject, "contest/start_show_crowd_ambiance", true);
                    // Clip events are added only after the ready sequence, and just before Play,
                    // so the dance starts in time with the judges.
                    StartCoroutine(m_RaterControl.PlayDanceReady(
                        () =>
                        {
                            m_DanceControl.AddClipEvent();
                            m_DanceControl.Play();
                        }));

                    break;
                // ================================================
                // 评分
                // ================================================
                case ContestSceneStep.Rater:
                    m_DanceControl.gameObject.SetActive(false);
                    // Elimination mode scores by votes only, and the normal path uses judge stars.
                    if (m_ContestData.IsEliminationMode)
                    {
                        StartCoroutine(PlayRaterElimination());
                    }
                    else
                    {
                        StartCoroutine(PlayRater());
                    }
                    break;

            }
        }

        /// <summary>
        /// The loop stops one before the end, so the last step and any step not in the array both
        /// give Null.
        /// </summary>
        private ContestSceneStep GetNextStep(ContestSceneStep step)
        {
            for (int i = 0; i < m_StepArray.Length - 1; i++)
            {
                if (m_StepArray[i] == step)
                {
                    return m_StepArray[i + 1];
                }
            }
            return ContestSceneStep.Null;
        }

        /// <summary>
        /// Generates the judge and vote results, plays the judges, and then shows the stars on the
        /// competitor. The outcome then sends the player to the elimination tip, the trophy popup
        /// or the map.
        /// </summary>
        private IEnumerator PlayRater()
        {
            // The season is read before the results play. A later CurrSeason above it means the
            // season advanced during this show.
            var season = gldControl.LevelUnit.CurrSeason;
            m_ContestData.JudgeResult = gldControl.ContestUnit.GenerateShowJudgeResult();
            m_ContestData.VoteResult = gldControl.ContestUnit.GenerateShowVoteResult(false);
            m_ContestCompetitor.SetJudgeResult(m_ContestData.JudgeResult);
            yield return m_RaterControl.PlayRater(m_ContestData.JudgeResult.GetStarArray());

            m_RaterControl.SetCameraStep();
            m_BgRoot.gameObject.SetActive(true);
            yield return m_ContestCompetitor.PlayResultStar();
            if (m_ContestData.JudgeResult.PlayerStars == 4)
            {
                GameCenterData.Instance.AddRoleBehavior("key_allttar");
            }


            // On failure the scene removes the competitor and saves mode None, so the next
            // elimination contest offers the photo tip. Declining photo reloads the contest scene,
            // and accepting goes to the map.
            if (m_ContestCompetitor.IsFailed)
            {
                m_BgRoot.gameObject.SetActive(false);
                if (m_ContestCompetitor != null)
                {
                    Destroy(m_ContestCompetitor.gameObject);
                }
                m_RaterControl.SetCameraType();
                m_RoleModule.ContestSaveData.contestMode = ContestMode.None;
                m_RoleModule.SaveState();
                ContestEliminationTip.Create(m_UIRoot, (gophoto) =>
                {
                    if (!gophoto)
                    {
                        TallenorAudio.StopOnTarget(gameObject);
                        TallenorMainController.EnterScene(TallenorSceneID.Contest);
                    }
                    else
                    {
                        EnterMap();
                    }
                });
            }
            else if (gldControl.LevelUnit.CurrSeason > season)
            {
                // The trophy popup is shown, and this branch does not call EnterMap.
                ContestTrophyPopup.Create();

            }
            else
            {
                yield return new WaitForSeconds(3.0f);
                EnterMap();
            }
        }

        /// <summary>
        /// Elimination scoring generates only a vote result. The first-failed flag is captured
        /// first and passed to GenerateShowVoteResult, and SaveReplayData uses it later.
        /// </summary>
        private IEnumerator PlayRaterElimination()
        {
            var season = gldControl.LevelUnit.CurrSeason;

            InFirstFailedGuide = m_RoleModule.ContestSaveData.IsInFirstFailed;
            m_ContestData.VoteResult = gldControl.ContestUnit.GenerateShowVoteResult(InFirstFailedGuide);
            m_ContestCompetitor.SetVoteResult(m_ContestData.VoteResult);

            yield return m_RaterControl.PlayJudgeSay(GameLocalization.Get("txt_judge_talk_01"));

            m_RaterControl.SetCameraStep();
            m_BgRoot.gameObject.SetActive(true);

            yield return m_ContestCompetitor.PlayResultScore();

            // A pass shows the trophy popup if the season advanced. Otherwise the judge gives a
            // closing line and the scene returns to the map. A fail waits 1 second and then opens
            // the game-over popup.
            if (!m_ContestCompetitor.IsFailed)
            {
                if (gldControl.LevelUnit.CurrSeason > season)
                {
                    ContestTrophyPopup.Create();
                }
                else
                {
                    m_BgRoot.gameObject.SetActive(false);
                    yield return m_RaterControl.PlayJudgeSay(GameLocalization.Get("txt_judge_talk_02"));
                    EnterMap();
                }
            }
            else
            {
                yield return new WaitForSeconds(1.0f);
                ContestResultPopup.CreateGameOver();
            }
        }

        /// <summary>
        /// Persists the finished show. It adds a replay item, stores the failed flag that the next
        /// Start reads, and on a pass levels up, updates the rank and adds a trophy when the season
        /// rolls over. A failed elimination run resets the save and the season. All of this sits
        /// inside SaveMultiStateBegin and SaveMultiStateEnd.
        /// </summary>
        public void SaveReplayData(bool failed)
        {
            ContestReplayItemData replayData = new ContestReplayItemData()
            {
                type = m_ContestData.contestType,
                season = gldControl.LevelUnit.CurrSeason,
                level = gldControl.LevelUnit.CurrLevel,
                roleIndex = m_RoleModule.CurRoleIndex,
                shotPath = m_ContestData.screenShotPath,
                stepDataList = m_ContestData.stepDataList,
                dressList = roleControl.CurRole.Dress.GetAllDressIds(),
                makeupData = m_RoleModule.MakeUpData.Clone(),
                effectDataList = m_ContestData.effectData

            };
            // Each replay item gets its talk from SetRandomTalk before it is stored.
            replayData.SetRandomTalk();
            m_RoleModule.ReplayData.AddContestReplayData(replayData);
            m_RoleModule.ContestSaveData.SetContestFailed(failed);

            // Once the first-failure run is saved, IsInFirstFailed becomes false.
            if (InFirstFailedGuide)
            {
                m_RoleModule.ContestSaveData.SetFirstFailedFinished();
            }
            gldControl.SaveMultiStateBegin();
            if (!failed)
            {
                // The season is captured before LevelUp, so the later comparison detects a
                // rollover and adds a trophy.
                var season = gldControl.LevelUnit.CurrSeason;
                gldControl.LevelUnit.LevelUp();
                m_RoleModule.ContestSaveData.showRank = true;
                m_RoleModule.RankData.UpdateCompetitorList();

                GameCenterData.Instance.AddUserData("key_superstar", m_RoleModule.RankData.GetTopCount());

                if (m_ContestData.IsEliminationMode)
                {
                    GameCenterData.Instance.AddRoleBehavior("key_saveyourself");
                }
                if (gldControl.LevelUnit.IsSeasonChanged)
                {
                    GameCenterData.Instance.AddRoleBehavior("key_winner");
                }


                if (gldControl.LevelUnit.CurrSeason > season)
                {
                    m_RoleModule.TrophyData.Add();
                }
            }
            else
            {
                m_RoleModule.ContestSaveData.showRank = false;
            }

            // Init clears contestFiled, which overrides the SetContestFailed(failed) call above,
            // so the next Start is not in elimination mode. The first-failure flag is set again
            // after Init, and the season is reset.
            if (failed && m_ContestData.IsEliminationMode)
            {
                m_RoleModule.ContestSaveData.Init();
                m_RoleModule.ContestSaveData.SetFirstFailedFinished();
                gldControl.LevelUnit.ResetSeason();
            }
            gldControl.StylingUnit.CleanProgress();
            gldControl.ContestUnit.CompleteShow();

            if (gldControl.LevelUnit.IsSeasonChanged)
            {
                m_RoleModule.RankData.Init();
            }

            // Likes are updated only when a vote result exists.
            if (m_ContestData.VoteResult != null)
            {
                m_RoleModule.Likes = m_ContestData.VoteResult.PlayerVotes;
            }
            m_RoleModule.SaveState();
            gldControl.SaveMultiStateEnd();
        }

        public void EnterMap()
        {
            TallenorAudio.StopOnTarget(gameObject);
            TallenorMainController.EnterScene(TallenorSceneID.Map);
        }

        /// <summary>
        /// The dance control is cleared before the base cleans the character.
        /// </summary>
        protected override void cleanCharacter()
        {
            m_DanceControl.Clear();
            base.cleanCharacter();
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            // The role or its shadow may already be gone when the scene is torn down. The shadow
            // is re-enabled only if it still exists.
            if(roleControl == null || roleControl.CurRole == null || roleControl.CurRole.Shadow == null)
            {
                return;
            }
            roleControl.CurRole.Shadow.gameObject.SetActive(true);
        }

        /// <summary>
        /// Picks the show music by contest type. Any other type plays no music.
        /// </summary>
        void PlayBgMusic()
        {
            switch (m_ContestData.contestType)
            {
                case ContestType.Trapze:
                    TallenorAudio.PlayBgMusic("bgm/tallenor_acrobat_show_music_1");
                    break;
                case ContestType.Cyrwheel:
                    TallenorAudio.PlayBgMusic("bgm/tallenor_acrobat_show_music_2");
                    break;
                case ContestType.Flexibility:
                    TallenorAudio.PlayBgMusic("bgm/tallenor_acrobat_show_music_3");
                    break;
            }
        }

        /// <summary>
        /// On SelectType the base back action runs, and on SelectStep the player returns to type
        /// selection. Every other step opens the pause popup.
        /// </summary>
        protected override void OnBackButtonClick()
        {
            switch (m_CurStep)
            {
                case ContestSceneStep.SelectType:
                    base.OnBackButtonClick();
                    break;
                case ContestSceneStep.SelectStep:
                    StepBackType();
                    break;
                default:
                    ContestPausePopup.Create();
                    break;
            }
        }
    }
}
