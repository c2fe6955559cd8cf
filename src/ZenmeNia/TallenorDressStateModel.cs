/*
 * Keeps two kinds of unlock. Temporary ones sit in a set held in memory on the model. Purchases go
 * into the saved data's id list, which is written through Save whenever a new id is added.
 */
namespace ZenmeNia
{
    using System.Collections.Generic;
    using TabTale;

    /// <summary>
    /// Ownership of dress-up items, saved under "tallenorDressState"; reward-video unlocks last
    /// until they are cleared.
    /// </summary>
    public class TallenorDressStateModel : StateModel<TallenorDressStateData>, ITallenorLockStateModel
    {
        /// <summary>
        /// Never put into _data, so these unlocks are not saved; they last until
        /// ClearTempUnlockFlags or for as long as this model lives.
        /// </summary>
        private readonly HashSet<string> m_TempUnlockedIds = new HashSet<string>();

        public void TempUnlockItem(string itemId)
        {
            m_TempUnlockedIds.Add(itemId);
        }

        public bool IsTempUnlocked(string itemId)
        {
            return m_TempUnlockedIds.Contains(itemId);
        }

        public void ClearTempUnlockFlags()
        {
            m_TempUnlockedIds.Clear();
        }

        public void PurchaseItem(string itemId)
        {
            // A repeated purchase changes nothing and does not save again.
            if (!_data.purchasedIds.Contains(itemId))
            {
                _data.purchasedIds.Add(itemId);
                Save();
            }
        }

        public bool IsItemPurchased(string itemId)
        {
            return _data.purchasedIds.Contains(itemId);
        }
    }

    public class TallenorDressStateData : IStateData
    {
        public List<string> purchasedIds = new List<string>();

        public string GetStateName()
        {
            return "tallenorDressState";
        }

        public string ToLogString()
        {
            // For example "tallenorDressState: hat, coat".
            return GetStateName() + ": " + string.Join(", ", purchasedIds);
        }

        public IStateData Clone()
        {
            // Copies the list, so changes to the clone leave this object's list alone.
            return new TallenorDressStateData { purchasedIds = new List<string>(purchasedIds) };
        }
    }
}
