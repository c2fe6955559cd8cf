/*
 * Clickable dress item on the dress-up panel, bound to a TallenorRoleDressItemHolder in ItemData.
 * It loads the item's icon, mirrors whether the role currently wears it, and can be gated by a
 * ButtonStateControl. Start names the object, sets its button id and icon, then builds the lock
 * state from the item's price and lock type. Each DressupRoleDressChangedSignal dispatch makes
 * every listening item recompute IsSelected from the role's dress, and UpdateSelectStatus can be
 * called directly for the same refresh. A click reaches the base handler only when no unpurchased
 * state control intercepts it.
 */
using ZenmeNia;
using Game.Common;
using UnityEngine;
using UnityEngine.UI;

namespace Game.Dressup
{
    public class DressupUIItem : TallenorUISelectableButton
    {
        #region Inspector Variables

        [Header("Item")]
        [SerializeField]
        Image _iconImage;
        [Header("State Control")]
        [SerializeField]
        ButtonStateControl _stateControl;
        [SerializeField]
        string _flurryKeyPrefix = string.Empty;

        #endregion

        #region Override Methods

        protected override void Start()
        {
            base.Start();
            Init();
            InitStateControl();
        }

        protected override void AddListeners()
        {
            base.AddListeners();
            // Subscribed here and removed in RemoveListeners before the base teardown, so the
            // listener's lifetime matches the button's.
            RoleDressChangedSignal.AddListener(OnRoleDressChanged);
        }

        protected override void RemoveListeners()
        {
            RoleDressChangedSignal.RemoveListener(OnRoleDressChanged);
            base.RemoveListeners();
        }

        #endregion
        #region Dependency Injection

        [Inject]
        public DressupRoleDressChangedSignal RoleDressChangedSignal { get; set; }

        #endregion

        #region Properties

        /// <summary>
        /// Needs to be assigned before Start, because Init reads its id and LinkedDressItemHolder
        /// without a guard.
        /// </summary>
        public TallenorRoleDressItemHolder ItemData { get; set; }

        #endregion

        #region Dressup Item

        void Init()
        {
            name = ItemData.id;
            // Every dress item gets the same button id, so code reading ButtonID sees all panel
            // items alike.
            ButtonID = TallenorUIButtonID.Dressup_PanelItem;
            ItemData.LinkedDressItemHolder.LoadIconImage(_iconImage, false);
        }

        protected override void OnClick()
        {
            if (ExecuteStateControl())
            {
                return;
            }
            base.OnClick();
        }

        void OnRoleDressChanged(TallenorRoleEntity role)
        {
            UpdateSelectStatus(role);
        }

        /// <summary>
        /// IsSelected is true exactly when the role's dress reports this item id as worn; role must
        /// not be null.
        /// </summary>
        public void UpdateSelectStatus(TallenorRoleEntity role)
        {
            IsSelected = role.Dress.ItemIsDressed(ItemData.id);
        }

        #endregion
        #region Dependency Injection

        [Inject]
        public TallenorDressStateModel DressStateModel { get; set; }

        public string FlurryKeyPrefix
        {
            get
            {
                return this._flurryKeyPrefix;
            }
            set
            {
                this._flurryKeyPrefix = value;
            }
        }

        void InitStateControl()
        {
            if (_stateControl == null)
            {
                _stateControl = GetComponentInChildren<ButtonStateControl>();
            }

            if (_stateControl == null)
            {
                return;
            }
            // Unlike categories, items carry their own price and lock type from ItemData.
            var stateData = new TallenorLockableItemData
            {
                itemId = ItemData.id,
                storeProductId = TallenorStoreID.AllItems,
                price = ItemData.price,
                lockType = ItemData.lockType,
            };
            // Item locks are initialised against DressStateModel, whereas the category button uses
            // GroupItemStateModel.
            _stateControl.InitState(stateData, DressStateModel);
            _stateControl.OnReleased = OnClick;
        }

        /// <summary>
        /// True means the click was handed to Work because the item isn't purchased yet; false lets
        /// the base click run.
        /// </summary>
        bool ExecuteStateControl()
        {
            if (_stateControl == null || _stateControl.IsPurchased)
            {
                return false;
            }
            _stateControl.Work();
            return true;
        }

        #endregion
    }
}
