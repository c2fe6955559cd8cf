/*
 * A makeup or hair item button whose data, name, icon and lock state come from one
 * MakeupRoleItemData. Create only instantiates the prefab; InitInfo must follow before use. A lock
 * type is given only to Hair and NailShape items, and the state control in the children decides
 * whether a click selects the item or runs its Work.
 */
using UnityEngine;
using UnityEngine.UI;
using ZenmeNia;

namespace Game.Makeup
{
	public class MakeupItemButton : TallenorUINormalButton
	{
		protected Game.Common.ButtonStateControl m_StateControl;

		[UnityEngine.SerializeField]
		private Image m_Icons;

		[UnityEngine.SerializeField]
		private Image m_selectedIcon;

		protected MakeupRoleItemData m_ItemData = null;
		public bool m_IsSelect = false;

		[Inject]
		public TallenorDressStateModel DressStateModel {
			get; set;
		}
		[Inject]
		public MakeupItemClickSignal makeupItemClickSignal {
			get; set;
		}

		public System.Action<MakeupItemButton> onItemClick;
		public bool IsSelected {
			get { return m_IsSelect; }
		}
		public MakeupRoleItemData ItemData {
			get { return m_ItemData; }
		}

		/// <summary>
		/// The category's clear data, which the panel applies when a selected item is clicked
		/// again.
		/// </summary>
		public MakeupRoleItemData ClearData
		{
			get { return GameMakeupData.GetClearItemData(this.m_ItemData.category); }
		}

		public static MakeupItemButton Create(string prefabsPath, Transform parent)
		{
			return TallenorLoad.Instantiate<MakeupItemButton> (prefabsPath, parent, TallenorLoad.TransStayOption.Non);
		}

		public void InitInfo(MakeupRoleItemData data) {
			m_ItemData = data;
			Init ();
		}

		/// <summary>
		/// Named "{category}_{index}" before InitStatusControl, as the lock data uses the name as
		/// item id.
		/// </summary>
		protected virtual void Init() {
			this.name = this.ItemData.category + "_" + this.ItemData.index.ToString();
			TallenorSprite.SetSprite (m_Icons, this.ItemData.GetIconPath());
			InitStatusControl ();
		}

		protected void InitStatusControl(){
			if (m_StateControl == null) {
				m_StateControl = gameObject.GetComponentInChildren<Game.Common.ButtonStateControl>();
			}

			if (m_StateControl == null)
				return;
		
			var buttonData = GetButtonStateData ();
			m_StateControl.InitState (buttonData, this.DressStateModel);
			m_StateControl.OnReleased = OnClick;
		}

		/// <summary>
		/// Only Hair and NailShape get lock types, picked by index % 9: index 12 gives 3, RV; index
		/// 11 gives 2, IAP; index 9 gives 0, Non. All other categories stay Non.
		/// </summary>
		TallenorLockableItemData GetButtonStateData()
		{
			TallenorLockableItemData data = new TallenorLockableItemData();
			data.itemId = this.name;
			data.storeProductId = TallenorStoreID.AllItems;

			data.lockType = TallenorLockType.Non;

			if (this.m_ItemData.category == GameMakeupCategory.Hair || this.m_ItemData.category == GameMakeupCategory.NailShape) {
				int i = this.m_ItemData.index % 9;
				switch (i) {
				case 1:
					data.lockType = TallenorLockType.Non;
					break;
				case 2:
					data.lockType = TallenorLockType.IAP;
					break;
				case 3:
					data.lockType = TallenorLockType.RV;
					break;
				case 4:
					data.lockType = TallenorLockType.RV;
					break;
				case 5:
					data.lockType = TallenorLockType.Non;
					break;
				case 6:
					data.lockType = TallenorLockType.IAP;
					break;
				case 7:
					data.lockType = TallenorLockType.IAP;
					break;
				case 8:
					data.lockType = TallenorLockType.RV;
					break;
				case 0:
					data.lockType = TallenorLockType.Non;
					break;
				default:
					data.lockType = TallenorLockType.Non;
					break;
				}
			} 

			return data;
		}

		/// <summary>
		/// A selected hair item can't be clicked off, while other categories reach the panel's
		/// take-off path.
		/// </summary>
		protected override void OnClick()
		{
			if (this.m_ItemData.category == GameMakeupCategory.Hair && m_IsSelect) {
				return;
			}

			base.OnClick ();

            // 检查该物品是否被锁定，锁定的物品不允许被选中，而是弹出对应的小窗
            if (m_StateControl != null && !m_StateControl.IsPurchased)
            {
                m_StateControl.Work();
                return;
            }

            onItemClick (this);
			makeupItemClickSignal.Dispatch(this.m_ItemData);
		}

		public void SetSelected(bool pValue)
		{
			if (m_selectedIcon == null) {
				return;
			}
			if (m_IsSelect == pValue) {
				return;
			}
			m_IsSelect = pValue;
			m_selectedIcon.gameObject.SetActive(m_IsSelect);
		}


		/// <summary>
		/// Read from the state control's data, so it is Non when no state control was found.
		/// </summary>
		public TallenorLockType LockType {
			get {
				return m_StateControl == null ? TallenorLockType.Non : m_StateControl.StateData.lockType;
			}
		}
	}
}
