/*
 * Drives a lockable item button. Using it unlocks a locked item, first playing the level label
 * animation for level locks, or buys an unlocked, unpurchased one. With the debug skip setting on
 * and the free label showing, Work first opens a yes/no popup. Yes calls the base OnRvReleased,
 * and no continues with the normal flow. The base onTempUnlocked hook is pointed at
 * OnItemRvReleased, which buys the item, refreshes the state, plays a particle and a sound, and
 * raises the release callbacks.
 */
using Game.GLD;
using ZenmeNia;
using System;
using TabTale;
using UnityEngine;

namespace Game.Common
{
    public class ButtonStateControl : ZenmeNia.TallenorLockableStateControl
    {
        [Inject]
        public IModalityManager modalityManager { get; set; }

        private DebugSkipRVPopup m_WatchRVConfirmPopup;

        public Action OnReleased = () => { };
        public Action OnRvReleasedAction = () => { };

        public GLDControl m_GLDControl { get; set; }

        public TallenorLockableItemData StateData => m_StateData;

        public override void InitState(ZenmeNia.TallenorLockableItemData stateData, ZenmeNia.ITallenorLockStateModel dataModel)
        {
            base.InitState(stateData, dataModel);

            onTempUnlocked = OnItemRvReleased;
        }

        public void Work()
        {
            if (ShowSkipRVPopup())
            {
                return;
            }

            WorkProcess();
        }

        /// <summary>
        /// Returns true when Work must stop, either because a popup is already open or because one
        /// was just opened. It returns false, letting the normal flow run, when the debug setting
        /// is off, the item is unlocked, the free label is missing or hidden, or the popup could
        /// not be created or found.
        /// </summary>
        private bool ShowSkipRVPopup()
        {
            if (m_WatchRVConfirmPopup != null)
            {
                return true;
            }

            if (!TallenorDebugSettingsData.Instance.IsSkipRVPopupEnabled)
            {
                return false;
            }

            if (!IsLocked || GetFreeLabel == null || !GetFreeLabel.activeSelf)
            {
                return false;
            }

            var handle = modalityManager.Add(new AppModalHandle(DebugSkipRVPopup.ASSET_PATH, IModalMaskType.NonMasked), true, false);
            if (handle == null)
            {
                return false;
            }

            m_WatchRVConfirmPopup = handle.Parent.GetComponentInChildren<DebugSkipRVPopup>(true);
            if (m_WatchRVConfirmPopup == null)
            {
                return false;
            }

            // The field is cleared after the answer is handled, so a later Work can open a new
            // popup. Until then, repeated Work calls do nothing.
            m_WatchRVConfirmPopup.onButtonClicked += yes =>
            {
                if (yes)
                {
                    OnRvReleased();
                }
                else
                {
                    WorkProcess();
                }

                m_WatchRVConfirmPopup = null;
            };

            return true;
        }

        private void WorkProcess()
        {
            if (IsLocked)
            {
                if (m_StateData.lockType == TallenorLockType.Level)
                {
                    PlayLevelAniamtion();
                }

                TryUnlock();
            }
            else if (!IsPurchased)
            {
                Purchase();
            }
        }

        /// <summary>
        /// Buys only while the label shows a price: the model records the item id and true is
        /// returned, otherwise false.
        /// </summary>
        public override bool Purchase()
        {
            if (m_LabelState == TallenorLockableStateControl.LabelState.Price)
            {
                m_StateModel.PurchaseItem(m_StateData.itemId);
                return true;
            }

            return false;
        }

        /// <summary>
        /// OnRvReleasedAction runs before the purchase, and OnReleased runs after the state refresh
        /// and effects.
        /// </summary>
        private void OnItemRvReleased()
        {
            OnRvReleasedAction?.Invoke();

            Purchase();
            UpdateState();

            TallenorLoad.Instantiate("particle_getfree", transform, TallenorLoad.TransStayOption.Local);
            TallenorAudio.PlaySound("button_click_09");

            OnReleased();
        }

        protected override int GetGameLevel()
        {
            return TallenorRoot.GetInstance<GLDControl>().LevelUnit.ReachedMaxLevel;
        }

        /// <summary>
        /// Touch input is off for 0.35 seconds while the label animation plays. It is turned back
        /// on just before the mini store popup opens for the item's store product. The delayed call
        /// is tied to this game object.
        /// </summary>
        private void PlayLevelAniamtion()
        {
            Animation anim = LevelLabel.GetComponent<Animation>();
            if (anim != null)
            {
                anim.Play();
            }

            TallenorMainController.Instance.TouchEnable = false;

            LeanTween.delayedCall(gameObject, 0.35f, () =>
            {
                TallenorMainController.Instance.TouchEnable = true;
                TallenorMainController.Instance.ShowMiniStorePopup(m_StateData.storeProductId, TallenorMiniStoreOpenType.ItemClickMiniStore);
            });
        }
    }
}
