namespace ZenmeNia
{
    using System;
    using TabTale;
    using UnityEngine;

    /// <summary>
    /// The lock on an item button. An item is owned once its store product is bought, or the item
    /// was bought or unlocked by a reward video. A level lock holds until the game level reaches
    /// the item's level, a reward-video or IAP lock until the item is owned; an unlocked item with
    /// a price is bought by tapping. The label shows which: none, level, get-free (video), lock
    /// (store) or price.
    /// </summary>
    public class TallenorLockableStateControl : GameView, ITallenorLockableStateControl
    {
        public enum LabelState
        {
            Normal,
            Level,
            GetFree,
            Lock,
            Price,
        }

        [SerializeField] private GameObject m_LevelLabel;
        [SerializeField] private GameObject m_GetFreeLabel;
        [SerializeField] private GameObject m_LockLabel;
        [SerializeField] private GameObject m_PriceLabel;

        protected TallenorLockableItemData m_StateData;
        protected ITallenorLockStateModel m_StateModel;
        protected LabelState m_LabelState;

        /// <summary>Runs once a reward video has unlocked the item.</summary>
        public Action onTempUnlocked;

        [Inject]
        public TallenorStoreControl StoreControl { get; set; }

        [Inject]
        public UpdateRvStatusSignal UpdateRvStatusSignal { get; set; }

        public GameObject LevelLabel => m_LevelLabel;

        public GameObject GetFreeLabel => m_GetFreeLabel;

        public string FlurryKey => m_StateData.flurryKey;

        private bool IsOwned => StoreControl.IsPurchased(m_StateData.storeProductId)
            || m_StateModel.IsItemPurchased(m_StateData.itemId) || m_StateModel.IsTempUnlocked(m_StateData.itemId);

        public bool IsLocked
        {
            get
            {
                switch (m_StateData.lockType)
                {
                    case TallenorLockType.Level:
                        return !IsOwned && GetGameLevel() < m_StateData.level;
                    case TallenorLockType.RV:
                    case TallenorLockType.IAP:
                        return !IsOwned;
                    default:
                        return false;
                }
            }
        }

        /// <summary>Nothing stands before using the item.</summary>
        public bool IsPurchased => IsOwned || (!IsLocked && m_StateData.price <= 0);

        public virtual void InitState(TallenorLockableItemData stateData, ITallenorLockStateModel dataModel)
        {
            m_StateData = stateData;
            m_StateModel = dataModel;
            UpdateState();
        }

        protected override void AddListeners()
        {
            base.AddListeners();
            UpdateRvStatusSignal.AddListener(OnRvStatusUpdated);
        }

        protected override void RemoveListeners()
        {
            UpdateRvStatusSignal.RemoveListener(OnRvStatusUpdated);
            base.RemoveListeners();
        }

        private void OnRvStatusUpdated()
        {
            if (m_StateData != null)
            {
                UpdateState();
            }
        }

        protected virtual int GetGameLevel()
        {
            return 0;
        }

        /// <summary>Pays the price of an unlocked item.</summary>
        public virtual bool Purchase()
        {
            if (m_LabelState != LabelState.Price)
            {
                return false;
            }
            m_StateModel.PurchaseItem(m_StateData.itemId);
            return true;
        }

        /// <summary>A reward-video lock plays the video; a store lock opens the store for its product. A level lock waits.</summary>
        public void TryUnlock()
        {
            switch (m_StateData.lockType)
            {
                case TallenorLockType.RV:
                    string rvKey = GetRVKey();
                    if (ButtonStateData.Instance.StartWatching(rvKey))
                    {
                        RewardedVideoService.Show(rvKey, () =>
                        {
                            ButtonStateData.Instance.StopWatching(rvKey);
                            OnRvReleased();
                        });
                    }
                    break;
                case TallenorLockType.IAP:
                    TallenorMainController.Instance.ShowMiniStorePopup(m_StateData.storeProductId, TallenorMiniStoreOpenType.ItemClickMiniStore);
                    break;
            }
        }

        protected virtual void UpdateState()
        {
            if (IsPurchased)
            {
                m_LabelState = LabelState.Normal;
            }
            else if (!IsLocked)
            {
                m_LabelState = LabelState.Price;
            }
            else
            {
                m_LabelState = m_StateData.lockType == TallenorLockType.Level ? LabelState.Level
                    : m_StateData.lockType == TallenorLockType.RV ? LabelState.GetFree : LabelState.Lock;
            }
            m_LevelLabel.SetActive(m_LabelState == LabelState.Level);
            m_GetFreeLabel.SetActive(m_LabelState == LabelState.GetFree);
            m_LockLabel.SetActive(m_LabelState == LabelState.Lock);
            m_PriceLabel.SetActive(m_LabelState == LabelState.Price);
        }

        public string GetRVKey()
        {
            return m_StateData.itemId;
        }

        /// <summary>The reward video was watched: the item is unlocked for now.</summary>
        public void OnRvReleased()
        {
            m_StateModel.TempUnlockItem(m_StateData.itemId);
            UpdateState();
            onTempUnlocked?.Invoke();
        }
    }
}
