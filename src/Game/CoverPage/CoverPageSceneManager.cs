/*
 * Runs the cover page. On a first launch it plays the loading transition, then shows the age gate.
 * The Start button hides the page and waits until the hide finishes before continuing. The player
 * then enters either the tutorial scene flow or the map. The intro scene is loaded additively, and
 * its end or interrupt signal unloads it before play continues. _ftueInPrgress is decided once
 * loading finishes, from the Intro tutorial step.
 */
using ZenmeNia;
using Game.FTUE;
using Game.Intro;
using UnityEngine;

namespace Game.CoverPage
{
    public class CoverPageSceneManager : GameGenericSceneBase
    {
        [SerializeField]
        private TallenorTweenShowOrHide[] _entities;

        private bool _isGamePlayStarted;
        private bool _ftueInPrgress;

        [SerializeField]
        private GameStartLoadingEffect _loadingEffect;

        protected override void Start()
        {
            base.Start();
            // The transition plays only when there is no previous scene and the effect exists.
            // Otherwise the page initializes straight away.
            if (gameGlobalData.FrontSceneID != TallenorSceneID.None || _loadingEffect == null)
            {
                InitCoverPage();
                return;
            }

            _loadingEffect.gameObject.SetActive(true);
            StartCoroutine(_loadingEffect.TransitionIn(InitCoverPage));
        }

        protected override void AddListeners()
        {
            base.AddListeners();
            IntroEndedSignal.AddListener(OnIntroEnded);
            IntroInterruptedSignal.AddListener(OnIntroInterrupted);
            FTUESceneFlowEndedSignal.AddListener(OnFTUESceneFlowEnded);
        }

        protected override void RemoveListeners()
        {
            IntroEndedSignal.RemoveListener(OnIntroEnded);
            IntroInterruptedSignal.RemoveListener(OnIntroInterrupted);
            FTUESceneFlowEndedSignal.RemoveListener(OnFTUESceneFlowEnded);
            base.RemoveListeners();
        }

        protected override void OnLoadingFinished()
        {
            base.OnLoadingFinished();
            InitFTUESceneFlow();
        }

        [Inject]
        public TabTale.PsdkSessionStartSignal PsdkSessionStartSignal { get; set; }

        #region cover page

        protected override void OnButtonClickWithButtonId(TallenorUINormalButton button, TallenorUIButtonID buttonID)
        {
            base.OnButtonClickWithButtonId(button, buttonID);
            switch (buttonID)
            {
                case TallenorUIButtonID.CoverPage_Start:
                    StartGamePlay();
                    break;
                case TallenorUIButtonID.CoverPage_Intro:
                    ShowIntro();
                    break;
                case TallenorUIButtonID.CoverPage_Store:
                    ShowStore(button.transform.position);
                    break;

            }
        }

        private void InitCoverPage()
        {
            if (_loadingEffect != null)
            {
                _loadingEffect.gameObject.SetActive(false);
            }
            TallenorGcGpgsService.Instance.ShowAgeGatePopup();
        }

        private void StartGamePlay()
        {
            // Guards against repeated presses. Once set, the flag stays true.
            if (_isGamePlayStarted)
            {
                return;
            }
            _isGamePlayStarted = true;
            float waitTime = 0.0f;
            // The wait is the longest showTime among the entities. For example, showTimes of 0.3
            // and 0.5 give a 0.5 second wait.
            foreach (var entity in _entities)
            {
                entity.Hide(null);
                waitTime = Mathf.Max(waitTime, entity.showTime);
            }
            StartCoroutine(TallenorWait.WaitForTime(waitTime, EnterGamePlay));
        }

        /// <summary>
        /// Enters the gameplay.
        /// </summary>
        private void EnterGamePlay()
        {
            // for ftue
            if (_ftueInPrgress)
            {
                // While the tutorial is in progress, its flow starts instead. OnFTUESceneFlowEnded
                // clears the flag and calls EnterGamePlay again, which then goes to the map.
                StartFTUESceneFlow();
                return;
            }

            // The static flag makes the session-start signal fire only the first time gameplay
            // starts.
            if (!TallenorGlobalData.m_GamePlayIsStarted)
            {
                TallenorGlobalData.m_GamePlayIsStarted = true;
                PsdkSessionStartSignal.Dispatch();
            }
            TallenorMainController.EnterScene(TallenorSceneID.Map);
        }

        private void InterruptGamePlay()
        {
            // for ftue
            if (!_ftueInPrgress)
            {
                // An interrupted intro goes back only while the tutorial is running. Otherwise the
                // intro is just unloaded.
                return;
            }
            OnBackButtonPress();
        }

        private void ShowStore(Vector3 pos)
        {
            TallenorMainController.Instance.ShowMainStorePopup(pos, TallenorStoreID.None);
        }

        #endregion

        #region intro

        [Inject]
        public IntroEndedSignal IntroEndedSignal { get; set; }

        [Inject]
        public IntroCleanedSignal IntroCleanedSignal { get; set; }

        [Inject]
        public IntroInterruptedSignal IntroInterruptedSignal { get; set; }

        private void OnIntroEnded()
        {
            // The intro is unloaded first. The cleaned signal and the entry into gameplay come
            // only after the unload finishes.
            CleanIntro(OnIntroCleaned);
        }

        private void OnIntroCleaned()
        {
            IntroCleanedSignal.Dispatch();
            EnterGamePlay();
        }

        private void ShowIntro()
        {
            UnityEngine.SceneManagement.SceneManager.LoadScene("Intro", UnityEngine.SceneManagement.LoadSceneMode.Additive);
        }

        private void OnIntroInterrupted()
        {
            CleanIntro(InterruptGamePlay);
        }

        private void CleanIntro(System.Action endAction)
        {
            // Waits on the unload operation before running the given action.
            StartCoroutine(TallenorWait.WaitForYield(UnityEngine.SceneManagement.SceneManager.UnloadSceneAsync("Intro"), endAction));
        }
            

        #endregion

        #region ftue

        [Inject]
        public FTUEStartSceneFlowSignal FTUEStartSceneFlowSignal { get; set; }

        [Inject]
        public FTUESceneFlowEndedSignal FTUESceneFlowEndedSignal { get; set; }

        private void InitFTUESceneFlow()
        {
            // Runs when loading finishes, so the flag is set before the player can press Start.
            _ftueInPrgress = !gldControl.FTUEUnit.IsStepCompleted(GLD.GLDFTUEStepId.Intro);
        }

        private void StartFTUESceneFlow()
        {
            FTUEStartSceneFlowSignal.Dispatch();
        }

        private void OnFTUESceneFlowEnded()
        {
            _ftueInPrgress = false;
            EnterGamePlay();
        }

        #endregion

    }
}
