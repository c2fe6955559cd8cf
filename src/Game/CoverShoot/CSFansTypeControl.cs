/*
 * Sets up the fans-round selfie scene. On Start it takes the current role, attaches a phone prop
 * under it, spawns a separate camera rig, hides the role's shadow and switches the role to the
 * fans animator in standby. After that, the role's play callback decides which phone and camera
 * clips run for each role clip. OnDestroy removes the callback and the spawned objects.
 */
using UnityEngine;
using ZenmeNia;
using TabTale;

namespace Game.CoverShoot
{
	public class CSFansTypeControl : GameView 
	{

		public CoverShootCameraControl CameraControl;

		private TallenorRoleEntity _curRole;
		private string _roleAnimatorName = "CS_fans_animator";
		private GameObject _phoneObj;

		private Animation _phoneAnimation;

		private CameraFollow _cameraFollow;

		[Inject]
		public TallenorRoleControl RoleControl { get; set; }

		protected override void Start ()
		{
			base.Start ();
			Init();
		}

		private void Init()
		{
			InitDatas();
			InitCharacter();
		}

		private void InitDatas()
		{
			_curRole = RoleControl.CurRole;

			_phoneObj = TallenorLoad.Instantiate("covershoot/phone@contest_selfie_01",RoleControl.CurRole.transform,TallenorLoad.TransStayOption.Local);
			_phoneAnimation = _phoneObj.GetComponent<Animation>();

			_cameraFollow = TallenorLoad.Instantiate<CameraFollow>("covershoot/cam@contest_selfie_01",null);
		}

		private void InitCharacter()
		{
			_curRole.gameObject.SetActive(true);
			_curRole.Shadow.gameObject.SetActive(false);
			_curRole.Animation.SetAnimationData(new CoverShootAnimData());
			_curRole.Animation.SetAutoSwithEnable(true);
			_curRole.Animation.SetAnimatorController(_roleAnimatorName);
			// The handler is hooked before the first Play below, so it is already in place for the
			// standby clip.
			_curRole.Animation.m_OnPlayAnimation = this.OnRolePlayAnimation;

			_curRole.Animation.Play("contest_selfie_standby");
		}

		private void OnRolePlayAnimation(CCAnimationData animData)
		{
			// The phone is stopped on every clip change, so standby or any name not listed leaves
			// it still. Each selfie case restarts it with the clip of the same name and plays the
			// flash sound 0.5 s later.
			_phoneAnimation.Stop();

			switch (animData.AnimName)
			{
			case "contest_selfie_standby":
				_cameraFollow.Play("contest_selfie_standby",0);
				break;

			case "contest_selfie_01":
				_phoneAnimation.Play("contest_selfie_01");
				_cameraFollow.Play("contest_selfie_01",0);
				LeanTween.delayedCall(0.5f, ()=>{
					TallenorAudio.PlaySound("contest/camera_flash");
				});
				break;

			case "contest_selfie_02":
				_phoneAnimation.Play("contest_selfie_02");
				_cameraFollow.Play("contest_selfie_02",0);
				LeanTween.delayedCall(0.5f, ()=>{
					TallenorAudio.PlaySound("contest/camera_flash");
				});
				break;

			case "contest_selfie_03":
				_phoneAnimation.Play("contest_selfie_03");
				_cameraFollow.Play("contest_selfie_03",0);
				LeanTween.delayedCall(0.5f, ()=>{
					TallenorAudio.PlaySound("contest/camera_flash");
				});
				break;
			}
		}

		protected override void OnDestroy ()
		{
			base.OnDestroy ();
			if(_curRole != null)
			{
				// Unhooking stops the role, which this object doesn't destroy, from calling back
				// into it. The shadow hidden in InitCharacter is shown again.
				_curRole.Animation.m_OnPlayAnimation = null;
				_curRole.Shadow.gameObject.SetActive(true);
			}
			if(_cameraFollow!=null)
				Destroy(_cameraFollow.gameObject);
			Destroy(_phoneObj);
			_phoneAnimation = null;
		}
	}
}
