/*
 * Drives an Animator through randomly chosen idle variants, now and then broken by a pose variant,
 * and can play a special clip loaded at runtime. Registration wraps the animator's controller in
 * an AnimatorOverrideController and subscribes to every AnimatorStateEventDispatcher on it. Each
 * exit of the idle state counts down a random repeat counter, and once it reaches zero a pose is
 * chosen. Leaving the pose redraws the counter. Each choice is written to the animator as an
 * integer style parameter and a bool pose parameter, and is broadcast through OnAnimStateSwitched.
 * Start prepares the state hashes, the first repeat count and the pose id generator, which the
 * exit handler relies on.
 */
using UnityEngine;

namespace Game.AnimatorState
{
    public class AnimatorIdlePoseSwitcher : MonoBehaviour
    {
        #region Inspector Fields

        [SerializeField]
        private Animator _targetAnimator;
        /// <summary>
        /// Name of the animator integer parameter that receives the chosen idle or pose variant
        /// index.
        /// </summary>
        [SerializeField]
        private string _styleParamName = "style";
        /// <summary>
        /// Name of the animator bool parameter, set true for a pose variant and false for an idle
        /// variant.
        /// </summary>
        [SerializeField]
        private string _poseParamName = "pose";

        // Idle state
        [Header("Idle")]
        [SerializeField]
        private string _idleStateName = "Base Layer.idle";
        /// <summary>
        /// Number of idle variants. SwitchIdleStyle picks an index from 0 to this value minus one,
        /// and does nothing when the value is zero or less.
        /// </summary>
        [SerializeField]
        private int _idleStateCount = 3;
        /// <summary>
        /// Bounds for the random number of idle loops before a pose. Random.Range with ints
        /// excludes the max, so 2 and 5 give 2, 3 or 4.
        /// </summary>
        [SerializeField]
        private int _idleRepeatCountMin = 2;
        [SerializeField]
        private int _idleRepeatCountMax = 5;

        // Pose state
        [Header("Pose")]
        [SerializeField]
        private bool _isPoseEnabled = true;
        [SerializeField]
        private string _poseStateName = "Base Layer.pose";
        /// <summary>
        /// Number of pose variants handed to the pose id generator. Zero or less turns poses off in
        /// ShouldShowPoseStyle.
        /// </summary>
        [SerializeField]
        private int _poseStateCount = 3;

        // Special state
        [Header("Special")]
        [SerializeField]
        private string _specialStateName = "Base Layer.special";
        /// <summary>
        /// Name of the controller clip that LoadSpecialClip replaces through the override
        /// controller, so the special state plays the loaded clip.
        /// </summary>
        [SerializeField]
        private string _specialOriginalClipName = "special";

        #endregion


        #region Mono Callback Functions

        /// <summary>
        /// Resolves the animator and hooks its exit events, then prepares the hashes, first repeat
        /// count and pose generator used when those events arrive.
        /// </summary>
        private void Start()
        {
            InitAnimator();
            InitIdleState();
            InitPoseState();
            InitSpecialState();
        }

        private void OnEnable()
        {
            // Unregistering first puts back the original controller and drops any override made
            // earlier, so the re-register wraps afresh. When the animator is set in the Inspector,
            // this runs before Start and does the registration, and the later call from
            // InitAnimator returns early.
            UnRegisterListener(_targetAnimator);
            RegisterListener(_targetAnimator);
        }

        private void OnDestroy()
        {
            CleanAnimator();
        }

        #endregion


        #region Target Animator

        /// <summary>
        /// Swapping the animator moves the listener: the old animator gets its original controller
        /// back and the new one is wrapped. A null value only unregisters.
        /// </summary>
        public Animator TargetAnimator
        {
            get => _targetAnimator;
            set
            {
                UnRegisterListener(_targetAnimator);
                _targetAnimator = value;
                RegisterListener(_targetAnimator);
            }
        }

        public string StyleParamName => _styleParamName;
        public string PoseParamName => _poseParamName;

        /// <summary>
        /// Returns early while already registered, so only one animator and one override are
        /// tracked at a time. A controller that already is an AnimatorOverrideController is used as
        /// is and is not destroyed on unregister. Any other controller gets a new override built on
        /// top of it.
        /// </summary>
        private void RegisterListener(Animator animator)
        {
            if (animator == null || _listeningAnimatorController != null)
            {
                return;
            }

            _originalAnimatorController = animator.runtimeAnimatorController;
            if (_originalAnimatorController == null)
            {
                return;
            }

            _listeningAnimatorController = _originalAnimatorController as AnimatorOverrideController;
            if (_listeningAnimatorController == null)
            {
                _listeningAnimatorController = new AnimatorOverrideController(_originalAnimatorController);
            }

            animator.runtimeAnimatorController = _listeningAnimatorController;
            var behaviours = animator.GetBehaviours<AnimatorStateEventDispatcher>();
            foreach (var behaviour in behaviours)
            {
                behaviour.OnAnimatorStateExit += OnAnimatorStateExit;
            }
        }

