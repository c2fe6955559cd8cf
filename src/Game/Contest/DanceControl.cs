/*
 * Runs the dance stage of a contest. Init loads the contest type's prop, camera and UI and readies
 * the current role, AddClipEvent routes its clip events and finished clips back here, and Play
 * runs a ready countdown before stepping through the contest's step list one animation at a time.
 * Each clip event slows Time.timeScale and loads templates for a random gesture. Success and miss
 * signals then restore time, count streaks, or play a lose animation and resume the same step.
 * After the last step, Complete tears down through Clear and reports the dance step done, while
 * screenshot helpers pose and restore the scene.
 */
using System.Collections;
using System.Collections.Generic;
using ZenmeNia;
using TabTale;
using UnityEngine;

namespace Game.Contest
{
    public class DanceControl : GameView
    {
        /// <summary>
        /// 角色
        /// </summary>
        private TallenorRoleEntity role;

        /// <summary>
        /// 道具动画
        /// </summary>
        Animator m_PropAnimator;

        /// <summary>
        /// Camera rig instantiated for the contest type; PlayAnimation, PlayMiss and the screenshot
        /// helpers drive it by animation name, and ShotClear replaces it with a fresh instance.
        /// </summary>
        CameraFollow m_CameraFollow;

        /// <summary>
        /// 动画顺序
        /// </summary>
        int m_Index;

        /// <summary>
        /// Instance of the dance UI prefab under m_UIParent; the process, ready and draw-tip
        /// components are looked up inside it, and Complete destroys it.
        /// </summary>
        GameObject m_UIRoot;

        ContestProcessControl m_ProcessControl;

        ContestReadyControl m_ReadyControl;

        ContestType m_ContestType;

        DrawAnimationEvent m_DrawEvent;

        DrawTip m_DrawTip;

        [Inject]
        public TallenorRoleControl m_RoleControl { get; set; }

        [Inject]
        public ContestData m_ContestData { get; set; }
        [Inject]
        public TallenorUIButtonClickSignal buttonClickSignal { get; set; }
        [SerializeField]
        Transform m_UIParent;

        [SerializeField]
        ContestNPCControl m_NPCControl;

        [SerializeField]
        DrawGesturesTip m_GesturesTip;
 [Inject]
        public GLD.GLDControl m_GLDConrol { get; set; }
        [Inject]
        public TallenorPopupClosedSignal PopupClosedSignal { get; set; }

        protected override void Start()
        {
            base.Start();
            // m_IsStarted gates OnApplicationFocus, so focus changes that arrive before Start has
            // run are ignored.
            m_IsStarted = true;
        }

        protected override void AddListeners()
        {
            base.AddListeners();
            // Each listener added here is removed in RemoveListeners; keep the two lists matched.
            DrawSignals.DrawSuccessSignal.AddListener(OnDrawSuccess);
            DrawSignals.DrawMissSignal.AddListener(OnMiss);
            buttonClickSignal.AddListener(OnButtonClick);
            PopupClosedSignal.AddListener(OnPopupClose);
        }

        protected override void RemoveListeners()
        {
            base.RemoveListeners();
            DrawSignals.DrawSuccessSignal.RemoveListener(OnDrawSuccess);
            DrawSignals.DrawMissSignal.RemoveListener(OnMiss);
            buttonClickSignal.RemoveListener(OnButtonClick);
            PopupClosedSignal.RemoveListener(OnPopupClose);
        }

        void OnApplicationFocus(bool focusStatus)
        {
            if (!m_IsStarted)
                return;

            // Losing focus freezes the game with a time scale of 0. Regaining focus shows the
            // pause popup unless some popup is already open, and closing that popup sets the time
            // scale again in OnPopupClose.
            if (focusStatus)
            {
                if (!TallenorMainController.isPopupShowing)
                {
                    TallenorMainController.ShowPopup<ContestPausePopup>("contest_popup_pause", IModalMaskType.NonMasked, TallenorAudioID.None);
                }
            }
            else
            {
                Time.timeScale = 0;
            }
        }

