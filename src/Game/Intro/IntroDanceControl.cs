/*
 * Runs the intro's guided dance stage. On Start it loads the trapeze prop, camera rig and intro
 * UI, sets up the current role with the contest animator, attaches animation events for one
 * trapeze step, and plays that step. An animation event slows time to 0.08 and requests a drawn
 * gesture from a fixed tip list. A successful draw restores normal speed and stops the finger
 * guide; a miss plays a random lose clip and replays the current step. When a step's clip finishes
 * the index advances, and after the last step Complete tears everything down and dispatches the
 * Dance contest step.
 */
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Game.Contest;
using Game.GLD;

namespace Game.Intro
{ 
    public class IntroDanceControl : TabTale.GameView
    {
        #region Private Variable
        private ZenmeNia.TallenorRoleEntity m_Role;
        [SerializeField]
        private Transform m_UIParent = null;
        [SerializeField]
        private Transform m_DanceRoot = null;
        private Animator m_PropAnimator;
        private CameraFollow m_CameraFollow;
        [SerializeField]
        private DrawGesturesTip m_GesturesTip = null;
        [SerializeField]
        private Camera m_MainCamera = null;
        [SerializeField]
        private Camera m_UICamera = null;

        [SerializeField]
        private IntroGuide m_Guide = null;
        private int m_Index;
        private GameObject m_UIRoot;
        private ContestType m_ContestType;
        private int m_TipIndex;
        private List<int> m_TipList;
        private DrawAnimationEvent m_DrawEvent;
        private List<ContestStepData> m_StepDataList;
        #endregion
        #region Property
        [Inject]
        public ZenmeNia.TallenorRoleControl m_RoleControl { set; get; }

        [Inject]
        public ZenmeNia.TallenorUIButtonClickSignal buttonClickSignal { get; set; }
        #endregion
        #region Unity Function
        protected override void AddListeners()
        {
            base.AddListeners();
            DrawSignals.DrawSuccessSignal.AddListener(OnDrawSuccess);
            DrawSignals.DrawMissSignal.AddListener(OnMiss);
            buttonClickSignal.AddListener(OnButtonClick);
        }

        protected override void RemoveListeners()
        {
            base.RemoveListeners();
            DrawSignals.DrawSuccessSignal.RemoveListener(OnDrawSuccess);
            DrawSignals.DrawMissSignal.RemoveListener(OnMiss);
            buttonClickSignal.RemoveListener(OnButtonClick);
        }

        private void OnButtonClick(ZenmeNia.TallenorUINormalButton button)
        {
            // Only the pause button key is handled; clicks from any other button are ignored.
            if(button.ButtonKey == "contest_pause")
            {
                ContestPausePopup.Create();
            }
        }
        /// <summary>
        /// Order matters here: Init creates the role, prop and camera that AddClipEvent and Play
        /// rely on.
        /// </summary>
        protected override void Start()
        {
            base.Start();
            Init();
            AddClipEvent();
            Play();
        }
        #endregion
        #region Private Function
        private void LoadProp()
        {
            m_PropAnimator = ZenmeNia.TallenorLoad.Instantiate<Animator>(m_ContestType.GetPropName(), m_DanceRoot, ZenmeNia.TallenorLoad.TransStayOption.Non);
            m_CameraFollow = ZenmeNia.TallenorLoad.Instantiate<CameraFollow>(m_ContestType.GetCameraName(), m_DanceRoot, ZenmeNia.TallenorLoad.TransStayOption.Non);
            m_CameraFollow.SetCamera(m_MainCamera);
            m_UIRoot = ZenmeNia.TallenorLoad.Instantiate("UI_Intro_Dance", m_UIParent);
            var tip = m_UIRoot.GetComponentInChildren<DrawTip>();
            tip.SetGesturesTip(m_GesturesTip);
            tip.SetUICamera(m_UICamera);
            tip.OnGuideAction = () =>
            {
                PlayGuide();
            };
        }

        private void InitRole()
        {
            m_Role = m_RoleControl.CurRole;
            m_Role.gameObject.SetActive(true);
            m_Role.transform.position = m_DanceRoot.position;
            m_Role.Shadow.gameObject.SetActive(false);
            m_Role.Animation.SetAnimatorController(m_ContestType.GetRoleAnimatorName());
            m_Role.Animation.SetCrossEnable(false);
        }
        public void Init()
        {
            m_Index = 0;
            m_TipIndex = 0;
            // These are the gesture ids requested by successive animation events: the first event
            // asks for 4, the second for 7. m_TipIndex selects the entry and is rewound to 0 after
            // a miss.
            m_TipList = new List<int>
            {
                4,7
            };
            m_ContestType = ContestType.Trapze;
            LoadProp();
            InitRole();
        }

        public void AddClipEvent()
        {
            // Only one step is configured (trapeze step 1), so the stage plays a single clip
            // unless a miss replays it.
            ContestStepConfigData config = new ContestStepConfigData();
            m_StepDataList = new List<ContestStepData>
            {
                config.GetStepData(ContestType.Trapze,1),
            };

            // The event component sits on the animator's object so clip events reach
            // PlayAnimationEvent. Clear later empties every clip's events and destroys this
            // component.
            m_DrawEvent = m_Role.Animation.animator.gameObject.AddComponent<DrawAnimationEvent>();
            m_DrawEvent.OnPlayEvent = PlayAnimationEvent;
            var clips = m_Role.Animation.animator.runtimeAnimatorController.animationClips;
            var dict = new ContestStepDict(m_StepDataList);
            dict.AddClipEnvent(clips);
            m_Role.Animation.m_OnFinishAnimation = OnAnimationFinish;
        }

