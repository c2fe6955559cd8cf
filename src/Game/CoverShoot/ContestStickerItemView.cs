/*
 * Represents one sticker button in the scrolling sticker list. SetData gives it an index, which
 * selects its sprite from CoverShootData.StickerFileNames and, through InitStore, sets its lock
 * state. A click reports the lock type and object name through ItemClickAction and dispatches
 * signalAddSticker with Vector3.zero. A drag shows a drag image and, on release, dispatches the
 * same signal with that image's world position, which the listener treats as a drop point.
 */
using UnityEngine;
using UnityEngine.UI;
using ZenmeNia;
using System;
using UnityEngine.EventSystems;
using System.Collections.Generic;

namespace Game.CoverShoot
{
    public class ContestStickerItemView : TallenorScrollDragButton
    {
        [SerializeField] private Image m_ContentImage;
        [SerializeField] private Image m_DragImage;
        [Inject] public CoverShootData CoverShootData { get; set; }
        [Inject] public GLD.GLDControl m_GLDConrol { get; set; }

        /// <summary>
        /// -1 means no data yet; UpdateImage does nothing until SetData supplies an index.
        /// </summary>
        private int m_Index = -1;
        /// <summary>
        /// Set when loading runs, so sprites and store state load only once, whichever of Start or
        /// SetData comes first.
        /// </summary>
        private bool isLoad = false;
        /// <summary>
        /// Set by any drag movement and cleared on the next press, so a release after dragging does
        /// not also count as a click.
        /// </summary>
        private bool isMoved = false;
        private Coroutine guideCoroutine;
        public Action<TallenorLockType, string> ItemClickAction;
        protected Game.Common.ButtonStateControl m_StateControl = null;
        private TallenorLockType _itemLockType;
        private readonly HashSet<string> _reachedRVCategoryIds = new HashSet<string>();
        protected override void Start()
        {
            base.Start();
            m_DragTrans.gameObject.SetActive(false);
            UpdateImage();
        }
        public void SetData(int index)
        {
            m_Index = index;
            UpdateImage();
        }

        private void UpdateImage()
        {
            if (m_Index != -1 && !isLoad)
            {
                isLoad = true;
                InitStore();
                //设置界面图片
                string SpritePath = "Stickers/" + CoverShootData.StickerFileNames[m_Index];
                m_ContentImage.sprite = Resources.Load<Sprite>(SpritePath);
                //设置拖拽图片
                m_DragImage.sprite = m_ContentImage.sprite;
            }
        }

        protected override void OnClick()
        {
            if(isMoved)
            {
                return;
            }
            // An unpurchased locked item passes the click to its state control instead. Because
            // InitStore sets OnReleased to OnClick, an unlock through the state control runs this
            // method again.
            if(m_StateControl != null && !m_StateControl.IsPurchased)
            {
                m_StateControl.Work();
                return;
            }
            base.OnClick();
            // Expects ItemClickAction to be set, as the parent view does when it creates the item.
            ItemClickAction.Invoke(_itemLockType, this.name);
            // Vector3.zero tells the handler that this is a click, so the sticker is placed at a
            // random position.
            CoverShootData.signalAddSticker.Dispatch(m_Index, Vector3.zero);
        }

        protected override void OnButtonPress(bool press)
        {
            base.OnButtonPress(press);
            if(press)
            {
                isMoved = false;
            }
        }
        
        protected override void OnCCDragStart(PointerEventData eventData)
        {
            base.OnCCDragStart(eventData);

            m_DragTrans.gameObject.SetActive(true);
        }

        protected override void OnCCDragMove(PointerEventData eventData)
        {
            base.OnCCDragMove(eventData);

            isMoved = true;
        }

        protected override void OnCCDragEnd(PointerEventData eventData)
        {
            m_DragTrans.gameObject.SetActive(false);
            //启动监听 在ContestFilterStickerView.cs中  signalAddSticker
            CoverShootData.signalAddSticker.Dispatch(m_Index, m_DragTrans.position);
            base.OnCCDragEnd(eventData);
        }

        [Inject] public TallenorDressStateModel dressStateModel { get; set; }
        private void InitStore()
        {
            // Store Item

            TallenorLockableItemData itemData = new TallenorLockableItemData();
            itemData.itemId = string.Format("Contest_Stickers_{0}", m_Index.ToString());
            itemData.storeProductId = TallenorStoreID.AllItems;
            itemData.price = 0;

            // Lock alternates by index: even indices are free and odd ones need a rewarded video.
            // For example, index 3 gives 3 % 2 = 1, an RV lock, and the id Contest_Stickers_3.
            int iRandomValue = m_Index % 2;

            if (iRandomValue == 0 )
            {
                itemData.lockType = TallenorLockType.Non;
            }
            else if(iRandomValue == 1)
            {
                itemData.lockType = TallenorLockType.RV;
            }

            // Needs a ButtonStateControl among this object's children; the lock type is kept so
            // OnClick can report it.
            m_StateControl = GetComponentInChildren<Game.Common.ButtonStateControl>();
            m_StateControl.InitState(itemData, dressStateModel);
            m_StateControl.OnReleased = OnClick;
            _itemLockType = itemData.lockType;
        }
        private void OnItemUsed(TallenorLockType type)
        {
            switch (type)
            {
                case TallenorLockType.RV:
                    if (_reachedRVCategoryIds.Add("sticker"))
                    {
                        m_GLDConrol.ContestUnit.ReachBonusFlag(GLD.GLDContestBonusType.UseRV);
                    }
                    break;
                default:
                    break;
            }
        }
    }

}
