/*
 * Shows the finished cover photo and counts its heart votes up before handing off. Start rebuilds
 * the photo from CoverShootData (image, saved stickers, chosen filter), asks the contest unit for
 * a vote result and tweens the heart number up to the player's votes. When the tween ends, photo
 * contests go straight to the results control. Other modes report progress and wait for the
 * completed signal before dispatching PreviewNext.
 */
using UnityEngine;
using UnityEngine.UI;
using strange.extensions.signal.impl;
using ZenmeNia;
using TabTale;
using Game.StylingProgress;
using Game.GLD;
using Game.Contest;
using Game.Role;

namespace Game.CoverShoot
{
	public class CSPreviewPanel : GameView 
	{
		[SerializeField]
		private Image _imageContent;
		[SerializeField]
		private Text _heartNumText;
		[SerializeField]
		private Transform _starStartPos;
		[SerializeField]
		private GameObject _particle;

        private int _counter;
        private float _time = 2;
        private int _playerVoteCount;
        private int _aiVoteCount;
        private bool InFirstFailedGuide;
        
        private GLDContestShowVoteResult _voteResult;

		#region 注入

		[Inject]
		public TallenorUIButtonTriggerClickSignal ButtonTriggerClickSignal{get;set;}
		[Inject]
		public StylingProgresssReachSignal ProgresssReachSignal{get;set;}
		[Inject]
		public StylingProgresssCompletedSignal ProgresssCompletedSignal { get; set; }

        [Inject]
        public GameRoleModule gameRoleModule { get; set; }
        [Inject]
        public GLDControl m_GLDConrol { get; set; }
        #endregion

        #region 进入 退出

        protected override void AddListeners ()
		{
			base.AddListeners ();
			ProgresssCompletedSignal.AddListener(OnProcessComplete);
		}

		protected override void RemoveListeners ()
		{
			ProgresssCompletedSignal.RemoveListener(OnProcessComplete);
		}

		#endregion

		#region 功能

		protected override void Start ()
		{
			base.Start ();

			SetImage();
			HeartNumRise();
		}

		private void SetImage()
		{
			_imageContent.sprite = CCTool.TextureToSprite(CoverShootData.Instance.PlayerTargetPhoto);
			var coverShootData = CoverShootData.Instance;

			// Stickers are recreated from the save infos that the scene control collects when the
			// sticker step ends, not from live sticker objects.
			coverShootData.CreateStickers(_imageContent.transform,CoverShootData.Instance.PlayerStickerSaveInfos);

			int type = coverShootData.PlayerFilterType;
			// -1 means no filter. Any other value is cast to GameInstaFilterType and must be a key
			// of FilterDataDic.
			if(type != -1)
			{
				var filter = coverShootData.FilterDataDic[(GameInstaFilterType)type];
				_imageContent.material = filter.GenerateFilterMaterial();
				_imageContent.SetMaterialDirty();
			}
		}

		private void HeartNumRise()
		{
            InFirstFailedGuide = gameRoleModule.ContestSaveData.IsInFirstFailed;
		    _voteResult = m_GLDConrol.ContestUnit.GenerateShowVoteResult(InFirstFailedGuide);
            _playerVoteCount = _voteResult.PlayerVotes;

			int targetNum = _playerVoteCount;
			// Counting starts at 80% rounded up, over the 2 s in _time. For example, 50 votes
			// tween from 40 to 50, and 7 votes tween from 6 (5.6 rounded up) to 7.
			int startNum = Mathf.CeilToInt(_playerVoteCount * 0.8f);
			LeanTween.value(_heartNumText.gameObject,
				(value)=>
				{
					_heartNumText.text = Mathf.CeilToInt(value).ToString(); 
				},startNum,targetNum,_time).setOnComplete(delegate {
					EndPreview();
				});
			// The click sound started on the text's object keeps going until EndPreview stops it
			// when the count finishes.
			TallenorAudio.PlayOnTarget(_heartNumText.gameObject, "button_click_10", true);
		}

		private void EndPreview()
		{
			TallenorAudio.StopOnTarget(_heartNumText.gameObject);
            if(gameRoleModule.ContestSaveData.contestMode == ContestMode.Photo)
            {
                OnProcessComplete(GLDStylingType.Photo);
            }
            else
            {
                // Non-photo modes pass the star start position to the progress system and continue
                // only when ProgresssCompletedSignal calls OnProcessComplete.
                ProgresssReachSignal.Dispatch(GLDStylingType.Photo,_starStartPos.position);
            }
        }

		private void OnProcessComplete(GLDStylingType type)
		{
			if(type == GLDStylingType.Photo)
			{
                if(gameRoleModule.ContestSaveData.contestMode == ContestMode.Photo)
                {
                    PhotoContestControl.Create(_voteResult, TallenorMainController.Canvas_UI.transform);
                    if(_particle!=null)
                        Destroy(_particle);
                }
                else
                {
                    GameCenterData.Instance.AddRoleBehavior("key_photofreak");
                    // PreviewNext is handled by the scene control, which clears the cover-shoot
                    // data and enters the map.
                    ButtonTriggerClickSignal.Dispatch(new TallenorUIButtonIDProperty("PreviewNext"));
                }
            }
		}
		#endregion
	}
}