        private void UnRegisterListener(Animator animator)
        {
            if (animator == null || _listeningAnimatorController == null)
            {
                return;
            }

            // Subscriptions are removed from the behaviours on the animator before its controller
            // is changed back.
            var behaviours = animator.GetBehaviours<AnimatorStateEventDispatcher>();
            foreach (var behaviour in behaviours)
            {
                behaviour.OnAnimatorStateExit -= OnAnimatorStateExit;
            }

            // The original controller is put back before the override is destroyed, so the
            // animator never points at a destroyed controller. Only an override created here is
            // destroyed, and the special clip loaded into it goes with it.
            animator.runtimeAnimatorController = _originalAnimatorController;
            if (_listeningAnimatorController != _originalAnimatorController)
            {
                Destroy(_listeningAnimatorController);
                // PlayCurrSpecialClip returns 0 from now on, until LoadSpecialClip runs again.
                _currSpecialClipLength = 0;
            }

            _listeningAnimatorController = null;
            _originalAnimatorController = null;
        }

        /// <summary>
        /// Without an assigned animator, the first Animator on this object or its children is used,
        /// and the setter registers it. The explicit RegisterListener retries for an Inspector-set
        /// animator whose registration did not happen in OnEnable, for instance because it had no
        /// controller then.
        /// </summary>
        private void InitAnimator()
        {
            if (TargetAnimator == null)
            {
                TargetAnimator = GetComponentInChildren<Animator>();
            }

            RegisterListener(_targetAnimator);
        }

        private void CleanAnimator()
        {
            // Setting TargetAnimator to null runs the setter's unregister, which restores the
            // original controller and destroys the override this component created.
            TargetAnimator = null;
        }

        /// <summary>
        /// Only exits of the idle or pose state of the tracked animator trigger a switch. Example
        /// with a repeat count of 3 and poses enabled: three idle exits bring the count to 0, so
        /// the third exit picks a pose. When the pose exits, the count is redrawn and, being above
        /// zero, an idle variant follows.
        /// </summary>
        private void OnAnimatorStateExit(Animator animator, int stateHash)
        {
            if (animator != _targetAnimator)
            {
                return;
            }

            if (stateHash == _idleStateHash)
            {
                _idleRepeatCount--;
            }
            else if (stateHash == _poseStateHash)
            {
                ResetIdleRepeatCount();
            }
            else
            {
                return;
            }

            if (ShouldShowPoseStyle)
            {
                SwitchPoseStyle();
            }
            else
            {
                SwitchIdleStyle();
            }
        }

        #endregion


        #region Idle State

        /// <summary>
        /// Hashed with Animator.StringToHash and compared with the dispatcher's fullPathHash, so
        /// the name needs its layer prefix, as in "Base Layer.idle". The setter rehashes at once,
        /// so a runtime rename applies to the next exit.
        /// </summary>
        public string IdleStateName
        {
            get => _idleStateName;
            set
            {
                _idleStateName = value;
                _idleStateHash = Animator.StringToHash(_idleStateName);
            }
        }

        public int IdleStateCount
        {
            get => _idleStateCount;
            set => _idleStateCount = value;
        }

        public int IdleRepeatCountMin
        {
            get => _idleRepeatCountMin;
            set => _idleRepeatCountMin = value;
        }
        public int IdleRepeatCountMax
        {
            get => _idleRepeatCountMax;
            set => _idleRepeatCountMax = value;
        }

        /// <summary>
        /// A hash of zero means the setter was never used, so the Inspector name is hashed here.
        /// </summary>
        private void InitIdleState()
        {
            if (_idleStateHash == 0)
            {
                _idleStateHash = Animator.StringToHash(_idleStateName);
            }

            ResetIdleRepeatCount();
        }

        private void ResetIdleRepeatCount()
        {
            _idleRepeatCount = Random.Range(_idleRepeatCountMin, _idleRepeatCountMax);
        }

        /// <summary>
        /// Example: with 3 variants the style is 0, 1 or 2, and the pose flag is cleared.
        /// </summary>
        private void SwitchIdleStyle()
        {
            if (_idleStateCount <= 0)
            {
                return;
            }

            int styleId = Random.Range(0, _idleStateCount);
            _targetAnimator.SetInteger(_styleParamName, styleId);
            _targetAnimator.SetBool(_poseParamName, false);
            OnAnimStateSwitched?.Invoke(styleId, false);
        }

        #endregion


        #region Pose State

        public bool IsPoseEnabled
        {
            get => _isPoseEnabled;
            set => _isPoseEnabled = value;
        }

        public string PoseStateName
        {
            get => _poseStateName;
            set
            {
                _poseStateName = value;
                _poseStateHash = Animator.StringToHash(_poseStateName);
            }
        }

