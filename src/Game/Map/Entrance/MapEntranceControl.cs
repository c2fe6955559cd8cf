/*
 * Central controller for map entrances. On register it indexes its entrances by id, NPC trigger
 * collider and styling type, and restores an entrance saved as in progress with that entrance's
 * camera already live. A startup signal selects an entrance, saves it, signals will-enter and
 * requests a camera blend. Camera-switch-ended events then drive the rest: a successful blend to
 * the entrance camera enters it, and one back to the main camera finishes the exit, signals exited
 * and clears the saved id.
 */
using System.Collections.Generic;
using Cinemachine;
using ZenmeNia;
using Game.CinemaSwitch;
using Game.GLD;
using Game.Misc;
using TabTale;
using UnityEngine;

namespace Game.Map.Entrance
{
	public class MapEntranceControl : GameView, IBackButtonOwner
	{
		[SerializeField]
		MapEntranceBase[] _entrances;

		/// <summary>
		/// Set from startup until the blend back to the main camera completes; while it is set,
		/// further startups are ignored.
		/// </summary>
		MapEntranceBase _currEntrance;

		[SerializeField]
		CinemachineVirtualCameraBase _mainVirtualCamera;

		/// <summary>
		/// For duplicate ids, colliders and styling types the first registration wins and later
		/// ones are skipped.
		/// </summary>
		Dictionary<MapEntranceId, MapEntranceBase> _entranceDic = new Dictionary<MapEntranceId, MapEntranceBase>();
		Dictionary<Collider, MapEntranceBase> _entranceColliders = new Dictionary<Collider, MapEntranceBase>();
		Dictionary<GLDStylingType, MapEntranceBase> _stylingEntrances = new Dictionary<GLDStylingType, MapEntranceBase>();

		[SerializeField]
		CinemachineBlendDefinition _cinemaBlend = new CinemachineBlendDefinition(CinemachineBlendDefinition.Style.EaseInOut, 2f);

		[Inject]
		public MapEntranceControlModule ControlModule { get; set; }

		protected override void OnRegister()
		{
			base.OnRegister();
			ControlModule.RegisterControl(this);
			InitEntrances();
			RestoreCurrEntrance();
            RestoreCurrEntranceCamera();
		}

		protected override void OnUnRegister()
		{
			ControlModule.UnRegisterControl(this);
			base.OnUnRegister();
		}

		protected override void AddListeners()
		{
			base.AddListeners();
            MapSceneEnteredSignal.AddListener(OnMapSceneEntered);
			HitSceneElementSignal.AddListener(OnHitSceneElement);
			EntranceStartupSignal.AddListener(OnEntranceStartup);
			EntranceShowNPCSignal.AddListener(OnEntranceShowNPC);
			EntranceHideNPCSignal.AddListener(OnEntranceHideNPC);
			SwitchCameraEndedSignal.AddListener(OnSwitchCameraEnded);
		}

		protected override void RemoveListeners()
		{
			SwitchCameraEndedSignal.RemoveListener(OnSwitchCameraEnded);
			EntranceShowNPCSignal.RemoveListener(OnEntranceShowNPC);
			EntranceHideNPCSignal.RemoveListener(OnEntranceHideNPC);
			MapSceneEnteredSignal.RemoveListener(OnMapSceneEntered);
			HitSceneElementSignal.RemoveListener(OnHitSceneElement);
			EntranceStartupSignal.RemoveListener(OnEntranceStartup);
			base.RemoveListeners();
		}

		[Inject]
		public MapHitSceneElementSignal HitSceneElementSignal { get; set; }

		[Inject]
		public MapEntranceHittedSignal EntranceHittedSignal { get; set; }

		[Inject]
		public MapEntranceStartupSignal EntranceStartupSignal { get; set; }

		[ContextMenu("init entrances")]
		void InitEntrances()
		{
			// An empty serialized list falls back to every MapEntranceBase among the children.
			if (_entrances == null || _entrances.Length <= 0)
			{
				_entrances = GetComponentsInChildren<MapEntranceBase>();
			}

			foreach (MapEntranceBase entrance in _entrances)
			{
				RegisterEntrance(entrance);
			}
		}

