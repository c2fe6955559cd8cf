/*
 * Drives the dressup panel. Start builds one category button per configured entry and reads the
 * role's current dress. Switching categories slides the item grid off-screen, destroys its items,
 * fills it with the new category's items and slides it back in. Item clicks toggle a dress item on
 * the role through a signal, and the first use of each item id adds a styling progress step and
 * may raise a contest bonus flag.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Game.Dressup
{
	public class DressupDressUnit : TabTale.GameView
	{
		[SerializeField] private ZenmeNia.TallenorTweenShowOrHide _panelEntity = null;
		[SerializeField] private Transform _categoryParent = null;
		[SerializeField] private DressupUICategory _categoryPrefab = null;
		[SerializeField] private GridLayoutGroup _itemParentGrid = null;
		[SerializeField] private DressupUIItem _itemPrefab =null;
		[SerializeField] private float _contentShowTime = 0.2f;

		private DressupUICategory _currCategory = null;
		/// <summary>
		/// Items shown for the current category, keyed by dress item id; CleanItems destroys each
		/// view and empties it.
		/// </summary>
		private Dictionary<string, DressupUIItem> _currItems = new Dictionary<string, DressupUIItem>();
		private ZenmeNia.TallenorRoleDressSceneHolder _dressSceneHolder = null;
		private RectTransform _contentTrans = null;
		private ScrollRect _contentScrollRect = null;
		private float _contentMoveDistance = 0;
		/// <summary>
		/// Seeded with what the role already wears, so those ids never add a progress step.
		/// </summary>
		private HashSet<string> _usedItemIds = null;
		private HashSet<string> _bonusElementIds = null;

		#region LIFECYCLE
		protected override void Start()
		{
			base.Start();
			InitCategories();
			InitItemUsedState();
		}

		protected override void AddListeners()
		{
			base.AddListeners();
			ButtonClickSignal.AddListener(OnButtonClick);
		}

		protected override void RemoveListeners()
		{
			ButtonClickSignal.RemoveListener(OnButtonClick);
			base.RemoveListeners();
		}
		#endregion

		#region INIT
		public ZenmeNia.TallenorRoleEntity Role { get; set; }
		#endregion

		#region SHOW & HIDE
		public void Show()
		{
			// Clearing _currCategory keeps SwitchCategory from returning early on the same
			// category and leaves it no previous category, so it skips the slide-out and goes
			// straight to the slide-in.
			DressupUICategory initCategory = _currCategory;
			_currCategory = null;		// To force set new category

			_panelEntity.Show(() =>
			{
				SwitchCategory(initCategory);
			});
		}

		public void Hide(System.Action endAction)
		{
			_panelEntity.Hide(endAction);
		}
		#endregion

		#region BUTTONS
		[Inject] public ZenmeNia.TallenorUIButtonClickSignal ButtonClickSignal { get; set; }

		private void OnButtonClick(ZenmeNia.TallenorUINormalButton button)
		{
			switch(button.ButtonID)
			{
				case TallenorUIButtonID.Dressup_PanelCategory:
					DressupUICategory category = button as DressupUICategory;
					if( category != null )
					{
						SwitchCategory(category);
					}
					break;
				
				case TallenorUIButtonID.Dressup_PanelItem:
					DressupUIItem item = button as DressupUIItem;
					if( item != null )
					{
						ApplyItem(item);
					}
					break;
			}
		}
		#endregion

		#region CATEGORY
		[Inject] public DressupDressCategoryChangedSignal DressCategoryChangedSignal { get; set; }
		[Inject] public DressupConfigData ConfigData { get; set; }
		[Inject] public ZenmeNia.TallenorRoleControl RoleControl { get; set; }

		/// <summary>
		/// The first config entry becomes the initial category; with an empty list _currCategory
		/// stays null and Show then opens nothing.
		/// </summary>
		private void InitCategories()
		{
			_currCategory = null;

			List<DressupCategoryConfigData> configDatas = ConfigData.CategoryConfigDatas;
			foreach( DressupCategoryConfigData configData in configDatas)
			{
				DressupUICategory category = ZenmeNia.TallenorLoad.Instantiate<DressupUICategory>(_categoryPrefab.gameObject, _categoryParent, ZenmeNia.TallenorLoad.TransStayOption.Non);
				category.CategoryData = configData;

				if(_currCategory == null)
				{
					_currCategory = category;
				}
			}

			_contentTrans = _itemParentGrid.transform as RectTransform;
			_contentScrollRect = _itemParentGrid.GetComponentInParent<ScrollRect>();
			Canvas canvasParent = GetComponentInParent<Canvas>();
			RectTransform canvasTrans = canvasParent.transform as RectTransform;
			// The grid is parked 1.5 canvas heights down, e.g. 2880 units for a 1920-tall canvas,
			// so it starts out of view; without a RectTransform on the canvas the distance is 0.
			_contentMoveDistance = (canvasTrans != null) ? canvasTrans.sizeDelta.y * 1.5f : 0;

			// Scrolling stays off while the grid is hidden or moving; SwitchCategory turns it on
			// only after the slide-in ends.
			EnableCategoryContentScroll(false);
			_contentTrans.anchoredPosition = new Vector2(0, -_contentMoveDistance);
		}

		/// <summary>
		/// Returns null for an empty id or when no scene holder is found; the holder named common
		/// is taken from the current role once and cached.
		/// </summary>
		private List<ZenmeNia.TallenorRoleDressItemHolder> GetCategoryItemHolders(string categoryId)
		{
			if (string.IsNullOrEmpty(categoryId))
			{
				return null;
			}

			if (_dressSceneHolder == null)
			{
				_dressSceneHolder = RoleControl.CurRole.Dress.DressHolder.GetSceneHolder("common");
			}

			return (_dressSceneHolder != null) ? _dressSceneHolder.GetItemHolders(categoryId) : null;
		}

		/// <summary>
		/// The new category is marked and announced at once, but the content swap is chained: slide
		/// out and clear the old items, then fill and slide in the new ones, then enable scrolling
		/// and report the shown items.
		/// </summary>
		private void SwitchCategory(DressupUICategory category)
		{
			if (category == _currCategory)
			{
				return;
			}

			if (_currCategory != null) _currCategory.IsSelected = false;

			DressupUICategory preCategory = _currCategory;
			_currCategory = category;
			if (_currCategory != null)
			{
				_currCategory.IsSelected = true;
				DressCategoryChangedSignal.Dispatch(_currCategory.CategoryData);
			}

			EnableCategoryContentScroll(false);
			HideCategoryContent(preCategory, () =>
			{
				ShowCategoryContent(_currCategory, () =>
				{
					EnableCategoryContentScroll(true);
					OnItemShowed();
				});
			});
		}

		/// <summary>
		/// Returning here skips endAction, so scrolling stays off and no items-showed signal is
		/// sent.
		/// </summary>
		private void ShowCategoryContent(DressupUICategory category, System.Action endAction = null)
		{
			if (category == null)
			{
				return;
			}

			category.IsSelected = true;

			List<ZenmeNia.TallenorRoleDressItemHolder> itemHolders = GetCategoryItemHolders(category.CategoryData.Id);
			InitItems(itemHolders);

			LeanTween.cancel(_contentTrans);
			LeanTween.move(_contentTrans, Vector3.zero, _contentShowTime).setOnComplete(endAction);
		}

		private void HideCategoryContent(DressupUICategory category, System.Action endAction = null)
		{
			// With no previous category nothing is on screen, so the chain continues at once
			// without a tween.
			if (category == null)
			{
				if (endAction != null)
				{
					endAction();
				}
				return;
			}

			LeanTween.cancel(_contentTrans);
			LeanTween.move(_contentTrans, new Vector3(0, -_contentMoveDistance, 0), _contentShowTime).setOnComplete(() =>
			{
				CleanItems();
				if (endAction != null)
				{
					endAction();
				}
			});
		}

		private void EnableCategoryContentScroll(bool enable)
		{
			if (_contentScrollRect == null)
			{
				return;
			}

			_contentScrollRect.enabled = enable;
		}
		#endregion

		#region ITEMS
		[Inject] public DressupChangeRoleDressSignal ChangeRoleDressSignal { get; set; }
		[Inject] public Game.StylingProgress.StylingProgressAddStepSignal ProgressAddStepSignal { get; set; }
		[Inject] public DressupDressPanelItemShowedSignal DressPanelItemShowedSignal { get; set; }

		private void InitItems(List<ZenmeNia.TallenorRoleDressItemHolder> itemHolders)
		{
			if (itemHolders == null)
			{
				return;
			}

			foreach( ZenmeNia.TallenorRoleDressItemHolder itemHolder in itemHolders)
			{
				if (_currItems.ContainsKey(itemHolder.id))
				{
					continue;
				}

				DressupUIItem item = ZenmeNia.TallenorLoad.Instantiate<DressupUIItem>(_itemPrefab.gameObject, _itemParentGrid.transform, ZenmeNia.TallenorLoad.TransStayOption.Non);
				item.ItemData = itemHolder;
				item.UpdateSelectStatus(Role);

				_currItems.Add(itemHolder.id, item);
			}
		}

		private void CleanItems()
		{
			foreach (DressupUIItem item in _currItems.Values)
			{
				Destroy(item.gameObject);
			}
			_currItems.Clear();
		}

		private void ApplyItem(DressupUIItem item)
		{
			if( item == null )
			{
				return;
			}

			// IsSelected decides the toggle: an unselected item is recorded as used and added, and
			// a selected one is removed without being counted.
			if (!item.IsSelected)
			{
				OnItemUsed(item, _currCategory);
			}

			ChangeRoleDressSignal.Dispatch(item.ItemData, !item.IsSelected);
		}

		private void OnItemShowed()
		{
			DressPanelItemShowedSignal.Dispatch(_currItems.Values);
		}
		#endregion

		#region GLD
		[Inject] public Game.GLD.GLDControl GLDControl { get; set; }

		private void InitItemUsedState()
		{
			_usedItemIds = new HashSet<string>(Role.Dress.GetAllDressIds());
			_bonusElementIds = new HashSet<string>();
		}

		private void OnItemUsed(DressupUIItem item, DressupUICategory inCategory)
		{
			string bonusElementId;
			ZenmeNia.TallenorLockType lockType = GetItemLockType(item, inCategory, out bonusElementId);
			// HashSet.Add returns false for an id already counted, so each item adds at most one
			// step; the flag says whether it was locked.
			if (_usedItemIds.Add(item.ItemData.id))
			{
				ProgressAddStepSignal.Dispatch(lockType != ZenmeNia.TallenorLockType.Non);
			}

			if( (lockType == ZenmeNia.TallenorLockType.RV) && _bonusElementIds.Add(bonusElementId))
			{
				GLDControl.ContestUnit.ReachBonusFlag(Game.GLD.GLDContestBonusType.UseRV);
			}
		}

		/// <summary>
		/// A locked category overrides its items: in a category locked as RV every item reports RV
		/// with the category id as bonus id, so that category raises the flag once. In an unlocked
		/// category the item's own lock type and id are used.
		/// </summary>
		private ZenmeNia.TallenorLockType GetItemLockType(DressupUIItem item, DressupUICategory inCategory, out string bonusElementId)
		{
			if ((inCategory != null) && (inCategory.CategoryData.LockType != ZenmeNia.TallenorLockType.Non))
			{
				bonusElementId = inCategory.CategoryData.Id;
				return inCategory.CategoryData.LockType;
			}

			bonusElementId = item.ItemData.id;
			return item.ItemData.lockType;
		}
		#endregion
	}
}
