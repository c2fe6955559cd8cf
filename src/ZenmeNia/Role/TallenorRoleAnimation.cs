namespace ZenmeNia
{
    using System;
    using System.Collections;
    using System.Linq;
    using UnityEngine;

    /// <summary>
    /// Plays the role's clips through its Animator, one CCAnimationData at a time, saying each
    /// one's voice line as it starts. When a clip that does not loop ends (or its state is left),
    /// m_OnFinishAnimation hears it and, with auto switch on, the scene's animation data gives the
    /// next one. While disabled it follows nothing.
    /// </summary>
    public class TallenorRoleAnimation : MonoBehaviour
    {
        private const string ANIMATOR_PATH = "animator/";
        private const float CROSS_FADE_DURATION = 0.1f;

        [SerializeField] private Animator m_Animator;

        public Action<CCAnimationData> m_OnPlayAnimation;
        public Action<CCAnimationData> m_OnFinishAnimation;

        private ISceneAnimationData m_AnimationData;
        private bool m_CrossEnable;
        private bool m_AutoSwitchEnable;
        private CCAnimationData m_CurAnimData;

        public Animator animator => m_Animator;

        /// <summary>The clip of the state last played.</summary>
        public AnimationClip _CurPlayingClip { get; private set; }

        internal void Init(Animator roleAnimator)
        {
            m_Animator = roleAnimator;
        }

        /// <summary>The controller at animator/name; what played before is no longer followed.</summary>
        public void SetAnimatorController(string name)
        {
            m_CurAnimData = null;
            m_Animator.runtimeAnimatorController = Resources.Load<RuntimeAnimatorController>(ANIMATOR_PATH + name);
        }

        /// <summary>Takes the controller off: the role plays nothing.</summary>
        public void CleanAnimatorController()
        {
            m_CurAnimData = null;
            m_Animator.runtimeAnimatorController = null;
        }

        public void SetAnimationData(ISceneAnimationData animationData)
        {
            m_AnimationData = animationData;
        }

        /// <summary>With cross on, a new clip fades in over the one playing.</summary>
        public void SetCrossEnable(bool enable)
        {
            m_CrossEnable = enable;
        }

        public void SetAutoSwithEnable(bool enable)
        {
            m_AutoSwitchEnable = enable;
        }

        /// <summary>Plays the clip once, from its start.</summary>
        public void Play(string name)
        {
            Play(new CCAnimationData(name, string.Empty, WrapMode.Once));
        }

        /// <summary>Plays the clip from its normalizedTime.</summary>
        public void Play(CCAnimationData animData)
        {
            m_CurAnimData = animData;
            if (m_CrossEnable)
            {
                m_Animator.CrossFade(animData.AnimName, CROSS_FADE_DURATION, 0, animData.normalizedTime);
            }
            else
            {
                m_Animator.Play(animData.AnimName, 0, animData.normalizedTime);
            }
            _CurPlayingClip = m_Animator.GetCurrentAnimatorClipInfo(0).Select(info => info.clip).FirstOrDefault();
            TallenorAudio.PlayOnTarget(gameObject, animData.VoicePath);
            if (m_OnPlayAnimation != null)
            {
                m_OnPlayAnimation(animData);
            }
        }

        /// <summary>Plays the clip once and ends when it has ended or another has taken its place.</summary>
        public IEnumerator StartPlay(string name)
        {
            CCAnimationData animData = new CCAnimationData(name, string.Empty, WrapMode.Once);
            Play(animData);
            while (m_CurAnimData == animData)
            {
                yield return null;
            }
        }

        /// <summary>The length of the controller's clip of that name; 0 when it has none.</summary>
        public float GetAnimatinClipLength(CCAnimationData animData)
        {
            AnimationClip clip = m_Animator.runtimeAnimatorController == null ? null
                : m_Animator.runtimeAnimatorController.animationClips.FirstOrDefault(c => c.name == animData.AnimName);
            return clip == null ? 0f : clip.length;
        }

        private void Update()
        {
            CCAnimationData animData = m_CurAnimData;
            if (animData == null || animData.WrapMode == WrapMode.Loop)
            {
                return;
            }
            AnimatorStateInfo state = m_Animator.GetCurrentAnimatorStateInfo(0);
            if (state.IsName(animData.AnimName) && state.normalizedTime < 1f)
            {
                return;
            }
            m_CurAnimData = null;
            if (m_OnFinishAnimation != null)
            {
                m_OnFinishAnimation(animData);
            }
            if (m_CurAnimData == null && m_AutoSwitchEnable && m_AnimationData != null)
            {
                CCAnimationData next = m_AnimationData.GetNextAnimData();
                if (next != null)
                {
                    Play(next);
                }
            }
        }
    }
}
