/*
 * A thumbnail button for one post-processing filter. SetData stores the index and sprite and looks
 * up filter data by casting the index to the filter enum. Start then runs a coroutine that sets up
 * the lock state, waits a number of frames that grows with the index, fits the sprite into a
 * 160×180 box and applies the filter's material. A click on an unpurchased item goes to the state
 * control. Otherwise the click toggles selection and broadcasts the index over signalChangeFilter,
 * to which every item listens so that only the matching one stays selected.
 */
using ZenmeNia;
using Game.Common;
using System;
using System.Collections;
using TabTale;
using UnityEngine;
using UnityEngine.UI;

namespace Game.CoverShoot
{
    public class ContestFilterItemView : TallenorUISelectableButton
    {
        [SerializeField]
        private Image m_ContentImage;
        public GameInstaFilterData data;

        private int m_Index;
        private Coroutine guideCoroutine;
        private Sprite m_CurSprite;

        [SerializeField]
        private GameObject _selectBg;
        
        private readonly int MAX_W = 160;
        private readonly int MAX_H = 180;
        public Action<TallenorLockType,string> ItemClickAction;

        protected ButtonStateControl m_StateControl;
        private TallenorLockType _itemLockType;

        [Inject]
        public CoverShootData CoverShootData { get; set; }

        protected override void Start()
        {
            base.Start();
            StartCoroutine(OnSetData());
        }

        protected override void AddListeners()
        {
            base.AddListeners();
            CoverShootData.signalChangeFilter.AddListener(ChangeFilterHandler);
        }

        protected override void RemoveListeners()
        {
            base.RemoveListeners();
            CoverShootData.signalChangeFilter.RemoveListener(ChangeFilterHandler);
        }

        public void SetData(int index, Sprite sprite)
        {
            m_Index = index;
            m_CurSprite = sprite;

            GameInstaFilterType type = (GameInstaFilterType)index;

            // The index must equal a filter enum value that is present in FilterDataDic.
            data = CoverShootData.FilterDataDic[type];
        }

        private IEnumerator OnSetData()
        {
            InitButtonState();
            // The delay staggers the work: indices below 5 wait 1 frame, and others wait 2×index
            // frames, so index 7 waits 14. This spreads material creation across frames.
            if (m_Index < 5) 
            {
                yield return TallenorWait.WaitForFrame(1);
            } 
            else 
            {
                yield return TallenorWait.WaitForFrame(m_Index * 2);
            }
            m_ContentImage.sprite = m_CurSprite;
            // The height is fixed first, and then the width is capped. A 400×200 sprite gives a
            // width of 360, which is above 160, so it becomes 160×80. A 100×200 sprite gives
            // 90×180.
            float tmpW = MAX_H * m_CurSprite.rect.width / m_CurSprite.rect.height;
            float tmpH = 0;
            if (tmpW > MAX_W)
            {
                tmpH = MAX_W * m_CurSprite.rect.height / m_CurSprite.rect.width;
                tmpW = MAX_W;
            }
            else
            {
                tmpH = MAX_H;
            }
            var imgRtf = m_ContentImage.GetComponent<RectTransform>();
            imgRtf.SetSize(new Vector2(tmpW, tmpH));

            m_ContentImage.material = data.GenerateFilterMaterial();
            m_ContentImage.SetMaterialDirty();
        }

        public void SetSprite(Sprite sprite)
        {
            m_CurSprite = sprite;
            m_ContentImage.sprite = m_CurSprite;
        }

        protected override void OnClick()
        {
            // A locked item is handed to the state control to unlock instead of being selected.
            if (m_StateControl != null && !m_StateControl.IsPurchased) 
            {
                m_StateControl.Work();
            }
            else 
            {
                if (IsSelected)
                {
                    IsSelected = false;
                    _selectBg.SetActive(false);
                    // No item has index -1, so every listener ends up deselected.
                    CoverShootData.signalChangeFilter.Dispatch(-1);
                }
                else
                {
                    // ItemClickAction is invoked without a null check, so it must be assigned
                    // before a click can select the item.
                    ItemClickAction(_itemLockType, name);
                    IsSelected = true;
                    _selectBg.SetActive(true);
                    // Every item's ChangeFilterHandler runs, including this one's, so the other
                    // items deselect.
                    CoverShootData.signalChangeFilter.Dispatch(m_Index);
                }
            }
        }

        private void ChangeFilterHandler(int index)
        {
            IsSelected = index == m_Index;
            _selectBg.SetActive(IsSelected);
        }

        // ------------------------------------------------------ 锁状态相关
        [Inject]
        public TallenorDressStateModel dressStateModel { get; set; }

        private void InitButtonState()
        {
            TallenorLockableItemData itemData = new TallenorLockableItemData();
            itemData.itemId = string.Format("Contest_PostProcessing_{0}", m_Index.ToString());
            itemData.storeProductId = TallenorStoreID.AllItems;
            itemData.price = 0;
            // Even indices are free and odd ones get the RV lock type. The item id embeds the
            // index, so each filter keeps its own unlock state.
            int m = m_Index % 2;
            if (m == 0) 
            {
                itemData.lockType = TallenorLockType.Non;
            }
            else if (m == 1) 
            {
                itemData.lockType = TallenorLockType.RV;
            }
            m_StateControl = this.GetComponentInChildren<ButtonStateControl>();
            m_StateControl.InitState(itemData, dressStateModel);
            // The state control's release calls back into OnClick, so an item that has been
            // unlocked takes the normal selection path.
            m_StateControl.OnReleased = OnClick;
            _itemLockType = itemData.lockType;
        }

        protected override void OnDestroy()
        {
            m_CurSprite = null;
            base.OnDestroy();
        }
    }
}
