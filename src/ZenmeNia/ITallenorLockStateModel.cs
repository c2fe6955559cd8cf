namespace ZenmeNia
{
    /// <summary>
    /// Who owns which lockable item: items bought for good, and items a reward video unlocked for
    /// a while.
    /// </summary>
    public interface ITallenorLockStateModel
    {
        void TempUnlockItem(string itemId);
        bool IsTempUnlocked(string itemId);
        void ClearTempUnlockFlags();
        void PurchaseItem(string itemId);
        bool IsItemPurchased(string itemId);
    }
}
