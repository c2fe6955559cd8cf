/*
 * Replays a contest routine in a training view. Start picks the routine's steps, spawns its prop
 * and camera rig, configures the current role and plays the first step. Each finished role clip
 * starts the next step through m_OnFinishAnimation, wrapping at the end. The loop stops at a clip
 * whose name contains "lose", or when Clear unhooks the role and removes the spawned objects; the
 * back button and OnDestroy both call Clear.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using Game.Common;
using Game.GLD;
using ZenmeNia;
using Game.Role;
using Game.Map.Styling;
using Game.Contest;
using TabTale;

using Game.Misc;
using System;

namespace Game.CoverShoot
{
	/// <summary>
	/// Training: replays the first saved contest routine on the current role, with its prop and
	/// camera looping step by step until cleared; after a 1.3 s delay the role is set back to idle.
	/// </summary>
	public class CSReplayControl : GameBackView
	{
		private TallenorRoleEntity m_Role;

		[Inject]
		public Game.Role.GameRoleModule m_RoleModule{ get ;set ;}


		[Inject]
		public ZenmeNia.TallenorRoleControl m_RoleControl{ get ;set ;}

		protected override void  OnBackButtonClick()
		{
			base.OnBackButtonClick ();
			Clear ();
		}

		private Animator m_PropAnimator;

		private CameraFollow m_CameraFollow;

		private RawImage m_RawImage;

		protected override  void Start()
		{
			base.Start ();

			m_Index = 0;
			List<ContestReplayItemData> listReplayData = m_RoleModule.ReplayData.replayData;
			if (listReplayData.Count > 0) 
			{
				m_ReplayData = listReplayData [0];
			} 
			else
			{
				InitDefaultStepData ();
			}

			// On the default path this reassigns the same list InitDefaultStepData built. For a
			// saved replay it takes that replay's steps.
			m_StepData = m_ReplayData.stepDataList;

			// LoadProp and InitRole must run before PlayAnimation, because they set
			// m_PropAnimator, m_CameraFollow and m_Role, which PlayAnimation uses.
			LoadProp ();

			InitRole ();

			PlayAnimation ();

			LeanTween.delayedCall(1.3f,()=>{
				m_RoleControl.CurRole.PlayAction(CCRoleMotion.IDLE);
			});
		}

		private void InitDefaultStepData()
		{
			// The fallback routine is Cyrwheel steps 1 to 4, read from a fresh config object.
			ContestStepConfigData configData = new ContestStepConfigData ();

			m_StepData = new List<ContestStepData> ();
			m_StepData.Add (configData.GetStepData (ContestType.Cyrwheel, 1));
			m_StepData.Add (configData.GetStepData (ContestType.Cyrwheel, 2));
			m_StepData.Add (configData.GetStepData (ContestType.Cyrwheel, 3));
			m_StepData.Add (configData.GetStepData (ContestType.Cyrwheel, 4));

			m_ReplayData = new ContestReplayItemData 
			{
				type = ContestType.Cyrwheel,
				stepDataList = m_StepData
			};
		}

		private void LoadProp()
		{
			m_PropAnimator = TallenorLoad.Instantiate<Animator> (m_ReplayData.type.GetPropName (),base.transform, TallenorLoad.TransStayOption.Non);

			m_CameraFollow = TallenorLoad.Instantiate<CameraFollow> (m_ReplayData.type.GetCameraName (), base.transform, TallenorLoad.TransStayOption.Non);
			m_CameraFollow.SetCamera (m_CameraReplay);
		}

		[SerializeField] Camera m_CameraReplay ;

		private void InitRole()
		{
			m_Role = m_RoleControl.CurRole;
			m_Role.gameObject.SetActive (true);
			m_Role.transform.position = this.transform.position;
			m_Role.Animation.SetAnimatorController (m_ReplayData.type.GetRoleAnimatorName ());
			m_Role.Animation.SetCrossEnable (false);

			// This runs whenever a role clip finishes. A name containing "lose" ends the loop; any
			// other name starts the next step.
			m_Role.Animation.m_OnFinishAnimation = (ani) =>
			{
				if( ani.AnimName.Contains("lose") )
				{
					return;
				}

				PlayAnimation();
			};
		}

		public void SetStepData(List<ContestStepData> stepData)
		{
			// m_Index keeps its value, so the next PlayAnimation reads the new list at the current
			// position.
			m_StepData = stepData;
		}

		private void StopProp()
		{
			if (m_PropAnimator != null)
			{
				// Switching to the "empty" state and stopping the camera clears the previous step
				// before PlayAnimation starts both again.
				m_PropAnimator.Play ("empty");
			}
			m_CameraFollow.Stop ();
		}

		List<ContestStepData> m_StepData;

		ContestReplayItemData m_ReplayData;

		int m_Index;

		private void PlayAnimation()
		{
			Debug.LogError ("index = " + m_Index);

			ContestStepData data = m_StepData [m_Index];

			string aniName = data.GetAnimationName ();
			m_Role.Animation.Play (aniName);

			StopProp ();

			if (m_PropAnimator != null)
			{
				// Layer 0 at normalized time 0 restarts the prop clip from its start, even when
				// the same step name repeats.
				m_PropAnimator.Play (aniName, 0, 0);
			}
			m_CameraFollow.Play (aniName, 0);

			// The index advances and wraps: with 4 steps it runs 0, 1, 2, 3, 0 and so on.
			if (m_Index < m_StepData.Count - 1) 
			{
				m_Index++;
			} 
			else
			{
				m_Index = 0;
			}
		}

		public void Clear()
		{
			m_Role.Animation.m_OnPlayAnimation = null;
			m_Role.Animation.m_OnFinishAnimation = null;

			RuntimeAnimatorController controller = m_Role.Animation.animator.runtimeAnimatorController;
			// A missing controller gives an empty array, so the loop below does nothing.
			AnimationClip[] clips = controller != null ? controller.animationClips : new AnimationClip[0];
			foreach (AnimationClip clip in clips)
			{
				clip.events = new AnimationEvent[0];
			}

			base.gameObject.SetActive (false);

			m_Role.Animation.CleanAnimatorController ();
			m_Role.gameObject.SetActive (false);
			if (m_PropAnimator != null)
			{
				GameObject.Destroy (m_PropAnimator.gameObject);
			}

			if (m_CameraFollow != null)
			{
				GameObject.Destroy (m_CameraFollow.gameObject);
			}

			Debug.LogError ("---------- CSReplay clear finished!" );
		}

		protected override void OnDestroy()
		{
			base.OnDestroy ();

			// Clear can run twice, once from the back button and again here; the controller, prop and
			// camera null checks keep the second run from failing.
			Clear ();
		}
	}
}
