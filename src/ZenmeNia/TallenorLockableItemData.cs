namespace ZenmeNia
{
    using Game;

    /// <summary>
    /// One lockable item: what locks it, the store product that unlocks it, the level that opens
    /// a level lock, and a price that is paid by tapping once it is unlocked.
    /// </summary>
    public class TallenorLockableItemData
    {
        public string itemId;
        public string flurryKey;
        public TallenorStoreID storeProductId;
        public TallenorLockType lockType;
        public int level;
        public int price;
    }
}
