/*
 * Floats a clickable bubble over an entrance NPC by mapping a point near the NPC's head from the
 * main camera into the UI camera every LateUpdate. The bubble opens for an entrance on the show
 * signal, which freezes the idle timer until the hide signal. It also opens on its own timer,
 * which runs after an entrance is exited or a replay returns and stops when an entrance is about
 * to be entered. Opening highlights the NPC, closing removes the highlight, and a click dispatches
 * the hit signal for the current entrance.
 */
using ZenmeNia;
using TabTale;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Game.Map.Entrance
{
    public class MapEntranceNPCBubble : GameView, IPointerClickHandler
    {
        [SerializeField] private TallenorTweenShowOrHide _entity;
        /// <summary>
        /// Bone path searched below the NPC's main animator; when it exists the bubble anchors to
        /// that bone.
        /// </summary>
        [SerializeField] private string _showFollowBonePath = "Bip001/Bip001 Pelvis/Bip001 Spine/Bip001 Spine1/Bip001 Spine2/Bip001 Neck/Bip001 Neck1/Bip001 Head";
        /// <summary>
        /// Applied along the main camera's axes in UpdateShowUIPos, so x shifts along the camera's
        /// right and y along its up, whichever way the NPC faces.
        /// </summary>
        [SerializeField] private Vector3 _showFollowBoneOffset = new Vector3(0.15f, 0.1f, 0f);
        [SerializeField] private MapEntranceId[] _idleEntranceIds = new MapEntranceId[]
        {
            MapEntranceId.Dressup, MapEntranceId.Makeup, MapEntranceId.Hair, MapEntranceId.Clinic, MapEntranceId.Photo,
        };
        [SerializeField] private float _idleShowTime = 5f;
        [SerializeField] private Vector2 _idleShowIntervalRange = new Vector2(4f, 6f);

        protected override void AddListeners()
        {
            base.AddListeners();

            EntranceShowNPCBubbleSignal.AddListener(OnEntranceShowNPCBubble);
            EntranceHideNPCBubbleSignal.AddListener(OnEntranceHideNPCBubble);
            EntranceExitedSignal.AddListener(OnEntranceExited);
            EntranceWillEnterSignal.AddListener(OnEntranceWillEnter);
            ReturnedFromReplaySignal.AddListener(OnReturnedFromReplay);
        }
        
        protected override void RemoveListeners()
        {
            EntranceShowNPCBubbleSignal.RemoveListener(OnEntranceShowNPCBubble);
            EntranceHideNPCBubbleSignal.RemoveListener(OnEntranceHideNPCBubble);
            EntranceExitedSignal.RemoveListener(OnEntranceExited);
            EntranceWillEnterSignal.RemoveListener(OnEntranceWillEnter);
            ReturnedFromReplaySignal.RemoveListener(OnReturnedFromReplay);

            base.RemoveListeners();
        }

        /// <summary>
        /// Runs after animation has moved the bones for the frame, so the bubble follows the
        /// current pose.
        /// </summary>
        private void LateUpdate()
        {
            IdleShowUpdate();
        }

        private void ShowEntity()
        {
            _entity.Show();
        }

        private void HideEntity()
        {
            _entity.Hide();
        }

        private bool IsEntityHided { get { return _entity.IsHided; } }

        [Inject] public MapEntranceShowNPCBubbleSignal EntranceShowNPCBubbleSignal { get; set; }
        [Inject] public MapEntranceHideNPCBubbleSignal EntranceHideNPCBubbleSignal { get; set; }
        [Inject] public MapEntranceHittedSignal EntranceHittedSignal { get; set; }
        [Inject] public MapEntranceControlModule EntranceControlModule { get; set; }
        private void OnEntranceShowNPCBubble(MapEntranceId entranceId)
        {
            _isSpecialShowing = true;

            ShowNPCBubble(entranceId);
        }
        private void OnEntranceHideNPCBubble()
        {
            _isSpecialShowing = false;

            HideNPCBubble();
        }

        private Camera _mainCamera;
        public Camera MainCamera
        {
            get
            {
                if (_mainCamera == null)
                {
                    _mainCamera = TallenorMainController.MainCamera;
                }
                return _mainCamera;
            }
        }

        private Camera _uiCamera;
        public Camera UICamera
        {
            get
            {
                if (_uiCamera == null)
                {
                    _uiCamera = GetComponentInParent<Camera>();
                }
                return _uiCamera;
            }
        }

        private MapEntranceBase _currEntrance;
        private Transform _showFollowTrans;
        private Vector3 _showFollowOffset;
        /// <summary>
        /// An unknown entrance returns before anything changes, leaving any current bubble in
        /// place. Otherwise the old bubble closes first so its NPC loses the highlight. The anchor
        /// is set before the position is computed, and the position before the show tween, so the
        /// bubble starts over the new NPC.
        /// </summary>
        private void ShowNPCBubble(MapEntranceId entranceId)
        {
            var entrance = EntranceControlModule.Control.GetEntrance(entranceId);
            if (entrance == null)
            {
                return;
            }

            HideNPCBubble();

            _currEntrance = entrance;
            InitShowFollow();
            _currEntrance.NPC.EnableHighlight(true);
            UpdateShowUIPos();
            ShowEntity();

            TallenorAudio.PlaySound("button_click_14", false);
        }

        private void InitShowFollow()
        {
            if (_currEntrance == null)
            {
                return;
            }

            // Find takes a slash-separated path relative to the main animator's transform, not a
            // name searched at any depth.
            var customBone = _currEntrance.NPC.MainAnimator.transform.Find(_showFollowBonePath);
            if (customBone != null)
            {
                _showFollowTrans = customBone;
                _showFollowOffset = _showFollowBoneOffset;
            }
            else
            {
                _showFollowTrans = _currEntrance.NPC.transform;
                _showFollowOffset = _currEntrance.NPC.CenterPos;
                // Moves the anchor from the collider centre to its top edge, shifted right by the
                // bone offset's x, then stores its offset from the character in the main camera's
                // space, which UpdateShowUIPos turns it back from.
                _showFollowOffset.y += _currEntrance.NPC.Height / 2f;
                _showFollowOffset.x += _showFollowBoneOffset.x;
                _showFollowOffset = MainCamera.transform.InverseTransformPoint(_showFollowOffset) - MainCamera.transform.InverseTransformPoint(_showFollowTrans.position);
            }
        }

        private void HideNPCBubble()
        {
            if (_currEntrance == null)
            {
                return;
            }

            _currEntrance.NPC.EnableHighlight(false);
            HideEntity();

            _currEntrance = null;
        }

        /// <summary>
        /// Turns the stored camera-space offset back into a world vector and adds it to the follow
        /// target's current position. It then maps that point from the main camera into the UI
        /// camera; z keeps this object's own value, so only x and y move.
        /// </summary>
        private void UpdateShowUIPos()
        {
            var offset = MainCamera.transform.TransformVector(_showFollowOffset);
            var pos = TallenorRay.ConvertCameraPos(_showFollowTrans.position + offset, MainCamera, UICamera);
            pos.z = transform.position.z;
            transform.position = pos;
        }

        void IPointerClickHandler.OnPointerClick(PointerEventData eventData)
        {
            if (_currEntrance == null)
            {
                return;
            }
            
            TallenorAudio.PlaySound("button_click_14", false);
            EntranceHittedSignal.Dispatch(_currEntrance.EntranceId);
        }

        #region Idle Showing

        [Inject] public MapEntranceExitedSignal EntranceExitedSignal { get; set; }
        [Inject] public MapEntranceWillEnterSignal EntranceWillEnterSignal { get; set; }
        [Inject] public MapSceneReturnedFromReplaySignal ReturnedFromReplaySignal { get; set; }

        private bool _idleShowEnabled;
        private float _idleRemainingTime;
        private bool _isIdleShowing;
        private void OnEntranceExited(MapEntranceId entranceId)
        {
            EnableIdleShow();
        }

        private void OnEntranceWillEnter(MapEntranceId entranceId)
        {
            DisableIdleShow();
        }
        private void OnReturnedFromReplay()
        {
            EnableIdleShow();
        }

        /// <summary>
        /// Each time idle showing is enabled, the first bubble waits a freshly drawn interval, 4 to
        /// 6 seconds by default, counted from now.
        /// </summary>
        private void EnableIdleShow()
        {
            _idleShowEnabled = true;
            ResetIdleInterval();
        }

        /// <summary>
        /// Closes whatever bubble is open, including one opened by the show signal, before
        /// switching off; _isSpecialShowing is left unchanged.
        /// </summary>
        private void DisableIdleShow()
        {
            IdleShowEnd();
            _idleShowEnabled = false;
        }

        /// <summary>
        /// While set by the show signal, IdleShowUpdate stops counting, so that bubble stays until
        /// the hide signal. The idle timer then resumes with whatever time it had left.
        /// </summary>
        private bool _isSpecialShowing;
        private void IdleShowStart()
        {
            _idleRemainingTime = _idleShowTime;
            _isIdleShowing = true;

            // Random.Range with integers excludes the upper bound, so any index from 0 to Length -
            // 1 can be picked.
            var entranceId = _idleEntranceIds[Random.Range(0, _idleEntranceIds.Length)];
            ShowNPCBubble(entranceId);
        }

        private void IdleShowEnd()
        {
            _isIdleShowing = false;
            ResetIdleInterval();

            HideNPCBubble();
        }

        /// <summary>
        /// Position tracking runs whenever the bubble is visible, whatever the idle state. With the
        /// defaults the timer alternates: it waits 4 to 6 s, IdleShowStart sets 5 s of showing,
        /// then IdleShowEnd hides the bubble and draws a new wait. A tick that reaches zero only
        /// switches phase, and the new countdown starts next frame.
        /// </summary>
        private void IdleShowUpdate()
        {
            if (!IsEntityHided)
            {
                UpdateShowUIPos();
            }

            if (!_idleShowEnabled || _isSpecialShowing)
            {
                return;
            }

            if (_idleRemainingTime > 0f)
            {
                _idleRemainingTime -= Time.deltaTime;
                return;
            }

            if (!_isIdleShowing)
            {
                IdleShowStart();
            }
            else
            {
                IdleShowEnd();
            }
        }

        private void ResetIdleInterval()
        {
            _idleRemainingTime = Random.Range(_idleShowIntervalRange.x, _idleShowIntervalRange.y);
        }

        #endregion
    }
}
