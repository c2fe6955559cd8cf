/*
 * Tests how a store-linked item button behaves when it is locked. Each test boots to the cover
 * page, adds a ButtonStateControl to a scene object and gives it one lock type. It then calls
 * Work, runs the simulated host clock and checks the lock state, the play log and the store. A
 * Level lock opens the mini store. An RV lock releases the click and counts as purchased until the
 * global RV release is cleared. An IAP lock stays locked unless billing owns a product.
 */
using Game.Common;
using UnityEngine;
using Xunit;
using ZenmeNia;

namespace Game.Tests
{
    public class LockTests
    {
        /// <summary>
        /// One frame runs between AddComponent and InitState, so the component has started before
        /// it gets its item. The store product is always AllItems. Only the Level test passes a
        /// level; the others keep the default 0.
        /// </summary>
        private static ButtonStateControl LockedButton(TallenorLockType lockType, int level = 0)
        {
            Play.BootToCoverPage();
            ButtonStateControl control = Host.SceneObject("item").AddComponent<ButtonStateControl>();
            Host.Frame();
            control.InitState(new TallenorLockableItemData { itemId = "item_001", storeProductId = TallenorStoreID.AllItems, lockType = lockType, level = level },
                TallenorRoot.GetInstance<TallenorDressStateModel>());
            return control;
        }

        [Fact]
        public void ALevelLockOpensTheMiniStoreAndStaysLocked()
        {
            ButtonStateControl control = LockedButton(TallenorLockType.Level, 5);
            control.Work();
            // One simulated second gives the popup time to open before the log is checked.
            Host.Run(1f);
            Assert.Contains("[popup] " + TallenorPopupKeys.MiniStore + " opened", Play.Log);
            Assert.True(control.IsLocked);
        }

        [Fact]
        public void ARewardVideoLockUnlocksTheItemAndReleasesTheClick()
        {
            ButtonStateControl control = LockedButton(TallenorLockType.RV);
            bool released = false;
            control.OnReleased = () => released = true;
            control.Work();
            Host.Run(1f);
            Assert.True(released);
            Assert.False(control.IsLocked);
            Assert.True(control.IsPurchased);

            // Clearing the release in GameGlobalData locks the item again. The unlock is therefore
            // held globally and not by the button.
            TallenorRoot.GetInstance<GameGlobalData>().ClearRvRelease();
            Assert.True(control.IsLocked);
        }

        [Fact]
        public void AnIapLockGoesToTheStoreAndAnUnpaidBuyLeavesItLocked()
        {
            ButtonStateControl control = LockedButton(TallenorLockType.IAP);
            control.Work();
            Host.Run(1f);
            // The test billing service cancels the purchase. The cancellation is logged and
            // AllItems stays unowned.
            Player.Program.Execute("tap Buy_AllItems");
            Assert.Contains("[billing] purchase of allitems cancelled: nothing can be bought here", Play.Log);
            Assert.True(control.IsLocked);
            Assert.False(TallenorRoot.GetInstance<TallenorStoreControl>().IsPurchased(TallenorStoreID.AllItems));
        }

        [Fact]
        public void TheDebugSkipPopupShowsOnlyWhenItsSettingIsOn()
        {
            ButtonStateControl control = LockedButton(TallenorLockType.RV);
            // This debug setting is global and shared with other tests. The finally block turns it
            // off even when an assertion fails.
            TallenorDebugSettingsData.Instance.IsSkipRVPopupEnabled = true;
            try
            {
                control.Work();
                Host.Run(1f);
                // No log line starts with the ads prefix, so the skip popup came up instead of an
                // ad. Confirming with m_YesButton unlocks the item.
                Assert.DoesNotContain(Play.Log, l => l.StartsWith("[ads]"));
                Player.Program.Execute("tap m_YesButton");
                Assert.False(control.IsLocked);
            }
            finally
            {
                TallenorDebugSettingsData.Instance.IsSkipRVPopupEnabled = false;
            }
        }

        [Fact]
        public void ABoughtStoreProductUnlocksTheItemsOfItsSlot()
        {
            ButtonStateControl control = LockedButton(TallenorLockType.IAP);
            // The item is tied to AllItems, yet owning fullversion unlocks it. The lock accepts a
            // product that covers its slot, not only its own ID.
            Billing.BillingService.Own("fullversion");
            Assert.False(control.IsLocked);
        }
    }
}
