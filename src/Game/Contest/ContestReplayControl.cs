/*
 * Plays back a recorded contest. On Start it reads the current replay entry from the role module,
 * spawns the prop animator and follow camera for the contest type, builds a dressed, made-up
 * temporary role and starts looping background music. Each step in the step list is played in turn
 * on the role, prop and camera. The role's finish-animation callback moves to the next step, so
 * playback advances when each animation ends, not on a timer. Scene effects are scheduled per step
 * from the clip length. When the steps run out, or the pause popup's map action fires, Complete
 * tears everything down and a coroutine swaps back to the Map scene.
 */
using ZenmeNia;
using Game.Makeup;
using Game.Map;
using UnityEngine;
using Game.Nail;
using Game.Role;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.Collections;
using System.Collections.Generic;

namespace Game.Contest
{
	public class ContestReplayControl : GameBackView
	{
		[Inject]
		public GameRoleModule m_RoleModule
		{
			get;
			set;
		}

		[Inject]
		public TallenorRoleControl m_RoleControl
		{
			get;
			set;
		}

		[Inject]
		public TallenorUIButtonClickSignal buttonClickSignal
		{
			get;
			set;
		}

		private TallenorRoleEntity m_Role;

		private Animator m_PropAnimator;

		private CameraFollow m_CameraFollow;

		/// <summary>
		/// Index of the next step to play. PlayAnimation reads it and then increments it, so while
		/// a step is on screen this already points one past that step.
		/// </summary>
		private int m_Index;

		private RawImage m_RawImage;

		/// <summary>
		/// Length of the current step's role clip. PlaySceneEffect multiplies each effect's
		/// normalized time by it to get a delay.
		/// </summary>
		private float m_ClipLength;

		private List<ContestStepData> m_StepData;

		private ContestReplayItemData m_ReplayData;

		[SerializeField]
		private Camera m_CameraReplay;

		[SerializeField]
		private Replay.ContestReplayPause m_PausePopup;

		/// <summary>
		/// Loads the "contest_replay" prefab through TallenorLoad and returns its component.
		/// </summary>
		public static ContestReplayControl Create()
		{
			return TallenorLoad.Instantiate<ContestReplayControl>("contest_replay");
		}

		protected override void AddListeners()
		{
			base.AddListeners();
			buttonClickSignal.AddListener(OnButtonClick);
		}

		protected override void RemoveListeners()
		{
			base.RemoveListeners();
			buttonClickSignal.RemoveListener(OnButtonClick);
		}

		private void OnButtonClick(TallenorUINormalButton button)
		{
			if (button.ButtonKey == "replay_pause")
			{
				ShowPause();
			}
		}

		/// <summary>
		/// The back button does not leave directly; it opens the pause popup, whose map action is
		/// Complete.
		/// </summary>
		protected override void OnBackButtonClick()
		{
			base.OnBackButtonClick();
			ShowPause();
		}

		private void ShowPause()
		{
			m_PausePopup.ShowPopup();
		}

		protected override void Start()
		{
			base.Start();
			// Order matters. LoadProp reads m_StepData[0], so the step list must be set first and
			// hold at least one step. InitRole must come before PlayAnimation, because
			// PlayAnimation drives m_Role.
			m_Index = 0;
			m_ReplayData = m_RoleModule.CurReplayData;
			m_StepData = m_ReplayData.stepDataList;
			LoadProp();
			InitRole();
			PlayBgMusic();
			PlayAnimation();
			Debug.LogError("Start");
			// Routing the popup's map action to Complete sends a mid-replay exit through the same
			// teardown and scene swap as a finished replay.
			m_PausePopup.SetMapAction(Complete);
		}

		private void PlayBgMusic()
		{
			// Contest types other than the three listed start no music.
			switch (m_ReplayData.type)
			{
			case ContestType.Trapze:
				TallenorAudio.PlayOnTarget(base.gameObject, "bgm/tallenor_acrobat_show_music_1", loop: true);
				break;
			case ContestType.Cyrwheel:
				TallenorAudio.PlayOnTarget(base.gameObject, "bgm/tallenor_acrobat_show_music_2", loop: true);
				break;
			case ContestType.Flexibility:
				TallenorAudio.PlayOnTarget(base.gameObject, "bgm/tallenor_acrobat_show_music_3", loop: true);
				break;
			}
		}

		private void LoadProp()
		{
			m_PropAnimator = TallenorLoad.Instantiate<Animator>(ContestTypeExtension.GetPropName(m_ReplayData.type), base.transform);
			m_CameraFollow = TallenorLoad.Instantiate<CameraFollow>(ContestTypeExtension.GetCameraName(m_ReplayData.type), base.transform);
			m_CameraFollow.SetCamera(m_CameraReplay);
			m_CameraFollow.Init();
			// Poses the camera at time 0 of the first step's clip before playback begins.
			m_CameraFollow.Sample(0f, m_StepData[0].GetAnimationName(), normalized: true);
		}