        public int PoseStateCount
        {
            get => _poseStateCount;
            set => _poseStateCount = value;
        }

        /// <summary>
        /// The generator is built once with the count at Start time, so later changes to
        /// PoseStateCount do not reach it.
        /// </summary>
        private void InitPoseState()
        {
            if (_poseStateHash == 0)
            {
                _poseStateHash = Animator.StringToHash(_poseStateName);
            }

            _poseStyleGenerator = new ZenmeNia.TallenorRandomIdGenerator(_poseStateCount);
        }

        /// <summary>
        /// True only when poses are on, there is at least one pose variant, and the idle countdown
        /// is at zero or below.
        /// </summary>
        private bool ShouldShowPoseStyle => _isPoseEnabled && _poseStateCount > 0 && _idleRepeatCount <= 0;

        private void SwitchPoseStyle()
        {
            int styleId = _poseStyleGenerator.RandomId;
            _targetAnimator.SetInteger(_styleParamName, styleId);
            _targetAnimator.SetBool(_poseParamName, true);
            OnAnimStateSwitched?.Invoke(styleId, true);
        }

        #endregion


        #region Special State

        /// <summary>
        /// Full path name of the state that PlayCurrSpecialClip jumps to. Its hash is refreshed on
        /// set, like the other state names.
        /// </summary>
        public string SpecialStateName
        {
            get => _specialStateName;
            set
            {
                _specialStateName = value;
                _specialStateHash = Animator.StringToHash(_specialStateName);
            }
        }

        public string SpecialOriginalClipName
        {
            get => _specialOriginalClipName;
            set => _specialOriginalClipName = value;
        }

        public float CurrSpecialClipLength => _currSpecialClipLength;

        private void InitSpecialState()
        {
            if (_specialStateHash == 0)
            {
                _specialStateHash = Animator.StringToHash(_specialStateName);
            }
        }

        /// <summary>
        /// Returns the clip length in seconds when the clip is found and started, or 0 when loading
        /// fails, so callers can time the special animation.
        /// </summary>
        public float PlaySpecialClip(AnimatorSpecialAnimData animData)
        {
            if (!LoadSpecialClip(animData))
            {
                return 0f;
            }

            return PlayCurrSpecialClip();
        }

        /// <summary>
        /// A length of 0 means nothing is loaded, which includes the case after the override was
        /// destroyed on unregister. Otherwise the special state restarts on layer 0 from normalized
        /// time 0.
        /// </summary>
        public float PlayCurrSpecialClip()
        {
            if (_currSpecialClipLength <= 0f)
            {
                return 0;
            }

            TargetAnimator.Play(_specialStateHash, 0, 0f);
            return _currSpecialClipLength;
        }

        /// <summary>
        /// Loads every AnimationClip under the Resources path and takes the first one whose name
        /// matches exactly. That clip replaces the one named by SpecialOriginalClipName in the
        /// override, and its length is recorded. Returns false, keeping the previous clip, when
        /// nothing matches.
        /// </summary>
        public bool LoadSpecialClip(AnimatorSpecialAnimData animData)
        {
            var clips = Resources.LoadAll<AnimationClip>(animData.AssetPath);
            foreach (var clip in clips)
            {
                if (clip.name != animData.ClipName)
                {
                    continue;
                }

                _listeningAnimatorController[_specialOriginalClipName] = clip;
                _currSpecialClipLength = clip.length;
                return true;
            }

            return false;
        }

        #endregion


        /// <summary>
        /// Override installed on the target animator while registered. Null means not registered,
        /// which both RegisterListener and UnRegisterListener test.
        /// </summary>
        private AnimatorOverrideController _listeningAnimatorController;
        /// <summary>
        /// Controller found on the animator at registration, restored on unregister.
        /// </summary>
        private RuntimeAnimatorController _originalAnimatorController;

        /// <summary>
        /// Raised after each switch with the chosen style index and whether it is a pose.
        /// </summary>
        public System.Action<int, bool> OnAnimStateSwitched;

        private int _idleStateHash = 0;
        /// <summary>
        /// Idle exits left before a pose is due.
        /// </summary>
        private int _idleRepeatCount = 0;
        private int _poseStateHash = 0;
        private ZenmeNia.TallenorRandomIdGenerator _poseStyleGenerator;

        [SerializeField]
        private float _currSpecialClipLength = 0;
        private int _specialStateHash = 0;
    }

    /// <summary>
    /// Names a special clip by its Resources folder path and exact clip name, as read by
    /// LoadSpecialClip.
    /// </summary>
    [System.Serializable]
    public class AnimatorSpecialAnimData
    {
        public string ClipName = string.Empty;
        public string AssetPath = string.Empty;

        public override string ToString()
        {
            return string.Format("ClipName: {0}, AssetPath: {1}", ClipName, AssetPath);
        }
    }
}
