/*
 * A hair color swatch button made from a fixed prefab for one color index, starting at 1. Init
 * names the object and sets its sprite from the index, then hands the button's lock data to a
 * state control found in its children, whose release calls OnClick. A click on an unselected,
 * purchased color calls onItemClick and sends the item click signal with category Hair.
 */
using UnityEngine;
using UnityEngine.UI;
using ZenmeNia;

namespace Game.Makeup
{
	public class MakeupHairColorButton : TallenorUINormalButton {
		protected Game.Common.ButtonStateControl m_StateControl;
		
		[UnityEngine.SerializeField]
		private Image m_Icons;

		[UnityEngine.SerializeField]
		private Image m_selectedIcon;

		public bool m_IsSelect = false;
		private int m_ColorIndex;

		[Inject]
		public TallenorDressStateModel dressStateModel {
			get; set;
		}
		[Inject]
		public MakeupItemClickSignal makeupItemClickSignal {
			get; set;
		}

		public System.Action<MakeupHairColorButton> onItemClick;
		public bool IsSelected {
			get { return m_IsSelect; }
		}

		public int ColorIndex {
			get {
				return m_ColorIndex;
			}
		}

		/// <summary>
		/// Calls InitInfo itself; the caller still has to set onItemClick before any click.
		/// </summary>
		public static MakeupHairColorButton Create(int index, Transform parent)
		{
			MakeupHairColorButton control = TallenorLoad.Instantiate<MakeupHairColorButton> ("prefabs/Makeup_Item_HairColor", parent, TallenorLoad.TransStayOption.Non);
			control.InitInfo (index);
			return control;
		}

		public void InitInfo(int index) {
			m_ColorIndex = index;
			Init ();
		}

		/// <summary>
		/// The name is set before InitStatusControl, because the lock data uses it as item id.
		/// Index 7 gives "haircolor_7" and sprite "hair_color_007".
		/// </summary>
		protected virtual void Init() {
			name = string.Format ("haircolor_{0}", m_ColorIndex);
			TallenorSprite.SetSprite (m_Icons, string.Format("Sprite/haircolor/hair_color_{0:D3}", m_ColorIndex));
			InitStatusControl ();
		}

		/// <summary>
		/// Without a state control in the children, the button has no lock data and no release
		/// hook.
		/// </summary>
		protected void InitStatusControl(){
			if (m_StateControl == null) {
				m_StateControl = gameObject.GetComponentInChildren<Game.Common.ButtonStateControl>();
			}

			if (m_StateControl == null)
				return;

			var buttonData = GetButtonStateData ();
			m_StateControl.InitState (buttonData, this.dressStateModel);
			m_StateControl.OnReleased = OnClick;
		}

		public TallenorLockType ItemLockType {
			get {
				return GetButtonStateData ().lockType;
			}
		}

		/// <summary>
		/// (index - 1) % 3 picks a branch, and each branch gives Non, so every color is unlocked at
		/// price 0.
		/// </summary>
		TallenorLockableItemData GetButtonStateData()
		{
			TallenorLockableItemData data = new TallenorLockableItemData();
			data.itemId = this.name;
			data.storeProductId = TallenorStoreID.AllMoves;

			int i = (m_ColorIndex - 1) % 3;
			data.price = 0;
			switch (i) {
			case 0:
				data.lockType = TallenorLockType.Non;
				break;
			case 1:
				data.lockType = TallenorLockType.Non;
				break;
			default:
				data.lockType = TallenorLockType.Non;
				break;
			}

			return data;
		}


		/// <summary>
		/// An already selected color ignores clicks; a not-purchased one runs the state control's
		/// Work and stops there.
		/// </summary>
		protected override void OnClick()
		{
			if (m_IsSelect)
				return;
			base.OnClick();
		// 检查该物品是否被锁定，锁定的物品不允许被选中，而是弹出对应的小窗
			if (m_StateControl != null && !m_StateControl.IsPurchased) {
				m_StateControl.Work ();
				return;
			}
			onItemClick (this);
			makeupItemClickSignal.Dispatch(new MakeupRoleItemData(){category = GameMakeupCategory.Hair});
		}

		/// <summary>
		/// Does nothing without a selected icon, so such a button never counts as selected.
		/// </summary>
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
	}
}
