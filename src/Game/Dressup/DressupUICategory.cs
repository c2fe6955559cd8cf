/*
 * Category button for the dress-up screen. It takes its id and its normal and selected icons from
 * CategoryData. When a ButtonStateControl is found, that control intercepts clicks until the
 * category counts as purchased. Start fills in the visuals first and then builds the lock state,
 * so CategoryData must be assigned before Start runs. A click first goes to ExecuteStateControl,
 * and the base button click proceeds only when that declines. The control's release callback
 * re-enters the same OnClick path.
 */
using ZenmeNia;
using Game.Common;
using UnityEngine;
using UnityEngine.UI;

namespace Game.Dressup
{
    public class DressupUICategory : TallenorUISelectableButton
    {
        #region Inspector Variables

        [Header("Category")]
        [SerializeField]
        Image _iconImage;
        [SerializeField]
        Image _iconSelectedImage;
        [Header("State Control")]
        [SerializeField]
        ButtonStateControl _stateControl;
        [SerializeField]
        string _flurryKeyPrefix = string.Empty;

        #endregion
        #region Properties

        /// <summary>
        /// Must be set before Start, because Init and InitStateControl dereference it without a
        /// null check.
        /// </summary>
        public DressupCategoryConfigData CategoryData { get; set; }

        #endregion
        #region Override Methods

        protected override void Start()
        {
            base.Start();
            Init();
            InitStateControl();
        }

        #endregion

        #region Category Methods

        private void Init()
        {
            // The GameObject is renamed to the category id, so a category with Id "hat" becomes an
            // object named "hat".
            name = CategoryData.Id;
            // Resources.Load returns null for a path that doesn't resolve, which leaves the image
            // without a sprite rather than throwing.
            _iconImage.sprite = Resources.Load<Sprite>(CategoryData.IconAssetPath);
            _iconSelectedImage.sprite = Resources.Load<Sprite>(CategoryData.IconSelectedAssetPath);
        }

        protected override void OnClick()
        {
            if (ExecuteStateControl())
            {
                return;
            }
            base.OnClick();
        }

        #endregion
        #region Dependency Injection

        [Inject]
        public GroupItemStateModel GroupItemStateModel { get; set; }

        #endregion
        #region Flurry Report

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
        private void InitStateControl()
        {
            // Falls back to a child search when the inspector field is empty; with no control at
            // all, clicks go straight to the base button.
            if (_stateControl == null)
            {
                _stateControl = GetComponentInChildren<ButtonStateControl>();
            }
            if (_stateControl == null)
            {
                return;
            }
            // For example, prefix "Dress" and Id "hat" give "Dress_hat", while an empty or null
            // prefix gives just "hat".
            string flurryKey = string.IsNullOrEmpty(FlurryKeyPrefix) ? CategoryData.Id : string.Format("{0}_{1}", FlurryKeyPrefix, CategoryData.Id);
            // Categories are priced at zero, and the lock kind comes from the category config.
            var stateData = new TallenorLockableItemData
            {
                itemId = CategoryData.Id,
                storeProductId = TallenorStoreID.AllItems,
                price = 0,
                lockType = CategoryData.LockType,
                flurryKey = flurryKey
            };
            _stateControl.InitState(stateData, GroupItemStateModel);
            // Releasing the control calls OnClick again, so the IsPurchased check is repeated
            // before the base click fires.
            _stateControl.OnReleased = OnClick;
        }

        /// <summary>
        /// Returns true when the control consumed the click: a control exists and is not purchased,
        /// so Work runs instead of the normal click.
        /// </summary>
        private bool ExecuteStateControl()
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