        void OnButtonClick(ZenmeNia.TallenorUINormalButton button)
        {
            if (button.ButtonKey == "contest_pause")
            {
                ContestPausePopup.Create();
            }
        }

        void OnPopupClose(string key)
        {
            if (key == "contest_popup_pause")
            {
                // Closing the pause popup returns to the slowed drawing speed while a gesture tip
                // is still playing on an active view, and to normal speed otherwise, undoing the
                // freeze from OnApplicationFocus.
                if (this.gameObject.activeSelf && m_DrawTip.InPlay)
                {
                    Time.timeScale = 0.08f;
                }
                else
                {
                    Debug.LogError("OnPopupClose");
                    Time.timeScale = 1;
                }

            }
        }

        void LoadProp()
        {
            m_PropAnimator = TallenorLoad.Instantiate<Animator>(m_ContestType.GetPropName(), null, TallenorLoad.TransStayOption.Non);
            m_CameraFollow = TallenorLoad.Instantiate<CameraFollow>(m_ContestType.GetCameraName(), null, TallenorLoad.TransStayOption.Non);
            // Prop and camera are created with no parent. The UI prefab variant depends on whether
            // the Contest step of FTUEUnit is completed, and either variant must contain
            // ContestProcessControl, ContestReadyControl and DrawTip, since the results are used
            // directly.
            if (m_GLDConrol.FTUEUnit.IsStepCompleted(GLD.GLDFTUEStepId.Contest))
            {
                m_UIRoot = TallenorLoad.Instantiate("UI_Dance", m_UIParent, TallenorLoad.TransStayOption.Local);
            }
            else
            {
                m_UIRoot = TallenorLoad.Instantiate("UI_Dance_Guide", m_UIParent, TallenorLoad.TransStayOption.Local);
            }
            m_ProcessControl = m_UIRoot.GetComponentInChildren<ContestProcessControl>();
            m_ReadyControl = m_UIRoot.GetComponentInChildren<ContestReadyControl>();
            var tip = m_UIRoot.GetComponentInChildren<DrawTip>();
            tip.SetGesturesTip(m_GesturesTip);
            m_DrawTip=tip;
            // m_ConfigData is created here, so PlayAnimationEvent depends on LoadProp having run
            // through Init.
            m_ConfigData = new DrawConfigData();
        }

        /// <summary>
        /// 初始化角色
        /// </summary>
        private void InitRole()
        {
            role = m_RoleControl.CurRole;
            // The role is reset to the world origin and given the contest type's animator
            // controller before AddClipEvent reads that controller's clips.
            role.gameObject.SetActive(true);
            role.transform.position = Vector3.zero;
            role.Animation.SetAnimatorController(m_ContestType.GetRoleAnimatorName());
            role.Animation.SetCrossEnable(false);
        }

        /// <summary>
        /// 初始化
        /// </summary>
        public void Init()
        {
            // Resets the step and streak counters so a repeated Init starts from the first step.
            // m_ContestType must be set before LoadProp and InitRole, which both read it.
            m_Index = 0;
            m_SuccessCount = 0;
            m_ContestType = m_ContestData.contestType;
            LoadProp();
            InitRole();
        }

        public void AddClipEvent()
        {
            // Needs role from Init. The DrawAnimationEvent goes on the animator's own GameObject,
            // where clip events arrive, and forwards them to PlayAnimationEvent; the step
            // dictionary registers events on the controller's clips, and finished clips report to
            // OnAnimationFinish.
            m_DrawEvent = role.Animation.animator.gameObject.AddComponent<DrawAnimationEvent>();
            m_DrawEvent.OnPlayEvent = PlayAnimationEvent;
            var clips = role.Animation.animator.runtimeAnimatorController.animationClips;
            var dict = m_ContestData.GetStepDict();
            dict.AddClipEnvent(clips);

            role.Animation.m_OnFinishAnimation = OnAnimationFinish;
        }

