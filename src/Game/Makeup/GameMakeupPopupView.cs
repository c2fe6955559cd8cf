/*
 * Drives the side panel where the player picks makeup or hair items for the current role. Show
 * slides the panel in, and only when that tween ends does Init rebuild the data, the category
 * buttons and the usage sets for this showing. Category clicks arrive through the injected signal
 * at OnCategoryClick, which swaps the item grid and, for hair, opens a 21-color strip. Item and
 * color clicks write the choice into the role module's makeup data, save it, apply it to the role,
 * play effects and report first uses to styling progress and contest bonuses. Hide closes the
 * color strip first, then slides the panel out and calls the caller's action.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using ZenmeNia;
using Game.StylingProgress;
using TabTale;
using Game.Misc;

namespace Game.Makeup
{
	public class GameMakeupPopupView : GameView, IBackButtonOwner {
        #region Public properties
        /// <summary>
        /// Holds the category buttons of the current showing; InitCategories destroys and refills
        /// it each time.
        /// </summary>
        public List<MakeupCategoryButton> CategoryButtonList = new List<MakeupCategoryButton> ();
		[Inject]
		public MakeupCategoryClickSignal categoryClickSignal {
			get; set;
		}

		[Inject]
		public StylingProgressAddStepSignal ProgressAddStepSignal {
			get; set;
		}

		[Inject]
		public Game.Role.GameRoleModule gameRoleModule {
			get; set;
		}

        [Inject]
        public TallenorRoleControl roleControl {
            get; set;
        }

        [Inject]
        public Game.StylingScene.StylingSceneData SceneData{ get; set;}
        #endregion

        #region Private properties
        private GameMakeupData _makeupData;
		private MakeupRoleData _makeupRoleData;
		private MakeupRoleControl _makeupControl;
        /// <summary>
        /// Copied from the scene data in InitDatas; it picks the category list (Makeup or Hair) and
        /// which category opens first.
        /// </summary>
        private Game.GLD.GLDStylingType _curModuleStylingType;

        [SerializeField]
		private Transform _categoryScrollGrid;

        [SerializeField]
        private TallenorScrollControl m_ItemScroll;

        [SerializeField]
		private Transform _hairColorGrid;
		[SerializeField]
		private Transform _colorGridParent;

		[SerializeField]
		private MakeupEffectControl _effectControl;
        private List<MakeupItemButton> m_ButtonList = new List<MakeupItemButton>();
		/// <summary>
		/// The category whose items fill the grid; a click on this same button is ignored.
		/// </summary>
		private MakeupCategoryButton m_CurCategoryButton;

        [SerializeField]
        private GameObject _viewParent;

        [SerializeField]
        private Transform _hideTras;
        [SerializeField]
        private Transform _showTras;

        private const float _time = 0.3f;

        /// <summary>
        /// The item button drawn as selected, so a later click on another item can clear it.
        /// </summary>
        private MakeupItemButton m_SelectButton;
        private MakeupHairColorButton m_SelectColorButton;

		[SerializeField]
		private GameObject _firstColor;

		//Gld logic
		private HashSet<string>             _usedItemIds;
		/// <summary>
		/// Recreated on every Init, so first-use progress steps and RV bonus flags count once per
		/// item, color or bonus key within one showing.
		/// </summary>
		private HashSet<int>                _usedColorItemIndexes;
		private HashSet<string>             _bonusElementIds;

        [SerializeField]
        private TallenorUINormalButton _closeButton;
        /// <summary>
        /// Read by the back-button owner; it turns true only after the slide-in finishes and false
        /// as soon as Hide starts.
        /// </summary>
        private bool _isShowed;
        #endregion

        #region Life cycle
        /// <summary>
        /// The base class's listeners go on first and come off last, so the category listener lives
        /// inside the base listener lifetime.
        /// </summary>
        protected override void AddListeners()
		{
			base.AddListeners();
			this.categoryClickSignal.AddListener(OnCategoryClick);
		}
		protected override void RemoveListeners()
		{
			this.categoryClickSignal.RemoveListener(OnCategoryClick);
			base.RemoveListeners();
		}

		public void Init()
        {
            InitDatas();
            InitCategories();
			InitItemUsedState();
        }

        /// <summary>
        /// Init runs inside the tween's completion, so categories and items are built only once the
        /// panel sits at the shown position.
        /// </summary>
        public void Show()
        {
            LeanTween.moveLocalX(_viewParent, this._showTras.localPosition.x, _time).setEaseInOutQuad().setOnComplete(() =>
            {
                this._isShowed = true;
                Init();
            });
        }

        /// <summary>
        /// _isShowed drops before the animation, so the panel stops counting as shown while it is
        /// still sliding out.
        /// </summary>
        public void Hide(System.Action endAction)
        {
            this._isShowed = false;

            this.StartCoroutine(HideCoroutine(endAction));
        }

        /// <summary>
        /// The 0.15 s wait lets the color strip start sliding away before the whole panel moves;
        /// endAction runs when the 0.3 s slide-out completes.
        /// </summary>
        IEnumerator HideCoroutine(System.Action endAction)
        {
            this.HideHairColorPanel();
            yield return new WaitForSeconds(0.15f);

            LeanTween.moveLocalX(_viewParent, _hideTras.localPosition.x, _time).setEaseInOutQuad().setOnComplete(endAction);
        }
        #endregion

        #region Private functions
        /// <summary>
        /// A fresh GameMakeupData and MakeupRoleControl are made per Init and bound to the role
        /// current at that moment.
        /// </summary>
        private void InitDatas() {
            this._curModuleStylingType = this.SceneData.StylingType;
            this._makeupRoleData = this.gameRoleModule.MakeUpData;
            this._makeupData = new GameMakeupData ();
            this._makeupControl = new MakeupRoleControl ();
            this._makeupControl.SetRole (this.roleControl.CurRole, this.gameRoleModule.MakeUpData);
        }

        #region Item uid used state
        [Inject]
        public Game.GLD.GLDControl GLDControl {
        	get;set;
        }

		/// <summary>
		/// Must run before any item click, since OnItemUsed and OnColorItemUsed add into these
		/// sets.
		/// </summary>
		private void InitItemUsedState() {
			_usedItemIds = new HashSet<string>();
			_usedColorItemIndexes = new HashSet<int>();
			_bonusElementIds = new HashSet<string>();
		}
		/// <summary>
		/// Add returns true only the first time an item id is seen, so each item adds one progress
		/// step, flagged as locked when its lock type is not Non. A bonus key is recorded once, so
		/// several RV items in one RV-locked category reach the UseRV flag a single time.
		/// </summary>
		private void OnItemUsed(MakeupItemButton item, MakeupCategoryButton inCategory)
		{
			string bonusElementKey;
			TallenorLockType lockType = GetItemLockType(item, inCategory, out bonusElementKey);
			bool isFirstUse = _usedItemIds.Add(item.ItemData.GetItemOnlyId());
			if(isFirstUse){
				ProgressAddStepSignal.Dispatch(lockType != TallenorLockType.Non);
			}
			if(lockType == TallenorLockType.RV){
				if(_bonusElementIds.Add(bonusElementKey)){
					this.GLDControl.ContestUnit.ReachBonusFlag(Game.GLD.GLDContestBonusType.UseRV);
				}
			}
		}

		/// <summary>
		/// A locked category wins over its items: the key becomes the category name and the
		/// category's lock type is returned. Otherwise the item's own id and lock type are used,
		/// e.g. an RV hair item yields its item id as key.
		/// </summary>
		private TallenorLockType GetItemLockType(MakeupItemButton item, MakeupCategoryButton inCategory, out string bonusElementKey) {
			if(inCategory != null && inCategory.LockType != TallenorLockType.Non){
				bonusElementKey = inCategory.CategoryData.Category.ToString();
				return inCategory.LockType;
			}
			bonusElementKey = item.ItemData.GetItemOnlyId();
			return item.LockType;
		}

		/// <summary>
		/// Colors count by index, so picking color 5 twice in a showing adds one progress step,
		/// always flagged as unlocked.
		/// </summary>
		private void OnColorItemUsed(MakeupHairColorButton colorItem) {
			if(_usedColorItemIndexes.Add(colorItem.ColorIndex)){
				ProgressAddStepSignal.Dispatch(false);
			}
		}
		#endregion

		#region Category init
		/// <summary>
		/// Any styling type other than Makeup or Hair leaves the list empty, so no buttons are made
		/// and nothing is dispatched.
		/// </summary>
		private void InitCategories () {
            var categoryList = new List<GameMakeupCategoryData> ();
            MakeupCategoryButton defaultBtn = null;
            MakeupCategoryButton eyeShadowBtn = null;

            if (this._curModuleStylingType == Game.GLD.GLDStylingType.Makeup) {
                categoryList = this._makeupData.GetMakeupCategoryList ();
            }
            if (this._curModuleStylingType == Game.GLD.GLDStylingType.Hair) {
                categoryList = this._makeupData.GetHairCategoryList ();
            }
            // The buttons of an earlier showing go, so each showing has one set of categories.
            foreach (var oldBtn in CategoryButtonList) {
                Destroy (oldBtn.gameObject);
            }
            CategoryButtonList.Clear ();
            // defaultBtn keeps the first button made; eyeShadowBtn keeps the last Eyeshadow one.
            for (int i = 0; i < categoryList.Count; i++) {
                MakeupCategoryButton btn = MakeupCategoryButton.Create (categoryList [i], this._categoryScrollGrid);
                if (defaultBtn == null) {
                    defaultBtn = btn;
                }
                if (btn.CategoryData.Category == GameMakeupCategory.Eyeshadow)
                    eyeShadowBtn = btn;
                CategoryButtonList.Add (btn);
            }
            // Dispatching the signal instead of calling OnCategoryClick directly goes through the
            // same listener path as a user click. Hair opens on its first category; Makeup and the
            // default case open on Eyeshadow, and nothing opens if that category is absent.
            switch (this._curModuleStylingType) {
                case Game.GLD.GLDStylingType.Hair:
                    if (defaultBtn != null) {
                        this.categoryClickSignal.Dispatch (defaultBtn);
                    }
                    break;
                case Game.GLD.GLDStylingType.Makeup:
                    if (eyeShadowBtn != null) {
                        this.categoryClickSignal.Dispatch (eyeShadowBtn);
                    }
                    break;
                default:
                    if (eyeShadowBtn != null) {
                        this.categoryClickSignal.Dispatch (eyeShadowBtn);
                    }
                    break;
            }
		}

		/// <summary>
		/// Hair shows the color strip next to the items; every other category slides it away.
		/// </summary>
		private void OnCategoryClick(MakeupCategoryButton pButton) {
			if (m_CurCategoryButton == pButton) {
				return;
			}
			if (pButton.CategoryData.Category == GameMakeupCategory.Hair) {
				this.InitHairColorItems ();
			}else{
				this.HideHairColorPanel();
			}

			m_CurCategoryButton = pButton;

			this.StartCoroutine(this.UpdateItemList(pButton.CategoryData));
		}

		/// <summary>
		/// Touch and scrolling stay off for the whole swap, so no click lands on items that are
		/// being removed or built. The grid slides 768 down over 0.3 s, the wait matches that
		/// slide, and the end-of-frame waits space the clear, the rebuild and the re-enable a frame
		/// apart.
		/// </summary>
		IEnumerator UpdateItemList(GameMakeupCategoryData data)
		{
			TallenorMainController.Instance.TouchEnable = false;
			m_ItemScroll.ScrollRect.enabled = false;

			CCAction.MoveLocalY(this.m_ItemScroll.GridGroup.gameObject, -768f, 0.3f, LeanTweenType.linear);
			yield return new WaitForSeconds(0.3f);

			m_ItemScroll.Clear();
			yield return new WaitForEndOfFrame();


			// Runs a frame after the clear because it sizes the grid from childCount.
			InitCategoryItems(data.Category);
			yield return new WaitForEndOfFrame();

			m_ItemScroll.ScrollRect.enabled = true;
			TallenorMainController.Instance.TouchEnable = true;
		}
		#endregion

		// Item init
		private void InitCategoryItems(GameMakeupCategory category)
		{
			// The grid's layout comes from the category, so the column count used below depends on
			// the category.
			m_ItemScroll.GridGroup.SetInfo(GameMakeupData.GetGridInfo(category));

			var itemList = this._makeupData.GetMakeupItemList(category);
			var prefabsPath = this._makeupData.GetMakeupCategoryData (category).ItemPrefabsPath;
			// The role's saved item index for this category marks which new button starts
			// selected.
			var currSelected = this._makeupRoleData.GetItemData(category).index;
			if(itemList != null)
			{
				for (int i = 0; i < itemList.Count; i++) {
					MakeupRoleItemData data = itemList[i];

					MakeupItemButton btn = MakeupItemButton.Create(prefabsPath, m_ItemScroll.GridGroup.transform);
					btn.InitInfo (data);
					btn.onItemClick = OnItemClick;

					if (data.index == currSelected) {
						btn.SetSelected (true);
						this.m_SelectButton = btn;
					}
				}
			}

			// Grid height is rows times (cell height + spacing), with rows rounded up: 10 items at
			// 3 per row gives 10 % 3 = 1, so 3 + 1 = 4 rows. constraintCount must not be zero.
			int constraintCount = m_ItemScroll.GridGroup.constraintCount;
			int itemCount = m_ItemScroll.GridGroup.transform.childCount;
			float cellSizeY = m_ItemScroll.GridGroup.cellSize.y;
			float paddingY = m_ItemScroll.GridGroup.spacing.y;

			int lineCount = itemCount % constraintCount == 0 ? itemCount / constraintCount : (itemCount / constraintCount) + 1;
			float itemHeight = lineCount * (cellSizeY + paddingY);

			m_ItemScroll.GridGroup.GetComponent<RectTransform>().SetHeight(itemHeight);
			m_ItemScroll.SetGridEnable(true);

		}

		/// <summary>
		/// Clicking a selected item applies the category's clear data, so it acts as taking the
		/// item off; otherwise the item's own data is worn. The data is saved before it is applied
		/// to the role.
		/// </summary>
		private void OnItemClick(MakeupItemButton pBtn)
		{
			var item = pBtn.IsSelected? pBtn.ClearData : pBtn.ItemData;
			this._makeupRoleData.SetItemData (item);
			this.gameRoleModule.SaveState ();
			this._makeupControl.SetRoleItem (item);
			if (!pBtn.IsSelected) {
				//只有发生了佩戴才会进行粒子特效
				this._effectControl.PlayEffect (pBtn.ItemData.category, this.roleControl.CurRole);
				OnItemUsed (pBtn, m_CurCategoryButton);
			}
			// Called before the toggle, so the sound still sees the state from before the click.
			this.PlayItemAudio (pBtn);

			// Toggles this button; the previous selection is cleared below only when it is a
			// different button.
			pBtn.SetSelected(!pBtn.IsSelected);

			// 如果当前有选中的item，让当前的item变为非选中
			if (m_SelectButton != null && m_SelectButton != pBtn) {
				m_SelectButton.SetSelected (false);
			}
			m_SelectButton = pBtn;
		}

		/// <summary>
		/// IsSelected is read before OnItemClick toggles it, so nail_01 plays when a worn nail item
		/// is clicked off and nail_02 when one is put on.
		/// </summary>
		private void PlayItemAudio(MakeupItemButton pBtn)
		{
			switch (pBtn.ItemData.category) {
			case GameMakeupCategory.NailShape:
			case GameMakeupCategory.NailColor:
			case GameMakeupCategory.NailSticker:
				//指甲打开和卸下时有音效
				if (pBtn.IsSelected) {
					TallenorAudio.PlaySound ("nail_01");
				} else {
					TallenorAudio.PlaySound ("nail_02");
				}
				break;
			}
		}



		

		//颜色选择
		private void OnHairColorClick(MakeupHairColorButton pBtn)
		{
			// Unlike items, a color click never takes a color off: it always applies and selects
			// the clicked index.
			this._makeupControl.SetHairColor (this.roleControl.CurRole, pBtn.ColorIndex);
			this._makeupRoleData.hairColorIndex = pBtn.ColorIndex;
			this.gameRoleModule.SaveState ();
			if (!pBtn.IsSelected) {
				//只有发生了佩戴才会进行粒子特效
				this._effectControl.PlayEffect (GameMakeupCategory.Hair, this.roleControl.CurRole);
				OnColorItemUsed (pBtn);
			}
			pBtn.SetSelected (true);
			// 如果当前有选中的item，让当前的item变为非选中
			if (m_SelectColorButton != null && m_SelectColorButton != pBtn) {
				m_SelectColorButton.SetSelected (false);
			}
			m_SelectColorButton = pBtn;
		}


		/// <summary>
		/// Scrolling is off during the slide to -150 and back on when it ends; the grid resets to x
		/// 0 so the strip opens at its start.
		/// </summary>
		private void ShowHairColorPanel(){
			if (this._colorGridParent != null) {
				this._colorGridParent.GetComponent<ScrollRect> ().enabled = false;
				this._firstColor.SetActive (false);
				this._hairColorGrid.SetLocal_X (0);
				LeanTween.moveLocalX (this._colorGridParent.gameObject, -150f, 0.3f).setEaseInOutQuad().setOnComplete (() => {
					this._colorGridParent.GetComponent<ScrollRect> ().enabled = true;
				});
			}
		}
		/// <summary>
		/// The color buttons are removed only after the slide to 340 completes, so the strip
		/// empties off screen.
		/// </summary>
		private void HideHairColorPanel(float time=0.3f){
			if (this._colorGridParent != null) {
				this._colorGridParent.GetComponent<ScrollRect> ().enabled = false;
				LeanTween.moveLocalX (this._colorGridParent.gameObject, 340, time).setEaseInOutQuad().setOnComplete (() => {
					this._firstColor.SetActive (true);
					this._hairColorGrid.RemoveAllChildren ();
				});
			}
		}
		//颜色初始化
		private void InitHairColorItems()
		{
            // Indices 1 to 21 each get a button, and the one matching the saved hair color starts
            // selected.
            int hairColorIndex = this._makeupRoleData.hairColorIndex;

            // The width is zeroed first and set again after all buttons exist.
            this._hairColorGrid.GetComponent<RectTransform>().SetWidth(0);

			float totalWidth = 0;
			float width = 0;
			for (int i = 1; i <= 21; i++) {
				MakeupHairColorButton btn = MakeupHairColorButton.Create(i, this._hairColorGrid.transform);
				btn.onItemClick = OnHairColorClick;

				if (i == hairColorIndex) {
					btn.SetSelected(true);
					m_SelectColorButton = btn;
				}
				// The per-button width is read once from the grid layout, cell width plus spacing,
				// and added for every button. With a 60 cell and 10 spacing: 21 × 70 + 40 = 1510.
				if (i == 1) {
					GridLayoutGroup group = this._hairColorGrid.GetComponent<GridLayoutGroup> ();
					width = group.cellSize.x + group.spacing.x;
				}
				totalWidth += width;
			}

			totalWidth += 40f;
			_hairColorGrid.GetComponent<RectTransform> ().SetWidth (totalWidth);
			this.ShowHairColorPanel ();
		}
        #endregion
        #region IBackButtonOwner implement
        public TallenorUINormalButton CloseButton {
            get {
                return this._closeButton;
            }
        }

        public bool IsShowed {
            get {
                return this._isShowed;
            }
        }

        /// <summary>
        /// Always true, so the back button is treated as held by this panel whether or not it is
        /// shown.
        /// </summary>
        public bool IsBackButtonHolded {
            get {
                return true;
            }
        }
        #endregion
    }
}