        public void Play()
        {
            m_CameraFollow.Init();
            m_CameraFollow.Sample(0, m_StepDataList[0].GetAnimationName(), true);
            // Drawing input stays enabled for the whole stage and is turned off again in Clear.
            DrawSignals.DrawEnableSignal.Dispatch(true);
            PlayAnimation();
        }

        private void StopProp()
        {
            if (m_PropAnimator != null)
            {
                m_PropAnimator.Play("empty");
            }
            m_CameraFollow.Stop();
        }

        /// <summary>
        /// Lose and standby clips do not advance the step. PlayMiss handles a lose itself and
        /// replays the same index.
        /// </summary>
        private void OnAnimationFinish(CCAnimationData aniData)
        {
            if (aniData.AnimName.Contains("lose") || aniData.AnimName.Contains("standby"))
            {
                return;
            }
            m_Index++;
            PlayAnimation();
        }

        private void PlayAnimation()
        {
            // With one step, the index becomes 1 after the first clip finishes, so the next call
            // ends the stage.
            if (m_Index >= m_StepDataList.Count)
            {
                Complete();
                return;
            }
            var data = m_StepDataList[m_Index];
            string name = data.GetAnimationName();
            m_Role.Animation.Play(name);
            Debug.LogError(string.Format("index = {0}, ani = {1}", m_Index, name));
            var clips = m_Role.Animation.animator.runtimeAnimatorController.animationClips;
            // This loop only logs a matching clip that has no events; it does not affect playback.
            foreach (var clip in clips)
            {
                if (clip.name == name)
                {
                    if (clip.events == null || clip.events.Length == 0)
                    {
                        Debug.LogError(string.Format("{0} no event!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!", clip.name));
                    }
                    break;
                }
            }
            // The prop is reset to its empty state and the camera stopped first. Both then restart
            // on the same clip name, the prop from time 0 on its first layer.
            StopProp();
            if (m_PropAnimator != null)
            {
                m_PropAnimator.Play(name, 0, 0);
            }
            m_CameraFollow.Play(name);
        }


        private void PlayAnimationEvent()
        {
            // Time runs at 8% speed while the player draws; OnDrawSuccess and PlayMiss set it back
            // to 1.
            Time.timeScale = 0.08f;
            DrawSignals.PlayDrawSingal.Dispatch(m_TipList[m_TipIndex]);
            m_TipIndex++;
        }
        private void OnMiss()
        {
            StartCoroutine(PlayMiss());
        }

        private int m_SuccessCount = 0;
        private IEnumerator PlayMiss()
        {
            // Normal speed is restored before the pause. At 0.08 the 0.2 second scaled wait would
            // last 2.5 real seconds.
            Time.timeScale = 1;
            yield return new WaitForSeconds(0.2f);
            // Integer Random.Range excludes its upper bound, so this picks lose clip 1 or 2.
            string aniName = m_ContestType.GetLoseName(Random.Range(1,3));
            if (m_PropAnimator != null)
            {
                m_PropAnimator.CrossFade(aniName, 0, 0);
            }
            m_CameraFollow.Play(aniName);
            yield return m_Role.Animation.StartPlay(aniName);
            m_CameraFollow.Stop();
            // Rewinding the tip index makes the replayed step request gestures from the start of
            // the list again.
            m_TipIndex = 0;
            PlayAnimation();
        }

        private void OnDrawSuccess(Vector3 pos, bool complete)
        {
            Time.timeScale = 1;
            m_Guide.StopGuide();
            m_SuccessCount++;
            // The SMS sound is scheduled only on the second success, 2.2 seconds later. The count
            // is never reset, so later successes do not repeat it.
            if (m_SuccessCount == 2)
            {
                LeanTween.delayedCall(gameObject, 2.2f, () =>
                {
                    ZenmeNia.TallenorAudio.PlaySound("contest/sms_massage_sfx");
                });
            }
        }
        
        private void Complete()
        {
            // Clear hides this object and turns drawing off before the UI is destroyed and the
            // next contest step is signalled.
            Clear();
            Destroy(m_UIRoot);
            Debug.LogError("complete");
            ContestSignals.ContestStepSingal.Dispatch(ContestSceneStep.Dance);
        }

        /// <summary>
        /// Undoes the role setup: it drops the animation callbacks, empties the events of every
        /// clip in the controller, removes the controller, hides the role and shows its shadow
        /// again. The prop, camera rig and event component are destroyed if present.
        /// </summary>
        public void Clear()
        {
            if (m_Role != null)
            {
                m_Role.Animation.m_OnPlayAnimation = null;
                m_Role.Animation.m_OnFinishAnimation = null;
                var clips = m_Role.Animation.animator.runtimeAnimatorController.animationClips;
                foreach (var clip in clips)
                {
                    clip.events = new AnimationEvent[0];
                }
                m_Role.Animation.CleanAnimatorController();
                m_Role.gameObject.SetActive(false);
                m_Role.Shadow.gameObject.SetActive(true);
            }
            if (m_PropAnimator != null)
            {
                Destroy(m_PropAnimator.gameObject);
            }
            if (m_CameraFollow != null)
            {
                Destroy(m_CameraFollow.gameObject);
            }

            if (m_DrawEvent != null)
            {
                Destroy(m_DrawEvent);
            }
            gameObject.SetActive(false);
            DrawSignals.DrawEnableSignal.Dispatch(false);
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            // m_Role is never cleared, so after Complete this runs Clear a second time. Unity's
            // null checks then skip the objects already destroyed.
            if (m_Role != null)
            {
                Clear();
            }
        }

        public void PlayGuide()
        {
            // The tip index is already past the shape asked: 1 (the first shape) walks the first path, 2 the second.
            m_Guide.Play(m_TipIndex);
        }


        #endregion
    }
}
