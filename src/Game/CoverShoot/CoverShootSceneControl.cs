/*
 * Runs the cover-shoot scene from three camera shots through to the exit. Start collects the photo
 * views by ID, starts the contest show in photo mode and spawns a round control chosen by the
 * global shoot type. Each take-photo click flashes the screen and shoots the next view. After the
 * third shot, the photo-selection UI opens and a background fades in, then the round control and
 * 3D objects are removed. Button signals then step through filter and stickers, uploading and
 * preview. PlayEnd or Escape leads to the map, and Clear empties CoverShootData and deletes photo
 * files that were not saved.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.IO;
using ZenmeNia;
using TabTale;
using strange.extensions.signal.impl;
using Game.GLD;
using Game.StylingProgress;

namespace Game.CoverShoot
{
	public class CoverShootSceneControl : GameView
	{

		#region UI Objects

		[SerializeField]
		private Image _panelBg;
		[SerializeField]
		private Transform _uiParent;
		private GameObject _curUIPrefab;
		[SerializeField]
		private RectTransform m_Camera_White;
        [SerializeField]
        private GameObject m_CameraEffect;
        [SerializeField]
		private GameObject m_ShotButton;
		[SerializeField]
		private Text _shotCounter;


        #endregion

        #region Scene Objects
        private TallenorRoleEntity _curRole;
        private string _roleAnimatorName;
		private CoverShootPhotoView m_CurShootView;
		private CoverShootCameraControl m_CameraControl;
		/// <summary>
		/// Keyed by each child view's PhotoID. The shot sequence indexes CS_Cover_01 to
		/// CS_Cover_03, so all three must be present.
		/// </summary>
		private Dictionary<CoverPhotoID, CoverShootPhotoView> m_ShotViewDict;
		[SerializeField]
		private GameObject[] _3DSceneObject;

		private float _roleOriginShadowY;

		[Inject]
		public SaveImageSignal m_SavePhotoSingal{get;set;}
		[Inject]
		public TallenorRoleControl RoleControl { get; set; }

		[Inject]
		public TallenorUIButtonClickSignal ButtonClickSignal { get; set; }
		[Inject]
		public TallenorUIButtonTriggerClickSignal ButtonTriggerClickSignal { get; set; }

		[Inject]
		public GameGlobalData GlobalData { get; set; }

		#endregion

		#region Round Objects
		private CSFansTypeControl _csFansTypeControl;
		private CSJudgeControl _csJudgeControl;
		private CSReplayControl _csReplay;
		[SerializeField]
		private Transform _typeJudgesPos;

		private CoverShootStep _curStep;
		#endregion
		
		[Inject]
		public Game.Role.GameRoleModule gameRoleModule { get; set; }
		[Inject]
		public GLDControl m_GLDConrol {get;set;}

		protected override void Start ()
		{
			base.Start ();
			Init();
			CheckType();
		}

		private void Init()
		{
			_curRole = RoleControl.CurRole;

			_panelBg.gameObject.SetActive(false);
			// The counter shows shots left: 3 here, then 2, then 1, then hidden, as
			// GetNextShootView hands out each view.
			_shotCounter.text = "3";

			m_CameraControl = GetComponentInChildren<CoverShootCameraControl>();

			m_ShotViewDict = new Dictionary<CoverPhotoID, CoverShootPhotoView>();
			CoverShootPhotoView[] shotViews = GetComponentsInChildren<CoverShootPhotoView>();
			foreach(var s in shotViews)
			{
				// Add throws if two child views share a PhotoID.
				m_ShotViewDict.Add(s.PhotoID,s);
			}
			
			// Only the first view starts selected; PhotoShot selects the next one after each shot.
			m_ShotViewDict[CoverPhotoID.CS_Cover_01].SetSelectedEnable(true);

			TallenorAudio.PlayBgMusic("bgm/tallenor_acrobat_activities_music");

			// GLD Progress Start Check
			if(gameRoleModule.ContestSaveData.contestMode == ContestMode.Photo)
			{
				m_GLDConrol.ContestUnit.StartShow();
			}


			// Marks the photo FTUE step done on the first visit; later visits skip the call.
			if(!m_GLDConrol.FTUEUnit.IsStepCompleted(GLDFTUEStepId.Photo))
			{
				m_GLDConrol.FTUEUnit.CompleteStep(GLDFTUEStepId.Photo);
			}
		}

		private void CheckType()
		{
			CoverShootType type = GlobalData.CurShootType;

			switch(type)
			{
			case CoverShootType.Fans:
				_roleAnimatorName = "CS_fans_animator";
				// Fans and Judges reset the camera position before disabling camera control.
				// Training only disables it.
				m_CameraControl.InitCamarePos();
				m_CameraControl.enabled = false;
				_csFansTypeControl = TallenorLoad.Instantiate<CSFansTypeControl>("CSFansTypeControl");
				break;
			case CoverShootType.Judges:
				_roleAnimatorName = "CS_judges_animator";
				m_CameraControl.InitCamarePos();
				m_CameraControl.enabled = false;
				// The judges control is parented at _typeJudgesPos and given the camera control
				// here. It reads the camera control in its own Start, which comes later.
				_csJudgeControl = TallenorLoad.Instantiate<CSJudgeControl>("CSJudgeControl",_typeJudgesPos.transform);
				_csJudgeControl.CameraControl = m_CameraControl;
				break;
			case CoverShootType.Training:
				_csReplay = TallenorLoad.Instantiate<CSReplayControl>("CSReplayControl");
				m_CameraControl.enabled = false;
				break;
			}

			// Only Judges moves the role, onto _typeJudgesPos with its rotation. Fans and Training
			// leave the role where it is.
			SetPos(_curRole.transform,type);
		}

		private void SetPos(Transform trans,CoverShootType type)
		{
			switch(type)
			{
			case CoverShootType.Fans:
				break;
			case CoverShootType.Judges:
				trans.SetPositionAndRotation(_typeJudgesPos.position,_typeJudgesPos.rotation);
				break;
			}
		}

		protected override void AddListeners ()
		{
			base.AddListeners ();
			m_SavePhotoSingal.AddListener(SetSavePath);
			ButtonClickSignal.AddListener(OnButtonClick);
			ButtonTriggerClickSignal.AddListener(OnButtonTrigger);
		}

		protected override void RemoveListeners ()
		{
			base.RemoveListeners ();
			m_SavePhotoSingal.RemoveListener(SetSavePath);
			ButtonClickSignal.RemoveListener(OnButtonClick);
			ButtonTriggerClickSignal.RemoveListener(OnButtonTrigger);
		}

		private void OnButtonClick(TallenorUINormalButton button)
		{
			if(button.ButtonID == TallenorUIButtonID.Common_Back)
			{
				PlayEnd();
				return;
			}
			switch(button.ButtonKey)
			{
			case "takePhoto":
				// PhotoShot turns TouchEnable off until the shot and the next-view selection are
				// done.
				StartCoroutine(PhotoShot());
				break;
			case "SureSelect":
				ChangePrefab(CoverShootStep.FilterSticker);
				break;
			case "btnStickerNext":
				ChangePrefab(CoverShootStep.Uploaing);
				// This runs after the uploading panel is added. ChangePrefab keeps the
				// filter-sticker prefab for that step, so its stickers still exist when their
				// infos are saved.
				SaveStickerInfos();
				break;
			}
		}

		private void OnButtonTrigger(TallenorUIButtonIDProperty buttonId)
		{
			switch(buttonId.Second)
			{
			case "uploadingNext":
				ChangePrefab(CoverShootStep.Preview);
				break;
			// The preview panel sends this outside photo contest mode, once its progress step
			// completes.
			case "PreviewNext":
				PlayEnd();
				break;
			}
		}

		/// <summary>
		/// Stickers whose Unity object was destroyed are skipped so only stickers still on the
		/// photo are saved.
		/// </summary>
		private void SaveStickerInfos()
		{
			var coverShootData = CoverShootData.Instance;
			for (int i = 0; i < coverShootData.Stickers.Count; i++) 
			{
				var item = coverShootData.Stickers[i];
				if(item != null)
				{
					coverShootData.PlayerStickerSaveInfos.Add(item.CreateStickerSaveInfo());
				}
			}
		}

		private void ChangePrefab (CoverShootStep step)
		{
			// The uploading panel is added on top and is not stored in _curUIPrefab, so the
			// filter-sticker prefab stays until the Preview step destroys it.
			if (step == CoverShootStep.Uploaing) 
			{
				TallenorLoad.Instantiate("UIPrefabs/UpLoadingPanel",_uiParent);
				return;
			}
			if(_curUIPrefab != null)
			{
				Object.Destroy(_curUIPrefab);
			}

			string name = GetPrefabName(step);

			_curUIPrefab = TallenorLoad.Instantiate(name,_uiParent);
		}

		/// <summary>
		/// Prefab Names
		/// </summary>
		/// <returns>The prefab name.</returns>
		/// <param name="step">Step.</param>
		private string GetPrefabName(CoverShootStep step)
		{
			switch(step)
			{
			case CoverShootStep.SelectPhoto:
				return "UIPrefabs/SelectPhoto";
			case CoverShootStep.FilterSticker:
				return "UIPrefabs/Prefab_FilterSticker";
			case CoverShootStep.Uploaing:
				return "UIPrefabs/UpLoadingPanel";
			case CoverShootStep.Preview:
				return "UIPrefabs/PreviewPanel";
			default:
				// Any other step has no prefab.
				return null;
			}
		}

		private void FideIn(Image image)
		{
			image.gameObject.SetActive(true);
			image.color = Color.clear;
			LeanTween.value(image.gameObject,
				(value)=>
				{
					image.color = value; 
				},Color.clear,Color.white,0.8f).setEaseOutQuad().setOnComplete(SceneObjectClean);	
		}

		private IEnumerator PhotoShot()
		{
            TallenorAudio.PlaySound("contest/camera_flash");
            m_CameraEffect.SetActive(false);
			TallenorMainController.Instance.TouchEnable = false;
			// The flash goes to white in 0.1 s and back to transparent in 0.1 s before the shot is
			// taken.
			LeanTween.color(m_Camera_White,Color.white,0.1f);
			yield return new WaitForSeconds(0.1f);
			Color whiteColor = new Color(1,1,1,0);
			LeanTween.color(m_Camera_White,whiteColor,0.1f);
			yield return new WaitForSeconds(0.1f);


			m_CurShootView = GetNextShootView();

			// Waits for the view's own shot coroutine to finish before restoring the camera effect
			// and selecting the next view.
			yield return StartCoroutine(m_CurShootView.TakeShoot());

			m_CameraEffect.SetActive(true);
			
			// After shot 1, view 2 is selected; after shot 2, view 3. After shot 3 the shot button
			// is hidden and photo selection opens.
			if(m_CurShootView.PhotoID == CoverPhotoID.CS_Cover_01)
			{
				m_ShotViewDict[CoverPhotoID.CS_Cover_02].SetSelectedEnable(true);
			}
			else if(m_CurShootView.PhotoID == CoverPhotoID.CS_Cover_02)
			{
				m_ShotViewDict[CoverPhotoID.CS_Cover_03].SetSelectedEnable(true);
			}
			else if(m_CurShootView.PhotoID == CoverPhotoID.CS_Cover_03)
			{
				m_ShotButton.SetActive(false);
				ChangePrefab(CoverShootStep.SelectPhoto);
				
				FideIn(_panelBg);
			}
			TallenorMainController.Instance.TouchEnable = true;
		}

		private CoverShootPhotoView GetNextShootView()
		{
			// The first call returns view 1 and sets the counter to "2". After view 1 it returns
			// view 2 and sets "1". After view 2 it returns view 3 and hides the counter's parent.
			if(m_CurShootView == null)
			{
				_shotCounter.text = "2";
				return m_ShotViewDict[CoverPhotoID.CS_Cover_01];
			}
			else if(m_CurShootView.PhotoID == CoverPhotoID.CS_Cover_01)
			{
				_shotCounter.text = "1";
				return m_ShotViewDict[CoverPhotoID.CS_Cover_02];
			}
			else if(m_CurShootView.PhotoID == CoverPhotoID.CS_Cover_02)
			{
				_shotCounter.transform.parent.gameObject.SetActive(false);
				return m_ShotViewDict[CoverPhotoID.CS_Cover_03];
			}
			else
			{
				//原理不执行此方法
				return m_ShotViewDict[CoverPhotoID.CS_Cover_01];
			}
		}

		private void PlayEnd()
		{
			Clear();
			TallenorMainController.EnterScene(TallenorSceneID.Map);
		}

		private void Clear()
		{
			if(_curRole != null)
			{
				_curRole.Shadow.EnableFollowFreezeY(_roleOriginShadowY);
			}

			var data = CoverShootData.Instance;
			// Empties the shared singleton's stickers, saved sticker infos and photo dictionary,
			// so the next cover shoot starts from nothing.
			data.Stickers.Clear();
			data.PlayerStickerSaveInfos.Clear();
			data.PlayerPhotoDict.Clear();
			_curUIPrefab = null;
			DeleteTempFile();
			base.OnDisable ();
			Resources.UnloadUnusedAssets();
		}

		private void SceneObjectClean()
		{
			CleanControl();
			if(_3DSceneObject == null)
				return;
			foreach(var go in _3DSceneObject)
			{
				if(go != null)
				{
					Object.Destroy(go);
				}
			}
			_curRole.gameObject.SetActive(false);
		}

		private void CleanControl()
		{
			if(_csFansTypeControl != null)
				Object.Destroy(_csFansTypeControl.gameObject);
			if(_csJudgeControl != null)
				Object.Destroy(_csJudgeControl.gameObject);
			if(_csReplay != null)
				Object.Destroy(_csReplay.gameObject);
		}

		private void DeleteTempFile()
		{
			if(m_ShotViewDict == null)
				return;
			foreach(var shot in m_ShotViewDict)
			{
				// A path blanked by SetSavePath fails File.Exists, so photos that were saved are
				// kept.
				if(File.Exists(shot.Value.SavePath))
				{
					File.Delete(shot.Value.SavePath);
				}
			}
		}

		private void SetSavePath(string _SavePath, System.Action<bool> callback)
		{
			foreach(var shot in m_ShotViewDict)
			{
				if(shot.Value.SavePath == _SavePath)
				{
					// Blanking the path of the saved photo keeps DeleteTempFile from removing that
					// file.
					shot.Value.SavePath = string.Empty;
				}
			}
		}

		protected override void OnDestroy ()
		{
			base.OnDestroy ();
			Clear();
		}

		private void Update()
		{
			if(Input.GetKeyUp(KeyCode.Escape)) 
			{
				// Escape enters the map without PlayEnd, so Clear is left to OnDestroy.
				TallenorMainController.EnterScene(TallenorSceneID.Map);
			}
		}
	}
}
