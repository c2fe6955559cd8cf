/*
 * Shows the current role on the dressup stage and lets the player look it over. Start moves the
 * role under this view, places it left of the screen and swaps in a dressup animator. Show slides
 * the role in, and after that each category or dress change tweens a camera rig to the category's
 * spot and resets the role's rotation. Dress signals put items on or take them off. Adding an item
 * also plays an effect and a category animation and records a statistic. Drags rotate the role or
 * move the camera, pinches zoom, and OnDestroy restores the role, camera and animator.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Game.Dressup
{
	public class DressupRoleUnit : TabTale.GameView
	{
		[SerializeField] private Transform _roleParent = null;
		private Transform _roleOriginalParent = null;
		/// <summary>
		/// Set when the slide-in of Show ends; until then category and dress changes do not move
		/// the camera.
		/// </summary>
		private bool _roleIsReady = false;

		[SerializeField] private Game.AnimatorState.AnimatorIdlePoseSwitcher _animatorSwitcher = null;
		[SerializeField] private RuntimeAnimatorController _animatorController = null;
		private Animator _roleAnimator = null;
		private RuntimeAnimatorController _originalAnimatorController = null;

		private DressupSpecialAnimData _playingAnimData = null;

		private DressupCategoryConfigData _currCategoryData = null;

		/// <summary>
		/// Decided at the start of each drag: true rotates the role, false moves the camera.
		/// </summary>
		private bool _shouldRotateRole = false;
		[SerializeField] private Game.Misc.ObjectViewportMovement _cameraMovement = null;
		private Transform _cameraOrignalParent = null;
		/// <summary>
		/// Stays null until the camera rig is first set up; that setup and the camera restore in
		/// cleanup both key off it.
		/// </summary>
		private ZenmeNia.TallenorTransformInfo _cameraOriginalTransInfo = null;
		[SerializeField] private float _cameraTweenTime = 0.8f;
		/// <summary>
		/// These pixel-to-world ratios are replaced by InitCameraMovement and InitRoleRotation from
		/// the role distance and the screen width.
		/// </summary>
		private float _cameraMoveRatio = 0.025f;
		private float _cameraZoomRatio = 0.08f;
		private float _roleRotateRatio = 0.5f;

		#region LIFECYCLE
		protected override void Start()
		{
			base.Start();
			Init();
		}

		protected override void OnDestroy()
		{
			Clean();
			base.OnDestroy();
		}

		protected override void AddListeners()
		{
			base.AddListeners();

			InitTouchs();
			ChangeRoleDressSignal.AddListener(OnChangeRoleDress);
			DressCategoryChangedSignal.AddListener(OnDressCategoryChanged);
		}

		protected override void RemoveListeners()
		{
			ChangeRoleDressSignal.RemoveListener(OnChangeRoleDress);
			DressCategoryChangedSignal.RemoveListener(OnDressCategoryChanged);
			CleanTouchs();

			base.RemoveListeners();
		}
		#endregion

		#region INIT
		public ZenmeNia.TallenorRoleEntity Role { get; set; }

		private void Init()
		{
			_roleOriginalParent = Role.transform.parent;
			ZenmeNia.TallenorLoad.SetParent(Role, _roleParent, ZenmeNia.TallenorLoad.TransStayOption.Non);
			Role.gameObject.SetActive(true);
			Role.Shadow.EnableFollowFreezeY(0f);

			InitRolePosition();
			InitAnimator();
		}

		private void InitRolePosition()
		{
			Camera mainCamera = ZenmeNia.TallenorMainController.MainCamera;
			// A screen x of minus half the pixel width lies half a screen left of the left edge,
			// e.g. -540 on a 1080-wide screen, so the role starts off to the left with this view's
			// y and z; Show then tweens it to local zero.
			Vector3 screenPos = new Vector3(-mainCamera.pixelWidth * 0.5f, mainCamera.pixelHeight/2f, 0);
			Vector3 worldPos = ZenmeNia.TallenorRay.GetWorldPosByZ(mainCamera, screenPos, transform.position.z);
			Vector3 pos = transform.position;

			pos.x = worldPos.x;
			Role.transform.position = pos;
		}

		private void Clean()
		{
			// Role is null after a first Clean, so repeat calls do nothing.
			if (Role == null )
			{
				return;
			}

			CleanCameraMovement();
			CleanAnimator();

			LeanTween.cancel(Role.gameObject);
			Role.Shadow.EnableFollowFreezeY(0.01f);

			if (_roleOriginalParent != null )
			{
				ZenmeNia.TallenorLoad.SetParent(Role, _roleOriginalParent, ZenmeNia.TallenorLoad.TransStayOption.Non);
			}
			Role.gameObject.SetActive(false);
			Role = null;
		}
		#endregion

		#region SHOW & HIDE
		public void Show()
		{
			LeanTween.cancel(Role.gameObject);
			LeanTween.moveLocal(Role.gameObject, Vector3.zero, 0.5f).setEaseOutQuart().setOnComplete(() =>
			{
				_roleIsReady = true;
				ResetRoleToCategoryPosition();
			});
		}
		#endregion

		#region DRESS
		[Inject] public DressupChangeRoleDressSignal ChangeRoleDressSignal { get; set; }
		[Inject] public DressupRoleDressChangedSignal RoleDressChangedSignal { get; set; }
		[Inject] public GLD.GLDControl GLDControl { get; set; }

		/// <summary>
		/// Adding puts the item on, plays its mesh effect, starts the animation of the category
		/// found through its linked holder's parent id, and records the statistic; removing only
		/// takes it off. Both paths then run ShapingRoleData.RecoveryCurRoleSet, reset camera and
		/// rotation, and announce the change.
		/// </summary>
		private void OnChangeRoleDress(ZenmeNia.TallenorRoleDressItemHolder itemHolder, bool add)
		{
			if (Role == null)
			{
				return;
			}

			if (add)
			{
				Role.Dress.AddDressItem(itemHolder.id, null);
				PlayDressEffect(itemHolder.id);

				// Get category's animation and play
				string categoryId = itemHolder.LinkedDressItemHolder.ParentHolder.id;
				PlayCategoryAnim(categoryId);

				CommitGameCenterData(itemHolder.id);
			}
			else
			{
				Role.Dress.RemoveDressItem(itemHolder.id, null);
			}

			ShapingRoleData shapingData = new ShapingRoleData();
			shapingData.RecoveryCurRoleSet(Role);
			ResetRoleToCategoryPosition();
			RoleDressChangedSignal.Dispatch(Role);
		}		

		private void PlayDressEffect(string dressItemId)
		{
			ZenmeNia.TallenorDressItemModelSet itemSet = Role.Dress.GetDressItem(dressItemId);
			foreach(SkinnedMeshRenderer renderer in itemSet.ItemRenderers)
			{
				ZenmeNia.TallenorSkinnedMeshEffect.Create(renderer);
			}
		}

		/// <summary>
		/// Counts a use of this item id, then submits the total read back under the key_fashionista
		/// user data key.
		/// </summary>
		private void CommitGameCenterData(string dressItemId)
		{
			GLDControl.StatisticsUnit.IncreaseDifferenceCount(GLD.GLDStatisticsDifferenceCountType.UseDress, dressItemId);

			int currCount = GLDControl.StatisticsUnit.GetDifferenceCount(GLD.GLDStatisticsDifferenceCountType.UseDress);
			GameCenterData.Instance.AddUserData("key_fashionista", currCount);   
		}
		#endregion

		#region ANIMATION
		[Inject] public DressupConfigData ConfigData { get; set; }

		/// <summary>
		/// Disables Role.Animation and swaps in this view's controller, keeping the original for
		/// CleanAnimator. When no Animator is found nothing changes, and CleanAnimator does nothing
		/// either.
		/// </summary>
		private void InitAnimator()
		{
			_roleAnimator = Role.GetComponentInChildren<Animator>(true);
			if (_roleAnimator == null)
			{
				return;
			}

			Role.Animation.enabled = false;

			_originalAnimatorController = _roleAnimator.runtimeAnimatorController;
			_roleAnimator.runtimeAnimatorController = _animatorController;

			_animatorSwitcher.TargetAnimator = _roleAnimator;
		}

		private void CleanAnimator()
		{
			if (_roleAnimator == null)
			{
				return;
			}

			_animatorSwitcher.TargetAnimator = null;			
			_roleAnimator.runtimeAnimatorController = _originalAnimatorController;
			_roleAnimator = null;
			Role.Animation.enabled = true;
		}

		private void PlayCategoryAnim(string categoryId)
		{
			DressupSpecialAnimData animData = ConfigData.GetCategoryAnimData(categoryId);
			if (animData == null)
			{
				return;
			}

			StartCoroutine(PlayCatgoryAnimAsync(animData));
		}

		private IEnumerator PlayCatgoryAnimAsync(DressupSpecialAnimData animData)
		{
			// If a same category anim is playing now, do not play again
			if( (_playingAnimData != null) && (animData == _playingAnimData) )
			{
				yield break;
			}

			// A length of zero or less means nothing played, so the marker is left untouched.
			float animLength = _animatorSwitcher.PlaySpecialClip(animData);
            if(animLength <= 0)
            {
                yield break;
            }

			_playingAnimData = animData;
			yield return new WaitForSeconds(animLength);
			// A later anim may have taken the marker; only this anim's own marker is cleared.
			if (_playingAnimData == animData)
				_playingAnimData = null;
		}
		#endregion

		#region CATEGORY
		[Inject] public DressupDressCategoryChangedSignal DressCategoryChangedSignal { get; set; }

		private void OnDressCategoryChanged(DressupCategoryConfigData categoryData)
		{
			if( categoryData == null )
			{
				return;
			}

			_currCategoryData = categoryData;
			ResetRoleToCategoryPosition();
		}

		/// <summary>
		/// Both the slide-in and a category are needed. A category change before Show ends only
		/// stores its data, and the move happens when Show completes.
		/// </summary>
		private void ResetRoleToCategoryPosition()
		{
			if( !_roleIsReady || (_currCategoryData == null) )
			{
				return;
			}

			InitCameraMovement();
			Vector3 cameraTargetPos = (_currCategoryData.UseSpecificCameraPos ) ? _currCategoryData.SpecificCameraPos : _cameraOriginalTransInfo.Position;
			MoveCameraTo(cameraTargetPos);
			ResetRoleRotation();
		}
		#endregion

		#region GESTURES
		[Inject] public ZenmeNia.TouchPriority.TouchPriorityControl TouchPriorityControl { get; set; }

		private void InitTouchs()
		{
			TouchPriorityControl.EnableTouch<DragGesture>(ZenmeNia.TouchPriority.PriorityTouchType.Drag, OnSceneDrag);
			TouchPriorityControl.EnableTouch<PinchGesture>(ZenmeNia.TouchPriority.PriorityTouchType.Pinch, OnScenePinch);
		}

		private void CleanTouchs()
		{
			TouchPriorityControl.DisableTouch<DragGesture>(ZenmeNia.TouchPriority.PriorityTouchType.Drag, OnSceneDrag);
			TouchPriorityControl.DisableTouch<PinchGesture>(ZenmeNia.TouchPriority.PriorityTouchType.Pinch, OnScenePinch);
		}

		private void OnSceneDrag(DragGesture gesture)
		{
			switch (gesture.Phase)
			{
				case ContinuousGesturePhase.Started:
					// The first delta fixes the axis for the whole drag, and ties go to rotation,
					// e.g. a first delta of (3, 3) rotates.
					_shouldRotateRole = Mathf.Abs(gesture.DeltaMove.x) >= Mathf.Abs(gesture.DeltaMove.y);
					break;

				case ContinuousGesturePhase.Updated:
					if(_shouldRotateRole)
					{
						RotateRole(-gesture.DeltaMove.x);
					}
					else
					{
						MoveCamera(-gesture.DeltaMove.y);
					}
					break;
			}
		}

		private void OnScenePinch(PinchGesture gesture)
		{
			switch (gesture.Phase)
			{
				case ContinuousGesturePhase.Updated:
					ZoomCamera(gesture.Delta);
					break;
			}
		}
		#endregion

		#region CAMERA MOVEMNET
		public Transform CameraPoint { get; set; }

		/// <summary>
		/// Runs once, on the first category reset. It reads the field of view from a Camera under
		/// CameraPoint, or else from a Cinemachine virtual camera. It saves the camera's parent and
		/// transform and places the rig there, turned level toward the role. It then reparents the
		/// camera under the rig and derives the drag and zoom ratios.
		/// </summary>
		private void InitCameraMovement()
		{
			if(_cameraOriginalTransInfo != null )
			{
				return;
			}

			Camera camera = CameraPoint.GetComponentInChildren<Camera>();
			if( camera != null )
			{
				float vFov = camera.fieldOfView;
				// Horizontal field of view is taken as vertical times aspect, e.g. 60 degrees at
				// aspect 0.5625 gives 33.75.
				_cameraMovement.FieldOfView = new Vector2(vFov * camera.aspect, vFov);
			}
			else
			{
				Cinemachine.CinemachineVirtualCamera vCam = CameraPoint.GetComponentInChildren<Cinemachine.CinemachineVirtualCamera>();
				if( vCam != null )
				{
					float vFov = vCam.m_Lens.FieldOfView;
					_cameraMovement.FieldOfView = new Vector2(vFov * vCam.m_Lens.Aspect, vFov);
				}
			}			

			Transform cameraTrans = CameraPoint.transform;
			_cameraOrignalParent = cameraTrans.parent;
			_cameraOriginalTransInfo = new ZenmeNia.TallenorTransformInfo(cameraTrans, false);

			Transform movementTrans = _cameraMovement.transform;
			_cameraOriginalTransInfo.ApplyToTransform(movementTrans);
			Vector3 directionWithRole = Role.transform.position - movementTrans.position;
			// Removing the rig's up component keeps the look direction level, so the rig only yaws
			// toward the role.
			directionWithRole = Vector3.ProjectOnPlane(directionWithRole, movementTrans.up);
			Quaternion rot = Quaternion.LookRotation(directionWithRole);
			movementTrans.rotation = rot;

			cameraTrans.SetParent(_cameraMovement.transform);
			_cameraMovement.Init();

			float distWithRole = directionWithRole.magnitude;
			float hFov = Mathf.Tan(_cameraMovement.FieldOfView.x * Mathf.Deg2Rad / 2);
			// World width visible at the role's distance per screen pixel, e.g. distance 5,
			// horizontal FOV 60 degrees (tan 30 ≈ 0.577) and width 1080 give 5 × 0.577 × 2 / 1080
			// ≈ 0.0053 units per pixel.
			_cameraMoveRatio = distWithRole * hFov * 2 / Screen.width;
			// For example, 5 × 2 / 1080 ≈ 0.0093 units per pinch pixel.
			_cameraZoomRatio = distWithRole * 2 / Screen.width;

			InitRoleRotation();
		}

		private void CleanCameraMovement()
		{
			if(_cameraOriginalTransInfo == null )
			{
				return;
			}

			Transform cameraTrans = CameraPoint.transform;
			cameraTrans.SetParent(_cameraOrignalParent);
			_cameraOriginalTransInfo.ApplyToTransform(cameraTrans);
		}

		private void MoveCamera(float pixelDelta)
		{
			StopCameraTween(true);
			_cameraMovement.MoveY(pixelDelta * _cameraMoveRatio);
		}

		private void ZoomCamera(float pixelDelta)
		{
			StopCameraTween(true);
			_cameraMovement.MoveZ(pixelDelta * _cameraZoomRatio);
		}

		private void MoveCameraTo(Vector3 pos)
		{
			StopCameraTween(false);
			LeanTween.move(_cameraMovement.gameObject, pos, _cameraTweenTime).setEaseInOutQuad();
		}

		/// <summary>
		/// Gestures enable the movement component and cancel any rig tween, while MoveCameraTo
		/// disables the component for as long as its tween runs.
		/// </summary>
		private void StopCameraTween(bool enableMove)
		{			
			_cameraMovement.enabled = enableMove;
			LeanTween.cancel(_cameraMovement.gameObject);
		}
		#endregion

		#region ROLE ROTATION
		private void InitRoleRotation()
		{
			// A drag across the full screen width turns the role once around, e.g. 1/3 degree per
			// pixel at 1080 pixels.
			_roleRotateRatio = 360.0f / Screen.width;
		}

		private void RotateRole(float pixelDelta)
		{
			Role.transform.Rotate(0, pixelDelta * _roleRotateRatio, 0);
		}

		private void ResetRoleRotation()
		{
			LeanTween.cancel(Role.gameObject);
			LeanTween.rotateLocal(Role.gameObject, Vector3.zero, _cameraTweenTime).setEaseInOutQuad();
		}
		#endregion
	}
}
