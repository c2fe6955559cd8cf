/*
 * Drives an entrance NPC's animation, highlight and sound. On registration it hooks the main
 * animator up to an idle-pose switcher, prepares outline highlighting and looks up the NPC's
 * sounds by animator name. Each idle-state switch reported by the switcher either counts toward
 * the invitation loop or, outside it, plays matching pose audio and copies style and pose to an
 * optional prop animator. PlayInvitationPose and StopInvitationPose toggle that loop. The
 * colliders give callers a centre and a height.
 */
using ZenmeNia;
using TabTale;
using UnityEngine;

namespace Game.Map.Entrance
{
    public class MapEntranceNPC : GameView
    {
        [SerializeField] private Animator _mainAnimator;
        public Animator MainAnimator { get { return _mainAnimator; } }
        [SerializeField] private Animator _propAnimator;
        [SerializeField] private RuntimeAnimatorController _mainAnimatorController;
        [SerializeField] private RuntimeAnimatorController _propAnimatorController;
        protected override void OnRegister()
        {
            base.OnRegister();

            InitAnimator();
            InitHighlight();
            InitAudioData();
        }

        private Game.AnimatorState.AnimatorIdlePoseSwitcher _animSwitcher;
        private void InitAnimator()
        {
            // Without an AnimatorIdlePoseSwitcher on this object the method stops here. The
            // serialized controllers are not applied and no switch callback is wired, so no style
            // audio plays and EnableIdlePose does nothing.
            _animSwitcher = GetComponent<Game.AnimatorState.AnimatorIdlePoseSwitcher>();
            if (_animSwitcher == null)
            {
                return;
            }
            
            _mainAnimator.runtimeAnimatorController = _mainAnimatorController;
            UpdateSmrsWhenOffScreen(_mainAnimator);
            if (_propAnimator != null)
            {
                _propAnimator.runtimeAnimatorController = _propAnimatorController;
                UpdateSmrsWhenOffScreen(_propAnimator);
            }

            _animSwitcher.OnAnimStateSwitched = OnMainAnimStateSwitched;
            _animSwitcher.TargetAnimator = _mainAnimator;
        }

        /// <summary>
        /// Makes every skinned mesh under the animator keep updating while off screen, so its
        /// bounds follow the animated pose.
        /// </summary>
        private void UpdateSmrsWhenOffScreen(Animator animator)
        {
            var smrs = animator.GetComponentsInChildren<SkinnedMeshRenderer>();
            foreach (var smr in smrs)
            {
                smr.updateWhenOffscreen = true;
            }
        }

        /// <summary>
        /// Receives the new style index and whether it is a pose rather than plain idle. During the
        /// invitation loop a switch only counts down, with no audio or prop sync.
        /// </summary>
        private void OnMainAnimStateSwitched(int style, bool pose)
        {
            if (IdleSwitchInInvitation())
            {
                return;
            }

            PlayStyleAudio(style, pose);
            SwitchPropAnimState(style, pose);
        }

        public void EnableIdlePose(bool enable)
        {
            if (_animSwitcher == null)
            {
                return;
            }

            _animSwitcher.IsPoseEnabled = enable;
        }

        /// <summary>
        /// Uses the switcher's own parameter names, so the prop controller must declare the same
        /// integer and bool parameters as the main one.
        /// </summary>
        private void SwitchPropAnimState(int style, bool pose)
        {
            if (_propAnimator == null)
            {
                return;
            }
            
            _propAnimator.SetInteger(_animSwitcher.StyleParamName, style);
            _propAnimator.SetBool(_animSwitcher.PoseParamName, pose);
        }

        /// <summary>
        /// Number of idle switches to let pass before each invitation replay; at 1, every switch
        /// replays it.
        /// </summary>
        private int _invitationIdleCount = 1;
        private bool _isInvitationPlaying;
        private int _invitationIdleRemainingCount;
        /// <summary>
        /// Calls made while the loop runs are ignored. The first call plays the invitation at once
        /// rather than waiting for a switch.
        /// </summary>
        public void PlayInvitationPose()
        {
            if (_isInvitationPlaying)
            {
                return;
            }

            _isInvitationPlaying = true;
            PlayNextInvitationPose();
        }

