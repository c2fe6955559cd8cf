namespace ZenmeNia
{
    using Billing;
    using Game;

    /// <summary>
    /// The store as the game sees it: what the player owns, the shown prices, and purchases
    /// through the app store's billing service. A product counts as bought when it was bought
    /// itself or came in the slot of a bought product.
    /// </summary>
    public class TallenorStoreControl
    {
        [Inject]
        public StoreConfigData StoreConfigData { get; set; }

        [Inject]
        public TallenorStoreUpdateStateSignal StoreUpdateStateSignal { get; set; }

        public bool IsPurchased(TallenorStoreID storeID)
        {
            foreach (var slot in StoreConfigData.GetSlot())
            {
                if ((slot.Key == storeID || slot.Value.Contains(storeID)) && BillingService.IsOwned(StoreConfigData.GetStoreKey(slot.Key)))
                {
                    return true;
                }
            }
            return false;
        }

        public string GetPriceString(TallenorStoreID storeID)
        {
            return StoreConfigData.GetPrice(storeID);
        }

        /// <summary>A purchase that goes through is reported by TallenorStoreUpdateStateSignal.</summary>
        public void Buy(TallenorStoreID storeID)
        {
            BillingService.Purchase(StoreConfigData.GetStoreKey(storeID), bought =>
            {
                if (bought)
                {
                    StoreUpdateStateSignal.Dispatch();
                }
            });
        }
    }
}