        public void Play()
        {
            // Run after Init and AddClipEvent; the NPC idles while ReadyPlay waits for the
            // countdown.
            m_NPCControl.PlayStandby();
            StartCoroutine(ReadyPlay());
        }

        void StopProp()
        {
            // Resets the prop to its empty state and stops the camera, so the next clip starts
            // from a clean state.
            if (m_PropAnimator != null)
            {
                m_PropAnimator.Play("empty");
            }
            m_CameraFollow.Stop();
        }

        IEnumerator ReadyPlay()
        {
            yield return m_ReadyControl.Play();
            // Drawing input is enabled only after the ready sequence finishes, and then the step
            // at m_Index starts.
            DrawSignals.DrawEnableSignal.Dispatch(true);
            PlayAnimation();
        }

        void OnAnimationFinish(CCAnimationData aniData)
        {
            // Lose and standby clips also report here. Skipping them keeps a miss or an idle from
            // advancing m_Index, so only a finished step clip moves on to the next step.
            if (aniData.AnimName.Contains("lose") || aniData.AnimName.Contains("standby"))
                return;
            m_Index++;
            PlayAnimation();
        }

        /// <summary>
        /// 播放动画
        /// </summary>
        /// <param name="normalizedTime"></param>
        void PlayAnimation(float normalizedTime = 0)
        {
            // Running past the last step ends the dance; with an empty step list, Complete fires
            // on the first call.
            if (m_Index >= m_ContestData.stepDataList.Count)
            {
                Complete();
                return;
            }

            var data = m_ContestData.stepDataList[m_Index];
            string aniName = data.GetAnimationName();

            var anidata = new CCAnimationData(aniName, string.Empty, WrapMode.Once);
            // normalizedTime lets PlayMiss resume a step part way through. The same value goes to
            // the prop, the camera and the process bar so they stay in step with the role.
            anidata.normalizedTime = normalizedTime;

            role.Animation.Play(anidata);
            Debug.LogError(string.Format("index = {0}, ani = {1}", m_Index, aniName));
            // Diagnostic only: finds the step's clip by name and logs when it carries no events;
            // it changes no state.
            var animationClips = role.Animation.animator.runtimeAnimatorController.animationClips;
            foreach (var item in animationClips)
            {
                if (item.name == aniName)
                {
                    if (item.events == null || item.events.Length == 0)
                    {
                        Debug.LogError(string.Format("{0} no event!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!", item.name));
                    }
                    break;
                }
            }
            // StopProp runs before the new Play calls, so the prop and camera restart on this
            // step's clip.
            StopProp();
            if (m_PropAnimator != null)
            {
                m_PropAnimator.Play(aniName, 0, normalizedTime);
            }
            m_CameraFollow.Play(aniName, normalizedTime);

            // The process bar gets the step index, the clip's full length and the starting
            // fraction.
            m_ProcessControl.Play(m_Index, role.Animation.GetAnimatinClipLength(new CCAnimationData(aniName, string.Empty, WrapMode.Once)), normalizedTime);

        }

        /// <summary>
        /// Filled from ContestUnit on the first GetGesturesIndex call and reused for the rest of
        /// the dance; the random pool is sized to its count.
        /// </summary>
        List<int> m_EnableGestures;
        TallenorRandomIdGenerator m_RandomPool;

        /// <summary>
        /// 获取目标手势
        /// </summary>
        /// <returns></returns>
        private int GetGesturesIndex()
        {
            if (m_EnableGestures == null)
            {
                m_EnableGestures = m_GLDConrol.ContestUnit.GetPossibleGestures();
                m_RandomPool = new TallenorRandomIdGenerator(m_EnableGestures.Count);
            }
            // Returns the gesture key at the pool's RandomId in the cached list;
            // PlayAnimationEvent reads it as packed two-digit codes.
            return m_EnableGestures[m_RandomPool.RandomId];
        }

