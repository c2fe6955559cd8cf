using Game.GLD;
using Game.Intro;
using TabTale;
using UnityEngine.SceneManagement;
using ZenmeNia;

namespace Game.FTUE
{
    /// <summary>
    /// The cover page's first-time flow. It loads the intro over the cover page; once the intro is
    /// cleaned away the Intro step is done and the role select popup opens; when the popup closes
    /// on the chosen role the RoleSelect step is done and the flow ends. A start that arrives while
    /// the flow runs starts no second one.
    /// </summary>
    public class FTUECoverPageFlowControl : GameView
    {
        private bool _inProgress;

        [Inject]
        public GLDControl GLDControl { get; set; }

        [Inject]
        public FTUEStartSceneFlowSignal StartSceneFlowSignal { get; set; }

        [Inject]
        public FTUESceneFlowEndedSignal SceneFlowEndedSignal { get; set; }

        [Inject]
        public IntroCleanedSignal IntroCleanedSignal { get; set; }

        protected override void AddListeners()
        {
            base.AddListeners();
            StartSceneFlowSignal.AddListener(OnStartSceneFlow);
            IntroCleanedSignal.AddListener(OnIntroCleaned);
        }

        protected override void RemoveListeners()
        {
            StartSceneFlowSignal.RemoveListener(OnStartSceneFlow);
            IntroCleanedSignal.RemoveListener(OnIntroCleaned);
            base.RemoveListeners();
        }

        private void OnStartSceneFlow()
        {
            if (_inProgress)
            {
                return;
            }
            _inProgress = true;
            SceneManager.LoadScene("Intro", LoadSceneMode.Additive);
        }

        private void OnIntroCleaned()
        {
            if (!_inProgress)
            {
                return;
            }
            GLDControl.FTUEUnit.CompleteStep(GLDFTUEStepId.Intro);
            TallenorMainController.ShowPopup("RoleSelectPopup").onClose = OnRoleSelected;
        }

        private void OnRoleSelected()
        {
            GLDControl.FTUEUnit.CompleteStep(GLDFTUEStepId.RoleSelect);
            _inProgress = false;
            SceneFlowEndedSignal.Dispatch();
        }
    }
}
