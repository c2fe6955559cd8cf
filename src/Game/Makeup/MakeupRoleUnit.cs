/*
 * Drives the role model on the makeup screen. On Start it moves the assigned role under
 * _roleParent, activates it and swaps its animator controller for "makeup_animator"; on destroy it
 * restores the saved parent and controller and hides the role. Item clicks play a pose chosen by
 * category, blocked by _isPlaying until the clip length plus half a second has passed. Category
 * clicks tween the camera between its starting face framing and a fixed nail framing, raising or
 * lowering the hand. Drags spin the role about Y, except in nail mode or when the drag began over
 * UI.
 */
using ZenmeNia;
using TabTale;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Game.Makeup
{
    public class MakeupRoleUnit : GameView
    {
        [Inject]
        public MakeupItemClickSignal makeupItemClickSignal { get; set; }
        [Inject]
        public MakeupCategoryClickSignal makeupCategoryClickSignal { get; set; }
        [Inject]
        public DragGestureSignal dragGestureSignal { get; set; }

        public TallenorRoleEntity CurRole;
        private MakeupAnimationData _makeupAniData;
        public MakeupModule makeupModule;
        private Vector3 _originCameraPos;
        /// <summary>
        /// Camera position and X angle are captured in InitData before any tween, so returning to
        /// the Hair tab can restore the starting framing.
        /// </summary>
        private float _originCameraRotationX;

        [SerializeField]
        private Transform _roleParent;
        private Transform _roleOriginalParent;
        private Animator _animator;
        private RuntimeAnimatorController _originalController;
        private string _targetAniName;
        private float _animLenth;
        private bool _isPlaying;
        /// <summary>
        /// True while the hand is raised for nail tabs; it keeps the hand-up and hand-down clips
        /// from replaying when moving between tabs of the same group.
        /// </summary>
        private bool _isFromNail;
        private bool _isUguiTouched;
        private bool _canRotateRole = true;

        protected override void Start()
        {
            base.Start();
            Init();
        }

        protected override void OnDestroy()
        {
            Clean();
            base.OnDestroy();
        }

        protected override void AddListeners()
        {
            base.AddListeners();
            makeupItemClickSignal.AddListener(PlayCharacterAnimation);
            makeupCategoryClickSignal.AddListener(OnCategoryClick);
            dragGestureSignal.AddListener(OnSceneDrag);
        }

        protected override void RemoveListeners()
        {
            makeupItemClickSignal.RemoveListener(PlayCharacterAnimation);
            makeupCategoryClickSignal.RemoveListener(OnCategoryClick);
            dragGestureSignal.RemoveListener(OnSceneDrag);
            base.RemoveListeners();
        }

        private void Init()
        {
            InitData();
            InitCharacter();
        }

        /// <summary>
        /// Reads makeupModule.CameraPoint, so makeupModule and CurRole must be assigned before
        /// Start.
        /// </summary>
        private void InitData()
        {
            _makeupAniData = new MakeupAnimationData();
            _originCameraPos = makeupModule.CameraPoint.position;
            _originCameraRotationX = makeupModule.CameraPoint.eulerAngles.x;
        }

        private void InitCharacter()
        {
            // Saved before reparenting so Clean can put the role back where it was.
            _roleOriginalParent = CurRole.transform.parent;
            CurRole.SetParent(_roleParent);
            CurRole.gameObject.SetActive(true);
            InitAnimator();
        }

        /// <summary>
        /// Without an Animator, the controller swap and the standby pose are skipped and _animator
        /// stays null, which also makes CleanAnimator do nothing.
        /// </summary>
        private void InitAnimator()
        {
            _animator = CurRole.GetComponentInChildren<Animator>(true);
            if (_animator == null)
            {
                return;
            }
            _originalController = _animator.runtimeAnimatorController;
            CurRole.Animation.SetAnimatorController("makeup_animator");
            CurRole.Animation.SetAnimationData(_makeupAniData);
            CurRole.Animation.SetCrossEnable(true);
            CurRole.Animation.Play("girl_face_standby");
            CurRole.Animation.SetAutoSwithEnable(true);
        }

        private void CleanAnimator()
        {
            if (_animator == null)
            {
                return;
            }
            _animator.runtimeAnimatorController = _originalController;
        }

        /// <summary>
        /// Setting CurRole to null at the end makes any later call return at the first check.
        /// </summary>
        private void Clean()
        {
            if (CurRole == null)
            {
                return;
            }

            CleanAnimator();
            if (_roleOriginalParent!=null)
            {
                CurRole.SetParent(_roleOriginalParent);
            }
            CurRole.gameObject.SetActive(false);
            CurRole = null;
        }

        /// <summary>
        /// Holds _isPlaying true for the clip length plus 0.5 s; a 2 s clip blocks new poses for
        /// 2.5 s.
        /// </summary>
        private IEnumerator DelayPlayNext(float time = 0)
        {
            _isPlaying = true;
            yield return new WaitForSeconds(time + 0.5f);
            _isPlaying = false;
        }

        public void PlayCharacterAnimation(MakeupRoleItemData itemData)
        {
            // Turns the role back to face the camera on every item click, even when a pose is
            // still blocking.
            RoleFaceToCamera();
            if (_isPlaying)
            {
                return;
            }
            switch (itemData.category)
            {
                case GameMakeupCategory.Hair: _targetAniName = "girl_face_see"; break;
                case GameMakeupCategory.Lipstick:
                case GameMakeupCategory.Painting: _targetAniName = "girl_face_look"; break;
                case GameMakeupCategory.Eyelash:
                case GameMakeupCategory.Eyeshadow: _targetAniName = "girl_face_sing"; break;
                // Nail categories and any other category get null, which PlayPose ignores.
                default: _targetAniName = null; break;
            }
            PlayPose(_targetAniName);
        }

        private void PlayPose(string animName)
        {
            if (animName == null)
            {
                return;
            }
            // A pose that is already playing is not restarted, and no new block period begins.
            if (CurRole.Animation._CurPlayingClip.name == animName)
            {
                return;
            }
            CurRole.Animation.Play(animName);
            _makeupAniData.HavePlayedPoseData();
            _animLenth = CurRole.Animation._CurPlayingClip.length;
            StartCoroutine(DelayPlayNext(_animLenth));
        }

        private void OnCategoryClick(MakeupCategoryButton button)
        {
            switch (button.CategoryData.Category)
            {
                case GameMakeupCategory.Hair:
                    // The hand-down clip and the camera tilt restore run only when leaving a nail
                    // tab; the position tween runs on every Hair click.
                    if (_isFromNail)
                    {
                        CurRole.Animation.Play("nail_handdown");
                        _isFromNail = false;
                        LeanTween.rotateX(makeupModule.CameraPoint.gameObject, _originCameraRotationX, 0.8f);
                    }
                    _canRotateRole = true;
                    _makeupAniData.HavePlayedPoseData();
                    CurRole.Animation.SetAutoSwithEnable(true);
                    LeanTween.move(makeupModule.CameraPoint.gameObject, _originCameraPos, 0.8f);
                    break;
                case GameMakeupCategory.NailShape:
                case GameMakeupCategory.NailColor:
                case GameMakeupCategory.NailSticker:
                    if (!_isFromNail)
                    {
                        CurRole.Animation.Play("nail_handup");
                        _isFromNail = true;
                    }
                    RoleFaceToCamera();
                    _canRotateRole = false;
                    CurRole.Animation.SetAutoSwithEnable(false);
                    // Fixed nail framing position, reached over 0.8 s together with a tilt to 1
                    // degree on X.
                    LeanTween.move(makeupModule.CameraPoint.gameObject, new Vector3(-1.02f, 0.8262f, 2.605f), 0.8f);
                    LeanTween.rotateX(makeupModule.CameraPoint.gameObject, 1f, 0.8f);
                    break;
                default: break;
            }
        }

        private void OnSceneDrag(DragGesture pDragGesture)
        {
            switch (pDragGesture.Phase)
            {
                case ContinuousGesturePhase.Started:
                    // Decided once at drag start, so a drag begun on UI never turns the role, even
                    // after it leaves the UI.
                    _isUguiTouched = IsUITouched;
                    break;
                case ContinuousGesturePhase.Updated:
                    if (!_isUguiTouched && _canRotateRole)
                    {
                        // Half a degree of yaw per unit of horizontal drag, with the sign flipped:
                        // a DeltaMove.x of 40 turns the role by -20 degrees.
                        CurRole.transform.Rotate(0, -pDragGesture.DeltaMove.x * 0.5f, 0);
                    }
                    break;
                case ContinuousGesturePhase.Ended:
                    _isUguiTouched = false;
                    break;
                default: break;
            }
        }

        void RoleFaceToCamera()
        {
            LeanTween.rotateLocal(CurRole.gameObject, Vector3.zero, 0.5f);
        }

        public bool IsUITouched
        {
            get
            {
                // On mobile the pointer check uses the first touch's finger id; elsewhere the
                // parameterless call checks the mouse pointer.
                if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
                {
                    return EventSystem.current.IsPointerOverGameObject(Input.GetTouch(0).fingerId);
                }
                else
                {
                    return EventSystem.current.IsPointerOverGameObject();
                }
            }
        }
    }
}