        /// <summary>
        /// Only clears the flag: a clip already started keeps playing, and the next switch goes
        /// back to style audio and prop sync.
        /// </summary>
        public void StopInvitationPose()
        {
            if (!_isInvitationPlaying)
            {
                return;
            }
            _isInvitationPlaying = false;
        }

        /// <summary>
        /// Trace with _invitationIdleCount 1: PlayNextInvitationPose sets the remaining count to 1,
        /// and the next switch lowers it to 0. That switch replays the invitation, which resets the
        /// count to 1.
        /// </summary>
        private bool IdleSwitchInInvitation()
        {
            if (!_isInvitationPlaying)
            {
                return false;
            }

            _invitationIdleRemainingCount--;
            if (_invitationIdleRemainingCount <= 0)
            {
                PlayNextInvitationPose();
            }
            return true;
        }

        /// <summary>
        /// The countdown is reset immediately. The clips and sound start only inside the coroutine
        /// built by TallenorWait.WaitForFrame(1, ...).
        /// </summary>
        private void PlayNextInvitationPose()
        {
            _invitationIdleRemainingCount = _invitationIdleCount;
            StartCoroutine(TallenorWait.WaitForFrame(1, delegate {
                PlayInvitationAnim(_mainAnimator);
                PlayInvitationAnim(_propAnimator);
                
                PlayInvitationAudio();
            }));
        }

        private void PlayInvitationAnim(Animator animator)
        {
            if (animator == null)
            {
                return;
            }

            animator.Play("invitation", 0, 0f);
        }

        [SerializeField] private Collider[] _triggers;
        /// <summary>
        /// Falls back to every Collider under this object when none are assigned in the inspector,
        /// and caches that lookup back into the field.
        /// </summary>
        public Collider[] Triggers
        {
            get
            {
                if (_triggers == null || _triggers.Length <= 0)
                {
                    _triggers = GetComponentsInChildren<Collider>();
                }
                return _triggers;
            }
        }

        /// <summary>
        /// CenterPos and Height both read only the first trigger's world bounds. With no colliders
        /// they fall back to the object's position and a height of 0.
        /// </summary>
        public Vector3 CenterPos
        {
            get { return Triggers.Length > 0 ? Triggers[0].bounds.center : transform.position; }
        }

        public float Height
        {
            get { return Triggers.Length > 0 ? Triggers[0].bounds.size.y : 0f; }
        }

        private QuickOutline.Outline _mainOutline;
        private QuickOutline.Outline _propOutline;

        private void InitHighlight()
        {
            _mainOutline = _mainAnimator.GetComponent<QuickOutline.Outline>();
            _propOutline = _propAnimator != null ? _propAnimator.GetComponent<QuickOutline.Outline>() : null;

            EnableHighlight(false);
        }

        public void EnableHighlight(bool enable)
        {
            if (_mainOutline != null)
            {
                _mainOutline.enabled = enable;
            }

            if (_propOutline != null)
            {
                _propOutline.enabled = enable;
            }
        }

        public void Show()
        {
            gameObject.SetActive(true);
        }

        public void Hide()
        {
            gameObject.SetActive(false);
        }

        [Inject] public MapEntranceNPCAudioConfigData AudioConfigData { get; set; }
        private MapEntranceNPCAudioData _audioData;
        /// <summary>
        /// The key is the main animator's object name, which must match a key in
        /// MapEntranceNPCAudioConfigData such as dustylist. For other names both play methods rely
        /// on their null checks.
        /// </summary>
        private void InitAudioData()
        {
            _audioData = AudioConfigData.GetAudioData(_mainAnimator.name);
        }

        private void PlayStyleAudio(int style, bool pose)
        {
            if (_audioData == null)
            {
                return;
            }

            var audioName = _audioData.GetAudioName(style, pose);
            if (string.IsNullOrEmpty(audioName))
            {
                return;
            }

            TallenorAudio.PlaySound(audioName, false);
        }

        private void PlayInvitationAudio()
        {
            if (_audioData == null)
            {
                return;
            }

            var audioName = _audioData.GetInvitationAudioName();
            if (string.IsNullOrEmpty(audioName))
            {
                return;
            }

            TallenorAudio.PlaySound(audioName, false);
        }
    }
}