		private void InitRole()
		{
			m_Role = m_RoleControl.CreateTempRole("tallenor", "temp", base.transform, unload: false);
			m_Role.gameObject.SetActive(value: true);
			m_Role.transform.position = base.transform.position;
			m_Role.Dress.AddDressItem(m_ReplayData.dressList);
			TallenorLoad.Instantiate<NailRootControl>("nailRoot", m_Role.transform);
			new ShapingRoleData().Load(m_Role, m_ReplayData.roleIndex);
			MakeupRoleControl makeupRoleControl = new MakeupRoleControl();
			makeupRoleControl.SetRole(m_Role, m_ReplayData.makeupData);
			makeupRoleControl.Load();
			m_Role.Animation.SetAnimatorController(ContestTypeExtension.GetRoleAnimatorName(m_ReplayData.type));
			m_Role.Animation.SetCrossEnable(enable: false);
			// This callback chains the steps: each finished clip plays the next. A clip whose name
			// contains "lose" stops the chain without reaching Complete.
			m_Role.Animation.m_OnFinishAnimation = delegate(CCAnimationData ani)
			{
				if (!ani.AnimName.Contains("lose"))
				{
					PlayAnimation();
				}
			};
		}

		/// <summary>
		/// Start overwrites m_StepData from the replay data, so a call made before Start does not
		/// last.
		/// </summary>
		public void SetStepData(List<ContestStepData> stepData)
		{
			m_StepData = stepData;
		}

		/// <summary>
		/// Puts the prop in its "empty" state and stops the camera, so the next step starts from a
		/// reset pose.
		/// </summary>
		private void StopProp()
		{
			if (m_PropAnimator != null)
			{
				m_PropAnimator.Play("empty");
			}
			m_CameraFollow.Stop();
		}

		private void PlayAnimation()
		{
			Debug.LogError("index = " + m_Index);
			// Past the last step. For example, with 4 steps, after indices 0 to 3 have played
			// m_Index is 4, and the next finish callback ends the replay.
			if (m_Index >= m_StepData.Count)
			{
				Complete();
				return;
			}
			string animationName = m_StepData[m_Index].GetAnimationName();
			m_Role.Animation.Play(animationName);
			StopProp();
			if (m_PropAnimator != null)
			{
				m_PropAnimator.Play(animationName, 0, 0f);
			}
			m_CameraFollow.Play(animationName);
			// The clip length is read before m_Index++, so PlaySceneEffect uses this step's length
			// and this step's index.
			m_ClipLength = m_Role.Animation.GetAnimatinClipLength(new CCAnimationData(animationName, string.Empty, WrapMode.Once));
			PlaySceneEffect();
			m_Index++;
		}

		private void Complete()
		{
			Clear();
			Debug.LogError("complete");
			// The coroutine runs on the main controller because Clear deactivates this object, and
			// Unity does not run coroutines on an inactive object.
			TallenorMainController.Instance.StartCoroutine(EnterMap());
		}

		private IEnumerator EnterMap()
		{
			// Touch stays disabled for the whole scene swap. It comes back only after the Map
			// scene has been told about the return.
			TallenorMainController.Instance.TouchEnable = false;
			TallenorAudio.StopOnTarget(base.gameObject);
			TallenorAudio.PauseBgMusic(false);
			// Passing through the Empty scene and unloading unused assets releases the replay's
			// assets before Map loads.
			yield return SceneManager.UnloadSceneAsync("ContestReplay");
			yield return SceneManager.LoadSceneAsync("Empty");
			yield return new WaitForEndOfFrame();
			Resources.UnloadUnusedAssets();
			yield return new WaitForEndOfFrame();
			yield return SceneManager.LoadSceneAsync("Map");
			yield return new WaitForEndOfFrame();
			yield return new WaitForEndOfFrame();
			TallenorRoot.GetInstance<MapSceneReturnedFromReplaySignal>().Dispatch();
			TallenorMainController.Instance.TouchEnable = true;
		}

		/// <summary>
		/// Detaches the animation callbacks and strips every animation event from the role's
		/// controller clips, so nothing fires during teardown. It then hides the pause button, this
		/// view and the role, and destroys the prop and camera instances.
		/// </summary>
		public void Clear()
		{
			m_Role.Animation.m_OnPlayAnimation = null;
			m_Role.Animation.m_OnFinishAnimation = null;
			foreach (AnimationClip animationClip in m_Role.Animation.animator.runtimeAnimatorController.animationClips)
			{
				animationClip.events = new AnimationEvent[0];
			}
			m_PausePopup.HideButton();
			base.gameObject.SetActive(value: false);
			m_Role.Animation.CleanAnimatorController();
			m_Role.gameObject.SetActive(value: false);
			if (m_PropAnimator != null)
			{
				Object.Destroy(m_PropAnimator.gameObject);
			}
			if (m_CameraFollow != null)
			{
				Object.Destroy(m_CameraFollow.gameObject);
			}
		}

		/// <summary>
		/// For each effect tied to the current step index, schedules its creation after clipLength
		/// × normalizedTime. For example, a 4 s clip with normalizedTime 0.25 spawns the effect at
		/// 1 s. The effect index is passed as the LeanTween complete parameter.
		/// </summary>
		private void PlaySceneEffect()
		{
			foreach (ContestEffectData item in m_ReplayData.effectDataList)
			{
				if (item.aniIndex != m_Index)
				{
					continue;
				}
				LeanTween.delayedCall(base.gameObject, m_ClipLength * item.normalizedTime, delegate(object effectIndex)
				{
					ContestEffect.Create((int)effectIndex, base.transform, m_Role.transform);
				}).setOnCompleteParam(item.effect_index);
			}
		}
	}
}
