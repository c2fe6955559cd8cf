/*
 * Gates entry into a styling scene behind its lock. When GlobalData reports the scene locked, a
 * GameSceneLockManager is created and the NPC is highlighted instead of loading; otherwise loading
 * starts at once. The manager's back action restores the NPC, then loads if the scene has since
 * unlocked or exits the styling module otherwise, and destroys the manager object.
 */
using UnityEngine;
using ZenmeNia;
using Game.Store;

namespace Game.Map.Entrance
{
	public class LockedSceneStylingEntrance : MapStylingModuleEntrance
	{
		#region Highlight
		[Header("Map Camera Mask")]
		[SerializeField]
		private Camera _maskCamera;

		#endregion

		private bool _isSceneLocked;

		private GameSceneLockManager _gameSceneLockPopup;

		#region StartLoading
		[Inject]
		public GameGlobalData GlobalData { get; set; }
		protected override void StartLoadingToEnter()
		{
			if (!AddSceneLock())
			{
				StartLoading();
			}
		}
		#endregion 

		#region Scene Locked
		/// <summary>
		/// Moves the NPC hierarchy onto the NPC layer and shows the mask camera, copying the
		/// virtual camera's field of view so the mask matches the scene view.
		/// </summary>
		private void HighlightNpc()
		{
			NPC.transform.SetSelfAndChildLayer(GameLayerID.NPC);
			if (_maskCamera == null)
			{
				return;
			}
			_maskCamera.gameObject.SetActive(true);
			var cinemachineVirtualCamera = CameraPoint as Cinemachine.CinemachineVirtualCamera;
			if (cinemachineVirtualCamera != null)
			{
				_maskCamera.fieldOfView = cinemachineVirtualCamera.m_Lens.FieldOfView;
			}	
		}

		private void NormalNpc()
		{
			NPC.transform.SetSelfAndChildLayer(GameLayerID.Default);
			if (_maskCamera != null)
			{
				_maskCamera.gameObject.SetActive(false);
			}
		}

		private bool AddSceneLock()
		{
			_isSceneLocked = GlobalData.IsSceneLocked(StylingSceneId);
			if (_isSceneLocked)
			{
				_gameSceneLockPopup = GameSceneLockManager.Create(StylingSceneId);
				_gameSceneLockPopup.BackClickAction = OnBackEnd;
				HighlightNpc();
			}
			return _isSceneLocked;
		}

		private void StartLoading()
		{
			StartupStylingModule();
		}

		private void OnBackEnd()
		{
			NormalNpc();

			if (!GlobalData.IsSceneLocked(StylingSceneId))
			{
				StartLoading();
			}
			else
			{
				OnStylingModuleExited(StylingType);
			}
			ClearPrefab();
		}

		private void ClearPrefab()
		{
			if (_gameSceneLockPopup != null)
			{
				Destroy(_gameSceneLockPopup.gameObject);
			}
		}
		#endregion
	}
}
