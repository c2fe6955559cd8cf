/*
 * Runs the judges round. Four referee models and a camera rig are spawned under this object, the
 * current role gets the judges animator and starts in photo_standby, and the second referee
 * becomes the camera control's temporary centre. After that, the role's play callback keeps all
 * four referees and the camera in step with the role's pose. OnDestroy unhooks the callback and
 * removes the spawned objects.
 */
using UnityEngine;
using ZenmeNia;
using TabTale;

namespace Game.CoverShoot
{
	public class CSJudgeControl : GameView 
	{

		public CoverShootCameraControl CameraControl;

		private TallenorRoleEntity _curRole;
		private string _roleAnimatorName = "CS_judges_animator";
		private GameObject _refereeObj01;
		private GameObject _refereeObj02;
		private GameObject _refereeObj03;
		private GameObject _refereeObj04;

		private Animation _npcAnimation01;
		private Animation _npcAnimation02;
		private Animation _npcAnimation03;
		private Animation _npcAnimation04;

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
			// SetCenterRole must follow InitDatas, which creates the referee it centres on. It
			// also reads CameraControl, which the scene control assigns right after instantiating
			// this object, before Start runs.
			SetCenterRole();
		}

		private void InitDatas()
		{
			_curRole = RoleControl.CurRole;

			_refereeObj01 = TallenorLoad.Instantiate ("covershoot/referee001", transform, TallenorLoad.TransStayOption.Non);
			_npcAnimation01 = _refereeObj01.GetComponent<Animation>();

			_refereeObj02 = TallenorLoad.Instantiate ("covershoot/referee002", transform, TallenorLoad.TransStayOption.Non);
			_npcAnimation02 = _refereeObj02.GetComponent<Animation>();

			_refereeObj03 = TallenorLoad.Instantiate ("covershoot/referee003", transform, TallenorLoad.TransStayOption.Non);
			_npcAnimation03 = _refereeObj03.GetComponent<Animation>();

			_refereeObj04 = TallenorLoad.Instantiate ("covershoot/referee004", transform, TallenorLoad.TransStayOption.Non);
			_npcAnimation04 = _refereeObj04.GetComponent<Animation>();

			_cameraFollow = TallenorLoad.Instantiate<CameraFollow>("covershoot/cam@photo_pose002",transform);
		}

		private void InitCharacter()
		{
			_curRole.gameObject.SetActive(true);
			_curRole.Animation.SetAnimationData(new CoverShootAnimData());
			_curRole.Animation.SetAutoSwithEnable(true);
			_curRole.Animation.SetAnimatorController(_roleAnimatorName);
			_curRole.Animation.m_OnPlayAnimation = this.OnRolePlayAnimation;
			_curRole.Animation.Play("photo_standby");
		}
		
		/// <summary>
		/// On the role play animation.
		/// npc 动画 + player 镜头动画
		/// </summary>
		/// <param name="animData">Anim data.</param>
		private void OnRolePlayAnimation(CCAnimationData animData)
		{
			// Every referee is stopped first, so each clip change restarts them cleanly. A name
			// not handled below leaves them stopped and the camera untouched.
			_npcAnimation01.Stop();
			_npcAnimation02.Stop();
			_npcAnimation03.Stop();
			_npcAnimation04.Stop();

			switch (animData.AnimName)
			{
			case "photo_standby":
				_npcAnimation01.Play("photo_standby");
				_npcAnimation02.Play("photo_standby");
				_npcAnimation03.Play("photo_standby");
				_npcAnimation04.Play("photo_standby");
				_cameraFollow.Play("photo_standby",0);
				break;

			// Role clips named photo_poseNNN map to referee clips photo_poseNN, plus a camera clip
			// with the role's own name. For example, photo_pose002 plays referee photo_pose02,
			// camera photo_pose002 and voice/photo_npc_02.
			case "photo_pose001":
				_npcAnimation01.Play("photo_pose01");
				_npcAnimation02.Play("photo_pose01");
				_npcAnimation03.Play("photo_pose01");
				_npcAnimation04.Play("photo_pose01");
				_cameraFollow.Play("photo_pose001",0);
				TallenorAudio.PlaySound("voice/photo_npc_01");
				break;
			
			case "photo_pose002":
				_npcAnimation01.Play("photo_pose02");
				_npcAnimation02.Play("photo_pose02");
				_npcAnimation03.Play("photo_pose02");
				_npcAnimation04.Play("photo_pose02");
				_cameraFollow.Play("photo_pose002",0);
				TallenorAudio.PlaySound("voice/photo_npc_02");
				break;

			case "photo_pose003":
				_npcAnimation01.Play("photo_pose03");
				_npcAnimation02.Play("photo_pose03");
				_npcAnimation03.Play("photo_pose03");
				_npcAnimation04.Play("photo_pose03");
				_cameraFollow.Play("photo_pose003",0);
				TallenorAudio.PlaySound("voice/photo_npc_03");
				break;
			}
		}

		private void SetCenterRole()
		{
			if(_refereeObj02 != null)
			{
				CameraControl.SetTempCenterRole(_refereeObj02.transform);
			}
		}

		protected override void OnDestroy ()
		{
			base.OnDestroy ();
			if(_curRole != null)
			{
				// Unhooked so that the role, which outlives this view, no longer calls into it.
				// Unlike the fans round, the shadow is not touched here.
				_curRole.Animation.m_OnPlayAnimation = null;
			}

			if(_cameraFollow != null)
				Destroy(_cameraFollow);
			
			Destroy(_refereeObj01);
			Destroy(_refereeObj02);
			Destroy(_refereeObj03);
			Destroy(_refereeObj04);
			_npcAnimation01 = null;
			_npcAnimation02 = null;
			_npcAnimation03 = null;
			_npcAnimation04 = null;
		}
	}
}
