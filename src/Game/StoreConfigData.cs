/*
 * Loads the product list from a JSON resource and answers each lookup by scanning that list,
 * matching on store id.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZenmeNia;

namespace Game
{
    /// <summary>
    /// The store's products, from store/store_config: each one's store key, shown price, and the
    /// products it includes (its slot).
    /// </summary>
    public class StoreConfigData : ITallenorStoreConfigData
    {
        public List<StoreProductConfigData> Products = new List<StoreProductConfigData>();

        public static StoreConfigData Load()
        {
            return TallenorData.LoadFromJsonResource<StoreConfigData>("store/store_config");
        }

        /// <summary>
        /// One id per product, in list order; duplicates are not removed.
        /// </summary>
        public IEnumerable<TallenorStoreID> StoreIds => Products.Select(product => product.StoreID);

        public string GetStoreKey(TallenorStoreID ID)
        {
            // The first product with this id wins; null when no product has it.
            return Products.FirstOrDefault(product => product.StoreID == ID)?.StoreKey;
        }

        public List<string> GetStoreKeyList()
        {
            return Products.Select(product => product.StoreKey).ToList();
        }

        public Dictionary<TallenorStoreID, List<TallenorStoreID>> GetSlot()
        {
            // ToDictionary throws ArgumentException if two products share a StoreID.
            return Products.ToDictionary(product => product.StoreID, product => product.Slot);
        }

        public string GetPrice(TallenorStoreID ID)
        {
            // Gives an empty string, not null, when no product has the id or its price is null.
            return Products.FirstOrDefault(product => product.StoreID == ID)?.Price ?? string.Empty;
        }
    }

    [Serializable]
    public class StoreProductConfigData
    {
        public TallenorStoreID StoreID;
        public string StoreKey;
        public string Price;
        public List<TallenorStoreID> Slot = new List<TallenorStoreID>();
    }
}
