/*
 * Tracks temporary unlocks per named group and serves as the lock state model for items.
 * Purchasing and temp unlocking both just mark the item in the current group, and both checks read
 * the same marks. Switching group selects or creates that group's record, so marks persist per
 * group until cleared. A group may have a maximum lock count: once the number of marked items
 * reaches it, every item in the group counts as unlocked, and the update signal is dispatched at
 * that moment.
 */
using ZenmeNia;
using System.Collections.Generic;
using TabTale;

namespace Game.Common
{
    public class GroupItemStateModel : ITallenorLockStateModel
    {
        // 临时解锁状态
        private GroupItemStateModel.TempUnlockInfo _currGroupTempUnlockInfo;

        // 分组默认 Id
        private const string DEFAULT_GROUP_ID = "default";
        private readonly Dictionary<string, GroupItemStateModel.TempUnlockInfo> _groupTempUnlockInfos = new();
        private string _currGroupId = DEFAULT_GROUP_ID;

        public void TempUnlockItem(string itemId)
        {
            TempUnlockCurrGroupItem(itemId);
        }

        public bool IsTempUnlocked(string itemId)
        {
            return IsCurrGroupItemTempUnlocked(itemId);
        }

        public void ClearTempUnlockFlags()
        {
            ClearCurrGroupTempUnlockInfos();
        }

        public void PurchaseItem(string itemId)
        {
            TempUnlockCurrGroupItem(itemId);
        }

        public bool IsItemPurchased(string itemId)
        {
            return IsCurrGroupItemTempUnlocked(itemId);
        }

        /// <summary>
        /// Returns the cached record, fetching or creating the current group's record when the
        /// cache is null.
        /// </summary>
        private TempUnlockInfo CurrGroupTempUnlockInfo =>
            _currGroupTempUnlockInfo ?? (_currGroupTempUnlockInfo = GetGroupTempUnlockInfo(_currGroupId));

        public string CurrGroupId => _currGroupId;

        /// <summary>
        /// Null or empty ids fall back to the default group. The max lock count is overwritten on
        /// every switch, so the default of -1 removes the limit for that group.
        /// </summary>
        public void SwitchGroup(string groupId, int maxLockCount = -1)
        {
            _currGroupId = !string.IsNullOrEmpty(groupId) ? groupId : DEFAULT_GROUP_ID;
            _currGroupTempUnlockInfo = GetGroupTempUnlockInfo(_currGroupId);
            _currGroupTempUnlockInfo.MaxLockCount = maxLockCount;
        }

        private TempUnlockInfo GetGroupTempUnlockInfo(string groupId)
        {
            TempUnlockInfo tempUnlockInfo;
            if (_groupTempUnlockInfos.ContainsKey(groupId))
            {
                tempUnlockInfo = _groupTempUnlockInfos[groupId];
            }
            else
            {
                tempUnlockInfo = new TempUnlockInfo();
                _groupTempUnlockInfos.Add(groupId, tempUnlockInfo);
            }

            return tempUnlockInfo;
        }

        /// <summary>
        /// Drops every group's record and the cached current one. The current group id is kept, and
        /// its record is recreated empty with no limit on next access.
        /// </summary>
        public void ClearAllGroupTempUnlockInfos()
        {
            _groupTempUnlockInfos.Clear();
            _currGroupTempUnlockInfo = null;
        }

        /// <summary>
        /// The signal goes out only when this unlock brings the group to its max lock count.
        /// Duplicates and groups without a limit never dispatch, and nothing is sent when no signal
        /// instance is found.
        /// </summary>
        private void TempUnlockCurrGroupItem(string itemId)
        {
            if (!CurrGroupTempUnlockInfo.UnlockItem(itemId))
            {
                return;
            }

            var signal = TallenorRoot.GetInstance<UpdateRvStatusSignal>();
            if (signal != null)
            {
                signal.Dispatch();
            }
        }

        private bool IsCurrGroupItemTempUnlocked(string itemId)
        {
            return CurrGroupTempUnlockInfo.IsItemUnlocked(itemId);
        }

        /// <summary>
        /// Clears only the current group's marks; its max lock count stays.
        /// </summary>
        private void ClearCurrGroupTempUnlockInfos()
        {
            CurrGroupTempUnlockInfo.ClearAllUnlockItems();
        }

        private class TempUnlockInfo
        {
            private readonly HashSet<string> _unlockedItemIds = new();
            private int _maxLockCount = -1;

            public int MaxLockCount
            {
                get => _maxLockCount;
                set => _maxLockCount = value;
            }

            public bool UnlockItem(string itemId)
            {
                if (_unlockedItemIds.Contains(itemId))
                {
                    return false;
                }

                _unlockedItemIds.Add(itemId);
                // Example with max 3: the third distinct item returns true, and a fourth returns
                // false because the count is then 4.
                return _maxLockCount > 0 && _unlockedItemIds.Count == _maxLockCount;
            }

            public bool IsItemUnlocked(string itemId)
            {
                // Once the count reaches the max, every item in the group reports unlocked, not
                // just the marked ones.
                if (_maxLockCount > 0 && _unlockedItemIds.Count >= _maxLockCount)
                {
                    return true;
                }

                return _unlockedItemIds.Contains(itemId);
            }

            public void ClearAllUnlockItems()
            {
                _unlockedItemIds.Clear();
            }
        }
    }
}
