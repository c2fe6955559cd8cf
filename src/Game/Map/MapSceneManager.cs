/*
 * Drives the map scene. It sets up a camera that the player drags and pinches within computed
 * limits, routes taps to scene elements by raycast, shows or hides the base panels, reacts to
 * entrance signals, and chains up to three sub flows: scene FTUE, end show and end-show FTUE. The
 * scene starts suspended; after loading, SceneEnter restores any saved camera and fills the
 * pending sub-flow list. StartGamePlay, run after an entrance exits or a sub flow ends, shows the
 * panels and starts the next pending flow, or enables camera movement once none remain. The
 * in-progress flow and the camera transform are kept in gldControl.MapUnit so a return from replay
 * can resume. MapSceneModule binds the scene's signals, touch control and sub-modules.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using ZenmeNia;
using Cinemachine;
using Game.Misc;
using Game.GLD;
using ZenmeNia.TouchPriority;
using Game.Map.Entrance;
using Game.FTUE;
using Game.Role;
using Game.CinemaSwitch;
using Game.StylingProgress;
using System.Linq;
using Game.Map.EndShow;
using Game.Map.Styling;
using Game.Common;

namespace Game.Map
{
	public class MapSceneManager : GameGenericSceneBase
	{
		[SerializeField]
		private CinemachineBrain _cameraEntity;
		[SerializeField]
		private Vector2 _cameraLookRange = new Vector2(-3f, 3f);
		[SerializeField]
		private float _cameraNearDistance = 2.4f;
		[SerializeField]
		private float _cameraStandardDistance = 7f;
		[SerializeField]
		private TallenorTweenShowOrHide[] _basePanels;
		[SerializeField]
		private ObjectViewportMovement _cameraMovement;

		/// <summary>
		/// Defaults only; InitCameraMovement replaces both ratios using the camera's pixel width.
		/// </summary>
		private float _cameraMoveRatio = 0.025f;
		private float _cameraZoomRatio = 0.08f;

		protected override void OnRegister()
		{
			base.OnRegister();
			InitGlobals();
			InitCameraMovement();
		}
		protected override void Start()
		{
			base.Start();
			// Camera movement and base panels stay off until something calls StartGamePlay.
			SuspendGamePlay();
		}
		protected override void AddListeners()
		{
			base.AddListeners();
			InitTouchs();
			EntranceHittedSignal.AddListener(OnEntranceHitted);
			EntranceExitedSignal.AddListener(OnEntranceExited);
			EntranceWillEnterSignal.AddListener(OnEntranceWillEnter);
			SceneReturnedFromReplaySignal.AddListener(OnSceneReturnedFromReplay);
			RecordCameraInfoSignal.AddListener(OnRecordCameraInfo);
			FTUESceneFlowEndedSignal.AddListener(OnFTUESceneFlowEnded);
			EndShowFlowEndedSignal.AddListener(OnEndShowFlowEnded);
			FTUEEndShowFlowEndedSignal.AddListener(OnFTUEEndShowFlowEnded);
		}
		protected override void RemoveListeners()
		{
			EntranceHittedSignal.RemoveListener(OnEntranceHitted);
			EntranceExitedSignal.RemoveListener(OnEntranceExited);
			EntranceWillEnterSignal.RemoveListener(OnEntranceWillEnter);
			SceneReturnedFromReplaySignal.RemoveListener(OnSceneReturnedFromReplay);
			RecordCameraInfoSignal.RemoveListener(OnRecordCameraInfo);
			FTUESceneFlowEndedSignal.RemoveListener(OnFTUESceneFlowEnded);
			EndShowFlowEndedSignal.RemoveListener(OnEndShowFlowEnded);
			FTUEEndShowFlowEndedSignal.RemoveListener(OnFTUEEndShowFlowEnded);
			CleanTouchs();
			base.RemoveListeners();
		}
		protected override void OnLoadingFinished()
		{
			base.OnLoadingFinished();
			SceneEnter();
		}

		protected override bool OnBackButtonPress()
		{
			// While the rank video popup is in progress, the back press is refused and never
			// reaches the base handling.
			if(this.gldControl.MapUnit.IsRankVideoPopupInProgress)
			{
				return false;
			}
			return base.OnBackButtonPress();
		}

		protected override void OnBackButtonClick()
		{
			// A shown back button owner takes the press: its close button is clicked, and where it
			// holds the back button the press ends there.
			bool isHolded = false;
			foreach (IBackButtonOwner owner in GetComponentsInChildren<IBackButtonOwner>().Where(owner => owner.IsShowed))
			{
				if (owner.CloseButton != null)
				{
					owner.CloseButton.OnPointerClick(null);
				}
				isHolded |= owner.IsBackButtonHolded;
			}
			if (!isHolded)
			{
				base.OnBackButtonClick();
			}
		}
		#region Globals
		[Inject]
		public CinemaSwitchControl CinemaSwitchControl { get; set; }

		public CinemachineBrain CameraEntity
		{
			get { return _cameraEntity; }
		}

		private void InitGlobals()
		{
			// Shares the brain with CinemaSwitchControl; this runs in OnRegister before
			// InitCameraMovement reads the brain's output camera.
			CinemaSwitchControl.CameraEntiry = _cameraEntity;
		}
		#endregion
		#region Scene touchs
		[Inject]
		public TouchPriorityControl TouchPriorityControl { get; set; }

		[Inject]
		public MapHitSceneElementSignal HitSceneElementSignal { get; set; }

		private void InitTouchs()
		{
			TouchPriorityControl.EnableTouch<TapGesture>(PriorityTouchType.Tap, OnSceneTap);
			TouchPriorityControl.EnableTouch<DragGesture>(PriorityTouchType.Drag, OnSceneDrag);
			TouchPriorityControl.EnableTouch<PinchGesture>(PriorityTouchType.Pinch, OnScenePinch);
		}

		private void CleanTouchs()
		{
			TouchPriorityControl.DisableTouch<TapGesture>(PriorityTouchType.Tap, OnSceneTap);
			TouchPriorityControl.DisableTouch<DragGesture>(PriorityTouchType.Drag, OnSceneDrag);
			TouchPriorityControl.DisableTouch<PinchGesture>(PriorityTouchType.Pinch, OnScenePinch);
		}

		private void OnSceneTap(TapGesture gesture)
		{
			var camera = _cameraEntity.OutputCamera;
			RaycastHit hitInfo;
			// Casts from the tap position through the brain's output camera out to its far clip
			// plane; a miss dispatches nothing.
			if (!TallenorRay.RaycastByScreenPos(camera, gesture.Position, out hitInfo, camera.farClipPlane, -5))
			{
				return;
			}
			HitSceneElementSignal.Dispatch(hitInfo.collider);
		}

		private void OnSceneDrag(DragGesture gesture)
		{
			var phase = gesture.Phase;
			// Only the Updated phase moves the camera; other phases are ignored, and nothing
			// happens while camera movement is disabled.
			if (phase != ContinuousGesturePhase.Updated)
			{
				return;
			}
			if (!IsCameraMoveEnabled)
			{
				return;
			}
			// The horizontal delta is negated before it is scaled by _cameraMoveRatio.
			MoveCamera(-gesture.DeltaMove.x);
		}

		private void OnScenePinch(PinchGesture gesture)
		{
			var phase = gesture.Phase;
			if (phase != ContinuousGesturePhase.Updated)
			{
				return;
			}
			if (!IsCameraMoveEnabled)
			{
				return;
			}
			ZoomCamera(gesture.Delta);
		}
		#endregion
		#region Entering scene
		[Inject]
		public MapSceneEnteredSignal SceneEnteredSignal { get; set; }
		[Inject]
		public MapSceneReturnedFromReplaySignal SceneReturnedFromReplaySignal { get; set; }

		private void SceneEnter()
		{
			ResumeCameraInfo();
			// None keeps all three sub flows pending.
			InitSubFlow(GLDMapSubFlowId.None);
			SceneEnteredSignal.Dispatch();
		}

		private void OnSceneReturnedFromReplay()
		{
			ResumeCameraInfo();
			// Only rebuilds the pending list from the stored flow; the flow itself starts at the
			// next StartGamePlay. With nothing stored, the map becomes playable right away.
			GLDMapSubFlowId subFlowId = gldControl.MapUnit.InProgressSubFlowId;
			if(subFlowId == GLDMapSubFlowId.None)
			{
				ShowBasePanel();
				EnableCameraMovement(true);
				return;
			}
			InitSubFlow(subFlowId);
		}
		#endregion
		#region Gameplay
		private void StartGamePlay()
		{
			ShowBasePanel();
			if(StartSubFlow())
			{
				return;
			}
			EnableCameraMovement(true);
		}

		private void SuspendGamePlay()
		{
			EnableCameraMovement(false);
			HideBasePanel();
		}
		#endregion
		#region Entrance handle
		[Inject]
		public MapEntranceHittedSignal EntranceHittedSignal { get; set; }
		[Inject]
		public MapEntranceStartupSignal EntranceStartupSignal { get; set; }
		[Inject]
		public MapEntranceWillEnterSignal EntranceWillEnterSignal { get; set; }
		[Inject]
		public MapEntranceExitedSignal EntranceExitedSignal { get; set; }

		private void OnEntranceHitted(MapEntranceId entranceId)
		{
			// Entrance taps are ignored while any sub flow is still pending, including before the
			// first one has started.
			if(HasInProgressSubSlow)
			{
				return;
			}
			StartupEntrance(entranceId);
		}
		private void OnEntranceExited(MapEntranceId entranceId)
		{
			// StartGamePlay is deferred by one frame after the exit.
			StartCoroutine(TallenorWait.WaitForFrame(1, StartGamePlay));
		}

		private void OnEntranceWillEnter(MapEntranceId entranceId)
		{
			SuspendGamePlay();
			// The camera transform is saved so ResumeCameraInfo can put it back when the scene is
			// entered again or a replay returns.
			RecordCameraInfo();
		}

		private void StartupEntrance(MapEntranceId entranceId)
		{
			EntranceStartupSignal.Dispatch(entranceId);
		}
		#endregion
		#region Ui
		private void ShowBasePanel()
		{
			foreach (TallenorTweenShowOrHide panel in _basePanels)
			{
				panel.Show();
			}
		}
		private void HideBasePanel()
		{
			foreach (TallenorTweenShowOrHide panel in _basePanels)
			{
				panel.Hide();
			}
		}
		protected override void OnButtonClickWithButtonId(TallenorUINormalButton button, TallenorUIButtonID buttonID)
		{
			base.OnButtonClickWithButtonId(button, buttonID);
			switch(buttonID)
			{
				case TallenorUIButtonID.Map_Avatar:
					TallenorMainController.ShowPopup("ProfilePopup");
					break;
				case TallenorUIButtonID.Map_Store:
					TallenorMainController.Instance.ShowMainStorePopup(button.transform.position);
					break;
			}
		}
		#endregion
		#region Camera movement
		[Inject]
		public MapRecordCameraInfoSignal RecordCameraInfoSignal { get; set; }

		public ObjectViewportMovement CameraMovement
		{
			get { return _cameraMovement; }
		}

		private void OnRecordCameraInfo()
		{
			RecordCameraInfo();
		}

		/// <summary>
		/// Camera movement is on exactly when the ObjectViewportMovement component is enabled; drag
		/// and pinch check this.
		/// </summary>
		private bool IsCameraMoveEnabled
		{
			get { return _cameraMovement.enabled; }
		}

		private void RecordCameraInfo()
		{
			gldControl.MapUnit.RegisterInProgressCameraTrans(_cameraMovement.transform);
		}

		private void ResumeCameraInfo()
		{
			TallenorTransformInfo info = gldControl.MapUnit.InProgressMainCameraTransInfo;
			// Null means nothing was recorded. A saved transform is applied once and then
			// unregistered, so a later resume leaves the camera where it is.
			if(info == null)
			{
				return;
			}
			info.ApplyToTransform(_cameraMovement.transform);
			gldControl.MapUnit.UnRegisterInProgressCameraTrans();
		}

		private void EnableCameraMovement(bool enable)
		{
			_cameraMovement.enabled = enable;
		}

		private void InitCameraMovement()
		{
			Camera camera = _cameraEntity.OutputCamera;
			// The horizontal field of view is taken as the vertical field of view times the
			// aspect.
			_cameraMovement.FieldOfView = new Vector2(camera.fieldOfView * camera.aspect, camera.fieldOfView);
			_cameraMovement.ZRange = new Vector2(0, _cameraNearDistance);
			// Tan of half the horizontal FOV, times the near distance, gives half the visible
			// width at that distance, and each end of the look range is pulled in by it. Example:
			// vertical 60 and aspect 1.5 give 90 horizontal, tan 45 = 1, distance 2.4; at x 0 the
			// range (-3, 3) becomes (-0.6, 0.6).
			float angle = Mathf.Tan(_cameraMovement.FieldOfView.x * Mathf.Deg2Rad / 2);
			float distance = _cameraNearDistance * angle;
			float posX = _cameraMovement.transform.position.x;
			Vector2 xRange = _cameraLookRange;
			xRange.x += posX + distance;
			xRange.y += posX - distance;
			_cameraMovement.XRange = xRange;
			_cameraMovement.Init();
			// The move ratio is the visible width at the standard distance divided by the pixel
			// width, so a drag across the full screen moves about one view width. Example: 7 * 1 *
			// 2 / 1080 ≈ 0.013 per pixel. The zoom ratio leaves out the tan factor.
			_cameraMoveRatio = _cameraStandardDistance * angle * 2 / camera.pixelWidth;
			_cameraZoomRatio = _cameraStandardDistance * 2 / camera.pixelWidth;
		}

		private void MoveCamera(float pixelDelta)
		{
			_cameraMovement.MoveX(pixelDelta * _cameraMoveRatio);
		}

		private void ZoomCamera(float pixelDelta)
		{
			_cameraMovement.MoveZ(pixelDelta * _cameraZoomRatio);
		}
		#endregion
		#region Sub flow

		/// <summary>
		/// Holds the sub flows that still have to run; it stays null until SceneEnter or a replay
		/// return calls InitSubFlow.
		/// </summary>
		private Dictionary<GLDMapSubFlowId, Action> _pendingSubFlows;// mark orders

		private void InitSubFlow(GLDMapSubFlowId inProgressSubFlowId)
		{
			_pendingSubFlows = new Dictionary<GLDMapSubFlowId, Action>()
			{
				{ GLDMapSubFlowId.SceneFTUE, StartFTUESceneFlow },
				{ GLDMapSubFlowId.EndShow, StartEndShowFlow },
                { GLDMapSubFlowId.EndShowFTUE, StartFTUEEndShowFlow }
			};
			if(inProgressSubFlowId == GLDMapSubFlowId.None)
			{
				return;
			}
			// Drops every flow ordered before the in-progress one, so a resume starts from it.
			// Example: with EndShow in progress, SceneFTUE is removed and EndShow and EndShowFTUE
			// stay. An id not in this list removes all three.
			List<GLDMapSubFlowId> subFlowIdOrders = new List<GLDMapSubFlowId>()
			{
				GLDMapSubFlowId.SceneFTUE,
				GLDMapSubFlowId.EndShow,
				GLDMapSubFlowId.EndShowFTUE
			};
			foreach(GLDMapSubFlowId subFlowId in subFlowIdOrders)
			{
				if(subFlowId == inProgressSubFlowId)
				{
					break;
				}
				_pendingSubFlows.Remove(subFlowId);
			}
		}

		private bool StartSubFlow()
		{
			if(!HasInProgressSubSlow)
			{
				return false;
			}
			// Takes the first entry the dictionary enumerates and records it as in progress in
			// MapUnit before running it, so a replay return can find it.
			var pair = _pendingSubFlows.First();
			gldControl.MapUnit.RegisterInProgressSubFlow(pair.Key);
			pair.Value();
			return true;
		}

		private bool HasInProgressSubSlow
		{
			get { return _pendingSubFlows != null && _pendingSubFlows.Count > 0; }
		}

		private void OnSubFlowEnded(GLDMapSubFlowId subFlowId)
		{
			// Removes the finished flow and clears its in-progress record; StartGamePlay then
			// starts the next pending flow, or turns camera movement on when none remain. Example:
			// SceneFTUE ends, EndShow starts, and its ended signal starts EndShowFTUE.
			if(_pendingSubFlows != null)
			{
				_pendingSubFlows.Remove(subFlowId);
				gldControl.MapUnit.UnRegisterInProgressSubFlow(subFlowId);
			}
			StartGamePlay();
		}
		#endregion
		#region FTUE flow
		[Inject]
		public FTUEStartSceneFlowSignal FTUEStartSceneFlowSignal { get; set; }
		[Inject]
		public FTUESceneFlowEndedSignal FTUESceneFlowEndedSignal { get; set; }

		[Inject]
		public FTUEStartEndShowFlowSignal FTUEStartEndShowFlowSignal { get; set; }
		[Inject]
		public FTUEEndShowFlowEndedSignal FTUEEndShowFlowEndedSignal { get; set; }

		private void OnFTUESceneFlowEnded()
		{
			OnSubFlowEnded(GLDMapSubFlowId.SceneFTUE);
		}

		private void StartFTUESceneFlow()
		{
			FTUEStartSceneFlowSignal.Dispatch();
		}

		private void OnFTUEEndShowFlowEnded()
		{
			OnSubFlowEnded(GLDMapSubFlowId.EndShowFTUE);
		}

		private void StartFTUEEndShowFlow()
		{
			FTUEStartEndShowFlowSignal.Dispatch();
		}
		#endregion
		#region End show
		[Inject]
		public MapEndShowStartFlowSignal EndShowStartFlowSignal { get; set; }
		[Inject]
		public MapEndShowFlowEndedSignal EndShowFlowEndedSignal { get; set; }

		private void OnEndShowFlowEnded()
		{
			// Fired by MapEndShowControl once its whole end-show sequence has finished.
			OnSubFlowEnded(GLDMapSubFlowId.EndShow);
		}

		private void StartEndShowFlow()
		{
			EndShowStartFlowSignal.Dispatch();
		}
		#endregion
	}

	public class MapSceneModule : TallenorSceneModuleBase
	{
		#region TallenorModule

		protected override void InitSignals()
		{
			base.InitSignals();
			Bind<MapHitSceneElementSignal>();
			Bind<MapSceneEnteredSignal>();
			Bind<MapSceneReturnedFromReplaySignal>();
			Bind<MapRecordCameraInfoSignal>();
		}

		protected override void CleanSignals()
		{
			Unbind<MapHitSceneElementSignal>();
			Unbind<MapSceneEnteredSignal>();
			Unbind<MapSceneReturnedFromReplaySignal>();
			Unbind<MapRecordCameraInfoSignal>();
			base.CleanSignals();
		}

		protected override void InitObjects()
		{
			base.InitObjects();
			// Priorities are configured before the control is bound, so the scene's injected
			// TouchPriorityControl already has them.
			TouchPriorityControl touchPriorityControl = TallenorLoad.GetOrAddComponent<TouchPriorityControl>(gameObject);
			touchPriorityControl.SetTouchPriorities(PriorityTouchType.Pinch, PriorityTouchType.Drag, PriorityTouchType.Tap);
			touchPriorityControl.SetTouchPriorities(PriorityTouchType.Drag, PriorityTouchType.Tap);
			BindValue(touchPriorityControl);
		}

		protected override void CleanObjects()
		{
			Unbind<TouchPriorityControl>();
			base.CleanObjects();
		}

		protected override void InitSubModules()
		{
			base.InitSubModules();
			BindSubModule<CinemaSwitchModule>();
			BindSubModule<MapEntranceControlModule>();
			BindSubModule<MapStylingControlModule>();
			BindSubModule<StylingProgressModule>();
			BindSubModule<FTUESceneFlowModule>();
			BindSubModule<MapEndShowModule>();			
		}

		protected override void CleanSubModules()
		{
			UnbindSubModule<FTUESceneFlowModule>();
			UnbindSubModule<MapEndShowModule>();
			UnbindSubModule<MapEntranceControlModule>();
			UnbindSubModule<MapStylingControlModule>();
			UnbindSubModule<StylingProgressModule>();
			UnbindSubModule<CinemaSwitchModule>();
			base.CleanSubModules();
		}
		#endregion
	}
}