		void OnHitSceneElement(Collider hitCollider)
		{
			MapEntranceBase entrance = GetEntrance(hitCollider);
			if (entrance != null)
			{
				OnEntranceHitted(entrance.EntranceId);
			}
		}

		void RegisterEntrance(MapEntranceBase entrance)
		{
			if (!_entranceDic.ContainsKey(entrance.EntranceId))
			{
				_entranceDic.Add(entrance.EntranceId, entrance);
			}

			// Only NPC trigger colliders map back to entrances, so OnHitSceneElement ignores hits
			// on any other collider.
			Collider[] colliders = entrance.NPC.Triggers;

			if (colliders != null)
			{
				foreach (Collider collider in colliders)
				{
					if (!_entranceColliders.ContainsKey(collider))
					{
						_entranceColliders.Add(collider, entrance);
					}
				}
			}

			// Only MapStylingEntranceBase entrances are indexed by styling type; the star bar
			// looks these up as fly-in start points.
			MapStylingEntranceBase stylingEntrance = entrance as MapStylingEntranceBase;
			if (stylingEntrance != null && !_stylingEntrances.ContainsKey(stylingEntrance.StylingType))
			{
				_stylingEntrances.Add(stylingEntrance.StylingType, stylingEntrance);
			}
		}

		public MapEntranceBase GetEntrance(MapEntranceId entranceId)
		{
			return _entranceDic.GetValue(entranceId);
		}

		MapEntranceBase GetEntrance(Collider hitCollider)
		{
			return _entranceColliders.GetValue(hitCollider);
		}

		public MapEntranceBase GetStylingEntrance(GLDStylingType stylingType)
		{
			return _stylingEntrances.GetValue(stylingType);
		}

		void OnEntranceHitted(MapEntranceId entranceId)
		{
			TallenorAudio.PlaySound("button_click_02");
			EntranceHittedSignal.Dispatch(entranceId);
		}

		void OnEntranceStartup(MapEntranceId entranceId)
		{
			// One entrance at a time: a startup while another is current, or for an id with no
			// entrance, does nothing.
			if (_currEntrance != null)
			{
				return;
			}

			MapEntranceBase entrance = GetEntrance(entranceId);

			if (entrance == null)
			{
				return;
			}

			_currEntrance = entrance;
			StartupCurrEntrance();
		}

		[Inject]
		public MapEntranceExitedSignal EntranceExitedSignal { get; set; }

		[Inject]
		public MapEntranceWillEnterSignal EntranceWillEnterSignal { get; set; }

		[Inject]
		public MapSceneEnteredSignal MapSceneEnteredSignal { get; set; }

		[Inject]
		public MapEntranceShowNPCSignal EntranceShowNPCSignal { get; set; }

		[Inject]
		public MapEntranceHideNPCSignal EntranceHideNPCSignal { get; set; }

		[Inject]
		public GLDControl GLDControl { get; set; }

		[Inject]
		public Common.GroupItemStateModel GroupItemStateModel { get; set; }

		void OnMapSceneEntered()
		{
			ExitCurrEntrance();
		}

		public void OnEntranceExited(MapEntranceBase entrance)
		{
			// Exit reports from entrances that are not current are ignored.
			if (entrance != _currEntrance)
			{
				return;
			}

			ExitCurrEntrance();
		}

		void OnEntranceShowNPC()
		{
			// Iterates the collider map, so an entrance is visited once per trigger collider and
			// one without triggers is skipped.
			foreach (MapEntranceBase entrance in _entranceColliders.Values)
			{
				entrance.NPC.Show();
			}
		}

		void OnEntranceHideNPC(MapEntranceId excludedEntranceId)
		{
			foreach (MapEntranceBase entrance in _entranceColliders.Values)
			{
				if (entrance.EntranceId == excludedEntranceId) continue;
				entrance.NPC.Hide();
			}
		}

		#region Logic

		void RestoreCurrEntrance()
		{
			// The saved in-progress id becomes the current entrance again on register, before
			// RestoreCurrEntranceCamera reads it.
			MapEntranceId inProgressEntranceId = GLDControl.MapUnit.InProgressEntranceId;
			_currEntrance = GetEntrance(inProgressEntranceId);
		}

