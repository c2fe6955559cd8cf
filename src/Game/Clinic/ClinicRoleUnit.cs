/*
 * Places the role under this unit while the clinic runs, swaps its Animator controller for the
 * clinic one, and hands the Animator to the pose switcher. Item, win and idle clips come from
 * config and play through the switcher. OnDestroy restores the original parent and controller,
 * re-enables Role.Animation and hides the role.
 */
using ZenmeNia;
using Game.AnimatorState;
using UnityEngine;

namespace Game.Clinic {
    public class ClinicRoleUnit : TabTale.GameView {
        [SerializeField]
        private Transform _roleParent;
        [SerializeField]
        private AnimatorIdlePoseSwitcher _animatorSwitcher;
        [SerializeField]
        private RuntimeAnimatorController _animatorController;

        private Transform _roleOriginalParent;
        private Animator _roleAnimator;
        private RuntimeAnimatorController _originalAnimatorController;

        [Inject]
        public ClinicConfigData ConfigData { get; set; }

        public TallenorRoleEntity Role { get; set; }

        /// <summary>
        /// Start relies on Role having been set by the creator before this point.
        /// </summary>
        protected override void Start() {
            base.Start();
            Init();
        }

        protected override void OnDestroy() {
            Clean();
            base.OnDestroy();
        }

        //////////////////////////////////////////////////////////// function

        private void Init() {
            _roleOriginalParent = Role.transform.parent;
            TallenorLoad.SetParent(Role, _roleParent, TallenorLoad.TransStayOption.Non);
            Role.gameObject.SetActive(true);

            InitAnimator();
        }

        private void Clean() {
            if (Role == null) {
                return;
            }

            CleanAnimator();
            
            if (_roleOriginalParent != null) {
                TallenorLoad.SetParent(Role, _roleOriginalParent, TallenorLoad.TransStayOption.Non);
            }
            Role.gameObject.SetActive(false);
            Role = null;
        }

        private void InitAnimator() {
            _roleAnimator = this.Role.GetComponentInChildren<Animator>(true);
            // Without an Animator, nothing is swapped, and CleanAnimator likewise does nothing.
            if (_roleAnimator == null) {
                // has no animator
                return;
            }

            // Role.Animation is disabled while the clinic controller drives the Animator, and it
            // is re-enabled in CleanAnimator.
            Role.Animation.enabled = false;
            _originalAnimatorController = _roleAnimator.runtimeAnimatorController;
            _roleAnimator.runtimeAnimatorController = _animatorController;
            _animatorSwitcher.TargetAnimator = _roleAnimator;
        }

        private void CleanAnimator() {
            if (_roleAnimator == null) {
                return;
            }

            _animatorSwitcher.TargetAnimator = null;
            _roleAnimator.runtimeAnimatorController = _originalAnimatorController;
            _roleAnimator = null;
            Role.Animation.enabled = true;
        }

        /// <summary>
        /// Returns 0 when the item has no animation data; ClinicControl then leaves item dragging
        /// off.
        /// </summary>
        public float PlayItemAnim(ClinicItemId itemId) {
            var animData = ConfigData.GetItemAnimData(itemId);
            if (animData == null) {
                return 0f;
            }
            return _animatorSwitcher.PlaySpecialClip(animData);
        }

        public void PlayWinAnim() {
            _animatorSwitcher.PlaySpecialClip(ConfigData.WinAnimData);
        }

        /// <summary>
        /// When idle is true, the pose is turned off and the idle clip plays; when it is false, the
        /// pose is only turned back on.
        /// </summary>
        public void ResetAnim(bool idle) {
            _animatorSwitcher.IsPoseEnabled = !idle;

            if (idle) {
                _animatorSwitcher.PlaySpecialClip(ConfigData.IdleAnimData);
            }
        }
    }
}
