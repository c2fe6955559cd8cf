/*
 * An origin step button that shows one step's icon, carries its lock state and can be tapped or
 * dragged into a selection slot. While the step is not purchased, both tap and drag call the state
 * control's Work instead of acting. Once the state control reports the step released, OnRVReleased
 * reruns the tap so the step is placed. Results go to the owner through OnDragEndAction and
 * OnClickAction. A one-time unlock effect is armed in Init and fired later by PlayRepleaseEffect.
 */
using System;
using UnityEngine;
using ZenmeNia;
using UnityEngine.UI;
using Game.GLD;
using Game.Common;
using UnityEngine.EventSystems;

namespace Game.Contest
{
    public class ContestStepItem : TallenorUIDragButton
    {
        private ContestStepData m_StepData;

        [SerializeField]
        private Image m_Icon;

        [SerializeField]
        private Image m_DragIcon;

        [SerializeField]
        private Transform m_DragRoot;

        [SerializeField]
        private Transform m_StandbyRoot;

        [SerializeField]
        private ButtonStateControl m_StateControl;

        public Action<ContestStepItem, Vector2> OnDragEndAction;

        public Action<ContestStepItem> OnClickAction;

        /// <summary>
        /// Copied from the lock data in Init. The owner reads it to decide whether a placement
        /// counts toward the UseRV bonus.
        /// </summary>
        private TallenorLockType m_LockType;

        private bool m_PlayReleaseEnable;

        public ButtonStateControl State
        {
            get
            {
                return m_StateControl;
            }
        }

        public TallenorLockType lockType
        {
            get
            {
                return m_LockType;
            }
        }

        [Inject]
        public Game.Common.GroupItemStateModel GroupItemStateModel { get; set; }

        [Inject]
        public GLDControl m_GLDConrol { get; set; }

        [Inject]
        public Game.Role.GameRoleModule m_RoleModule { get; set; }

        [Inject]
        public TallenorStoreControl m_StoreConctrl { get; set; }

        #region getter

        public Vector3 DragPosition
        {
            get
            {
                return m_DragTrans.position;
            }
        }

        public ContestStepData StepData
        {
            get
            {
                return m_StepData;
            }
        }

        #endregion

        /// <summary>
        /// stepData must not be null, since its texture path and item ID are read right away.
        /// </summary>
        public void Init(ContestStepData stepData, ContestStepLockData lockData)
        {
            m_StepData = stepData;

            TallenorSprite.SetSprite(m_Icon, stepData.TexturePath, true);
            // The drag visual reuses the icon's sprite at native size, so the dragged copy matches
            // the button.
            m_DragIcon.sprite = m_Icon.sprite;
            m_DragIcon.SetNativeSize();

            this.m_LockType = lockData.lockType;

            this.m_StateControl.InitState(this.GetLockableItemData(lockData), this.GroupItemStateModel);
            this.m_StateControl.OnReleased = this.OnRVReleased;

            //解锁特效
            if (this.m_StateControl.IsLocked)
            {
                return;
            }

            if (this.m_LockType != TallenorLockType.Level)
            {
                return;
            }

            if (this.m_RoleModule.ContestSaveData.IsStepPlayed(this.m_StateControl.FlurryKey))
            {
                return;
            }

            if (this.m_StoreConctrl.IsPurchased(TallenorStoreID.AllMoves))
            {
                return;
            }

            this.m_StateControl.LevelLabel.gameObject.SetActive(true);
            this.m_PlayReleaseEnable = true;
        }

        private TallenorLockableItemData GetLockableItemData(ContestStepLockData lockData)
        {
            var data = new TallenorLockableItemData();
            data.itemId = this.m_StepData.GetItemID();
            // The Flurry key equals the item ID. It is the key stored both by the played-step
            // record and by the owner's RV set.
            data.flurryKey = data.itemId;
            data.lockType = lockData.lockType;
            data.level = lockData.limitLevel;
            data.storeProductId = TallenorStoreID.AllMoves;
            return data;
        }

        #region overrider


        protected override void OnCCDragStart(PointerEventData eventData)
        {
            // An unpurchased step starts its unlock flow instead of a drag.
            if (this.m_StateControl != null && this.m_StateControl.IsPurchased == false)
            {
                this.m_StateControl.Work();
                return;
            }

            base.OnCCDragStart(eventData);
            m_DragTrans.SetParent(m_DragRoot);
            m_DragTrans.gameObject.SetActive(true);
        }


        protected override void OnCCDragEnd(PointerEventData eventData)
        {
            // Invoked before base.OnCCDragEnd, so the owner gets the drop position before the drag
            // visual is hidden and returned to the standby root.
            if (OnDragEndAction != null)
            {
                OnDragEndAction.Invoke(this, eventData.position);
            }

            base.OnCCDragEnd(eventData);
            m_DragTrans.gameObject.SetActive(false);
            m_DragTrans.SetParent(m_StandbyRoot);
        }

        protected override void OnClick()
        {
            if (this.m_StateControl != null && this.m_StateControl.IsPurchased == false)
            {
                this.m_StateControl.Work();
                return;
            }

            if (OnClickAction != null)
            {
                OnClickAction.Invoke(this);
            }
        }

        /// <summary>
        /// Once the state control releases the step, this acts as a tap, so the step goes straight
        /// into the first empty slot.
        /// </summary>
        private void OnRVReleased()
        {
            this.OnClick();
        }

        public void PlayRepleaseEffect()
        {
            if (this.m_PlayReleaseEnable == false)
            {
                return;
            }
            // Cleared first so the effect plays at most once per Init.
            this.m_PlayReleaseEnable = false;

            LeanTween.scale(this.m_StateControl.LevelLabel, Vector3.zero, 0.3f);

            var effect = TallenorLoad.Instantiate("effect_level_replease", this.m_StateControl.transform, TallenorLoad.TransStayOption.Non);

            effect.transform.position = this.m_StateControl.LevelLabel.transform.position;
            TallenorAudio.PlaySound("button_click_09");

            //记录下来replay过
            m_RoleModule.ContestSaveData.AddPlayedStep(this.State.FlurryKey);
            // Recording the step as played and saving makes later Init calls skip arming this
            // effect.
            m_RoleModule.SaveState();
        }

        #endregion
    }
}

/// <summary>
/// Holds the lock type and unlock level for one origin button, built per item from the contest
/// unit's config.
/// </summary>
public class ContestStepLockData
{
    public TallenorLockType lockType;
    public int limitLevel;
}