		void StartupCurrEntrance()
		{
			if (_currEntrance == null)
			{
				return;
			}

			// Saved before the blend, so RestoreCurrEntrance on a later register can find it.
			GLDControl.MapUnit.RegisterInProgressEntrance(_currEntrance.EntranceId);
			EntranceWillEnterSignal.Dispatch(_currEntrance.EntranceId);
			// The idle pose stays off while the camera blends in; OnCurrEntranceExited turns it
			// back on.
			_currEntrance.NPC.EnableIdlePose(false);

			SwitchCamera(_currEntrance.CameraPoint, _cinemaBlend);
		}

		void EnterCurrEntrance()
		{
			// The item group is keyed by the enum name of the entrance id.
			GroupItemStateModel.SwitchGroup(_currEntrance.EntranceId.ToString());
			_currEntrance.Enter();
		}

		void ExitCurrEntrance()
		{
			GroupItemStateModel.ClearAllGroupTempUnlockInfos();
			// Item state returns to the map group now, but _currEntrance stays set until the main
			// camera blend ends.
			GroupItemStateModel.SwitchGroup("map");
			
			SwitchCamera(_mainVirtualCamera, _cinemaBlend);
		}

		void OnCurrEntranceExited()
		{
			// With no current entrance the exited signal still goes out with None, and the star
			// bar starts a fly-in on it regardless of id.
			MapEntranceId exitedEntranceId = MapEntranceId.None;

			if (_currEntrance != null)
			{
				exitedEntranceId = _currEntrance.EntranceId;
				_currEntrance.NPC.EnableIdlePose(true);
				CleanEntranceAssets();
				_currEntrance = null;
            }

            EntranceExitedSignal.Dispatch(exitedEntranceId);
			GLDControl.MapUnit.UnRegisterInProgressEntrance(exitedEntranceId);
		}

		void CleanEntranceAssets()
		{
			// Unloads unused assets asynchronously after leaving an entrance.
			StartCoroutine(TallenorWait.WaitForYield(Resources.UnloadUnusedAssets()));
		}

		#endregion

		#region Camera

		[Inject]
		public CinemaSwitchCameraSignal SwitchCameraSignal { get; set; }

		[Inject]
		public CinemaSwitchCameraEndedSignal SwitchCameraEndedSignal { get; set; }

		void OnSwitchCameraEnded(CinemachineVirtualCameraBase virtualCamera, CinemaSwitchEndStatus endStatus)
		{
			// A blend that ends without success changes nothing, so the entrance neither enters
			// nor exits.
			if (endStatus != CinemaSwitchEndStatus.Success)
			{
				return;
			}

			SwitchCameraEnd(virtualCamera);
		}

		void RestoreCurrEntranceCamera()
		{
			if (_currEntrance == null) return;
            CinemachineVirtualCameraBase currCameraPoint = _currEntrance.CameraPoint;
			// Gives the entrance camera the main camera's priority and zeroes the main one, so
			// Cinemachine picks the entrance camera without a SwitchCamera dispatch.
			currCameraPoint.Priority = _mainVirtualCamera.Priority;
			_mainVirtualCamera.Priority = 0;
		}

		void SwitchCamera(CinemachineVirtualCameraBase virtualCamera, CinemachineBlendDefinition blend)
		{
			SwitchCameraSignal.Dispatch(virtualCamera, blend);
		}

		void SwitchCameraEnd(CinemachineVirtualCameraBase virtualCamera)
		{
			// Ending on the current entrance's camera enters it, ending on the main camera
			// finishes the exit, and any other camera is ignored.
			bool isEnteringCamera = _currEntrance != null && virtualCamera == _currEntrance.CameraPoint;
			if (isEnteringCamera)
			{
				EnterCurrEntrance();
			}
			else if (virtualCamera == _mainVirtualCamera)
			{
				OnCurrEntranceExited();
			}
		}

		#endregion

		#region IBackButtonOwner

		public TallenorUINormalButton CloseButton
		{
			get { return null; }
		}

		public bool IsShowed
		{
			// Counts as shown for as long as an entrance is current, including both camera blends.
			get { return _currEntrance != null; }
		}

		public bool IsBackButtonHolded
		{
			get { return IsShowed; }
		}

		#endregion
	}
}