        /// <summary>
        /// 播放动画中的事件
        /// </summary>
        void PlayAnimationEvent()
        {
            // Slows time while the player draws. A complete OnDrawSuccess, PlayMiss, or OnDestroy
            // sets it back to 1.
            Time.timeScale = 0.08f;

            int gestureKey = GetGesturesIndex();
            DrawSignals.PlayDrawSingal.Dispatch(gestureKey);
            var regconizer = GetComponent<PointCloudRegognizer>();
            // Templates from the previous gesture are dropped before the new ones are added.
            regconizer.ClearTemplate();
            int key = gestureKey;
            // The key packs one-based name codes of two decimal digits each, lowest first. For
            // example, 305 gives 5 and then 3, loading gestures_slash (index 4) and gestures_one
            // (index 2). A code of 0 maps to index -1 and so to an empty name.
            while (key > 0)
            {
                var curKey = key % 100;
                key = key / 100;
                var path = "FingerCloud/gestures_" + m_ConfigData.GetGesturesName(curKey - 1);
                var template = Resources.Load<PointCloudGestureTemplate>(path);
                regconizer.AddTemplate(template);
            }
        }
        /// <summary>
        /// 连击
        /// </summary>
        int m_SuccessCount = 0;

        /// <summary>
        /// 手势失败
        /// </summary>
        void OnMiss()
        {
            TallenorAudio.PlaySound("gesture_miss", false);
            StartCoroutine(PlayMiss());
        }

        IEnumerator PlayMiss()
        {
            // Time returns to normal first, so the wait and the lose animation run at full speed.
            // The streak also resets and the process bar stops.
            Time.timeScale = 1;
            m_SuccessCount = 0;
            m_ProcessControl.Stop();
            yield return new WaitForSeconds(0.2f);
            // The step's progress is read after the short wait and before the lose clip replaces
            // it. It is passed to PlayAnimation at the end, so the same m_Index step resumes from
            // that point.
            var state = role.Animation.animator.GetCurrentAnimatorStateInfo(0);

            TallenorAudio.PlaySound("contest/move_failed", false);
            // Random.Range with ints excludes the upper bound, so the lose variant is 1 or 2.
            var aniName = m_ContestType.GetLoseName(Random.Range(1, 3));
            if (m_PropAnimator != null)
            {
                m_PropAnimator.CrossFade(aniName, 0, 0);
            }
            m_CameraFollow.Play(aniName, 0);
            // Waits for the role's lose clip and then the NPC reaction before resuming the step.
            yield return role.Animation.StartPlay(aniName);
            m_CameraFollow.Stop();
            yield return m_NPCControl.PlayMiss();
            PlayAnimation(state.normalizedTime);
        }

        void OnDrawSuccess(Vector3 pos, bool complete)
        {
            // Only a complete draw restores normal time, but every success, partial or not, adds
            // to the streak.
            if (complete)
            {
                Time.timeScale = 1;
            }
            m_SuccessCount++;
            // Every third success in a row plays a scene effect and restarts the count, and a miss
            // in between resets it in PlayMiss. For example, successes 1, 2 and 3 play one effect
            // and leave the count at 0.
            if (m_SuccessCount >= 3)
            {
                m_SuccessCount = 0;
                PlaySceneEffect();
            }
        }

        /// <summary>
        /// Makes Clear run only once, since both Complete and OnDestroy call it.
        /// </summary>
        bool m_HaveCleared = false;

