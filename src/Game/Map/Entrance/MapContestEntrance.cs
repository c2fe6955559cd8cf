/*
 * Handles the contest entrance on the map. On Enter it either loads the contest scene, when the
 * final stars are full, or spawns a not-enough-stars popup and highlights the NPC with the mask
 * camera. When the popup closes, it restores the NPC layer and camera and checks the stars again.
 * It then goes to the contest or reports the exit through the base class. It also listens for the
 * star bar's fill-full signal and, once the map tutorial step is done, plays the NPC invitation
 * pose and asks for its bubble.
 */
using ZenmeNia;
using Game.GLD;
using UnityEngine;

namespace Game.Map.Entrance
{
    public class MapContestEntrance : MapEntranceBase
    {
        [SerializeField]
        private RectTransform _popupUiPoint;
        /// <summary>
        /// Set only while the popup exists; OnExited destroys it and clears this reference.
        /// </summary>
        private MapContestNotEnoughStarPopup _popup;

        [Header("Map Camera Mask")]
        [SerializeField]
        private UnityEngine.Camera _maskCamera;
        [SerializeField]
        private Transform _npcPlayer;

        /// <summary>
        /// Resource path given to TallenorLoad.Instantiate to build the popup under _popupUiPoint.
        /// </summary>
        [SerializeField]
        string _popupAssetPath = "map/map_contest_notenough_star_popup";

        protected override void AddListeners()
        {
            base.AddListeners();
            ContestStarFillFullSignal.AddListener(OnContestStarFillFull);
        }

        protected override void RemoveListeners()
        {
            ContestStarFillFullSignal.RemoveListener(OnContestStarFillFull);
            base.RemoveListeners();
        }

        [Inject]
        public GLDControl GLDControl { get; set; }

        public override void Enter()
        {
            base.Enter();

            // Full final stars go straight to the contest with no popup; otherwise the popup's
            // OnClosed callback decides later.
            if (GLDControl.StylingUnit.IsFinalStarFull)
            {
                TallenorMainController.EnterScene(TallenorSceneID.Contest);
            }
            else
            {
                _popup = TallenorLoad.Instantiate<MapContestNotEnoughStarPopup>(_popupAssetPath, _popupUiPoint,
                    TallenorLoad.TransStayOption.Local);
                _popup.OnClosed = OnPanelClose;
                HighlightNpc();
            }
        }

        protected override void OnExited()
        {
            if (_popup != null)
            {
                Destroy(_popup.gameObject);
                _popup = null;
            }

            base.OnExited();
        }

        [Inject]
        public MapContestStarFillFullSignal ContestStarFillFullSignal { get; set; }

        [Inject]
        public MapEntranceShowNPCBubbleSignal EntranceShowNPCBubbleSignal { get; set; }
        
        void OnContestStarFillFull()
        {
            // Until the map tutorial step is completed the fill-full signal is ignored, so no pose
            // or bubble appears.
            if (!GLDControl.FTUEUnit.IsStepCompleted(GLDFTUEStepId.Map))
            {
                return;
            }
            
            PlayInvitationPose();
            EntranceShowNPCBubbleSignal.Dispatch(EntranceId);
        }

        void OnPanelClose()
        {
            NormalNpc();
            // The stars are read again at close time rather than reusing the result from Enter.
            if(GLDControl.StylingUnit.IsFinalStarFull)
            {
                TallenorMainController.EnterScene(TallenorSceneID.Contest);
            }
            else
            {
                // OnExited destroys the popup and, through the base, tells the entrance control to
                // leave this entrance.
                OnExited();
            }
        }

        private void HighlightNpc()
        {
            // HighlightNpc and NormalNpc undo each other: the NPC layer and the mask camera are
            // switched together.
            if (_npcPlayer != null)
            {
                _npcPlayer.SetSelfAndChildLayer(GameLayerID.NPC);
            }

            if (_maskCamera != null)
            {
                _maskCamera.gameObject.SetActive(true);
                // NormalNpc only deactivates the camera, so this field of view stays set.
                _maskCamera.fieldOfView = 30;
            }
        }

        private void NormalNpc()
        {
            if (_npcPlayer != null)
            {
                _npcPlayer.SetSelfAndChildLayer(GameLayerID.Default);
            }

            if (_maskCamera != null)
            {
                _maskCamera.gameObject.SetActive(false);
            }
        }
    }

}
