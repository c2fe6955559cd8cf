using Game.Common;
using Game.GLD;
using Game.Map.Entrance;
using TabTale;

namespace Game.FTUE
{
    /// <summary>
    /// The map's first-time flows. The scene flow puts the tap hint on the entrance of the first
    /// map step not yet done (Dressup, then Photo, then Contest) and ends; the hint goes when an
    /// entrance is entered. The end show has no first-time step of its own, so its flow ends at once.
    /// </summary>
    public class FTUEMapFlowControl : GameView
    {
        private static readonly GLDFTUEStepId[] s_StepIds = { GLDFTUEStepId.Dressup, GLDFTUEStepId.Photo, GLDFTUEStepId.Contest };
        private static readonly MapEntranceId[] s_EntranceIds = { MapEntranceId.Dressup, MapEntranceId.Photo, MapEntranceId.Contest };

        private SimpleClickGuide _guide;

        [Inject]
        public GLDControl GLDControl { get; set; }

        [Inject]
        public MapEntranceControlModule EntranceControlModule { get; set; }

        [Inject]
        public FTUEStartSceneFlowSignal StartSceneFlowSignal { get; set; }

        [Inject]
        public FTUESceneFlowEndedSignal SceneFlowEndedSignal { get; set; }

        [Inject]
        public FTUEStartEndShowFlowSignal StartEndShowFlowSignal { get; set; }

        [Inject]
        public FTUEEndShowFlowEndedSignal EndShowFlowEndedSignal { get; set; }

        [Inject]
        public MapEntranceWillEnterSignal EntranceWillEnterSignal { get; set; }

        protected override void AddListeners()
        {
            base.AddListeners();
            StartSceneFlowSignal.AddListener(OnStartSceneFlow);
            StartEndShowFlowSignal.AddListener(OnStartEndShowFlow);
            EntranceWillEnterSignal.AddListener(OnEntranceWillEnter);
        }

        protected override void RemoveListeners()
        {
            StartSceneFlowSignal.RemoveListener(OnStartSceneFlow);
            StartEndShowFlowSignal.RemoveListener(OnStartEndShowFlow);
            EntranceWillEnterSignal.RemoveListener(OnEntranceWillEnter);
            base.RemoveListeners();
        }

        private void OnStartSceneFlow()
        {
            for (int i = 0; i < s_StepIds.Length; i++)
            {
                if (!GLDControl.FTUEUnit.IsStepCompleted(s_StepIds[i]))
                {
                    _guide = SimpleClickGuide.Create(EntranceControlModule.Control.GetEntrance(s_EntranceIds[i]).NPC.transform);
                    _guide.Show();
                    break;
                }
            }
            SceneFlowEndedSignal.Dispatch();
        }

        private void OnStartEndShowFlow()
        {
            EndShowFlowEndedSignal.Dispatch();
        }

        private void OnEntranceWillEnter(MapEntranceId entranceId)
        {
            if (_guide != null)
            {
                _guide.Hide();
            }
        }
    }
}