        void Complete()
        {
            // Clear hides this view and disables drawing before the UI is destroyed and the dance
            // step is reported done.
            Clear();
            Destroy(m_UIRoot);
            Debug.LogError("complete");

            ContestSignals.ContestStepSingal.Dispatch(ContestSceneStep.Dance);
        }
        public void Clear()
        {
            if (m_HaveCleared) return;
            m_HaveCleared = true;

            // Callbacks are detached and every clip in the controller has its events emptied, not
            // only the step clips. After that the controller is cleaned and the role is hidden and
            // released.
            if (role != null)
            {
                role.Animation.m_OnPlayAnimation = null;
                role.Animation.m_OnFinishAnimation = null;
                var clips = role.Animation.animator.runtimeAnimatorController.animationClips;
                foreach (var item in clips)
                {
                    item.events = new AnimationEvent[0];
                }
                role.Animation.CleanAnimatorController();
                role.gameObject.SetActive(false);
                role = null;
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
            // Deactivating this GameObject and disabling drawing come last, after the role and
            // scene objects are gone.
            gameObject.SetActive(false);
            DrawSignals.DrawEnableSignal.Dispatch(false);
        }
        private DrawConfigData m_ConfigData;
        private bool m_IsStarted;

        /// <summary>
        /// 播放场景特效
        /// </summary>
        void PlaySceneEffect()
        {
            // The effect id is 1 to 4, since the integer upper bound is excluded. The id, the
            // current step and the role's normalized time are stored in contest data.
            var id = Random.Range(1, 5);
            ContestEffect.Create(id, transform, m_RoleControl.CurRole.transform);
            var state = m_RoleControl.CurRole.Animation.animator.GetCurrentAnimatorStateInfo(0);
            m_ContestData.AddEffectData(m_Index, id, state.normalizedTime);
        }

        /// <summary>
        /// 缩略图
        /// </summary>
        public void SetStateScreenShot()
        {

            // Picks a random step and a point between 20% and 80% through it, samples camera, role
            // and prop at that pose, and moves role and prop onto the Snapshot layer. It reads
            // role, so it must run before Clear.
            var data = m_ContestData.stepDataList[Random.Range(0, m_ContestData.stepDataList.Count)];
            var norm = Random.Range(0.2f, 0.8f);
            var name = data.GetAnimationName();
            m_CameraFollow.Init();
            m_CameraFollow.Sample(norm, name, true);
            role.Animation.animator.Sample(norm, name, true);
            if (m_PropAnimator != null)
            {
                m_PropAnimator.Sample(norm, name, true);
            }
            if (m_PropAnimator != null)
            {
                m_PropAnimator.transform.SetSelfAndChildLayer(GameLayerID.Snapshot);
            }
            role.transform.SetSelfAndChildLayer(GameLayerID.Snapshot);
        }

        public void SetShotCamera(Camera camera)
        {
            // Hands the thumbnail camera to the current rig; ShotClear discards that rig
            // afterwards.
            m_CameraFollow.SetCamera(camera);
        }


        public void ShotClear()
        {
            // Undoes SetStateScreenShot: swaps in a fresh, stopped camera rig, returns role and
            // prop to the Default layer, and plays the type's standby clip, which
            // OnAnimationFinish ignores.
            if (m_CameraFollow != null)
            {
                Destroy(m_CameraFollow.gameObject);
            }
            m_CameraFollow = TallenorLoad.Instantiate<CameraFollow>(m_ContestType.GetCameraName(), null, TallenorLoad.TransStayOption.Non);
            if (m_PropAnimator != null)
            {
                m_PropAnimator.transform.SetSelfAndChildLayer(GameLayerID.Default);
            }
            role.transform.SetSelfAndChildLayer(GameLayerID.Default);
            m_CameraFollow.Stop();
            var aniName = string.Format("{0}_standby", m_ContestType.GetName());
            role.Animation.Play(aniName);
            if (m_PropAnimator != null)
            {
                m_PropAnimator.Play(aniName, 0, 0);
            }
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            // Clear does nothing here if Complete already ran it.
            Clear();
            // Leaving mid-shape (the pause popup's Map button) must not carry the drawing speed
            // into the next scene.
            Time.timeScale = 1;
        }
    }

    /// <summary>
    /// Bridge component that AddClipEvent places on the role's animator object.
    /// </summary>
    public class DrawAnimationEvent : MonoBehaviour
    {
        public System.Action OnPlayEvent;
        /// <summary>
        /// Has no caller here, but Unity animation events can call it by name on this GameObject.
        /// It forwards to OnPlayEvent when one is set and otherwise does nothing.
        /// </summary>
        void AnimationPlay()
        {
            if (OnPlayEvent != null)
            {
                OnPlayEvent.Invoke();
            }
        }
    }
}
