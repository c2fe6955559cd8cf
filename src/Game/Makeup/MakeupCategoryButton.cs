/*
 * Makeup category tab that Create spawns from a prefab. It shows a normal or selected icon and
 * background and can be locked behind a ButtonStateControl. All category buttons listen to the
 * shared MakeupCategoryClickSignal. When one button dispatches itself, every listener compares
 * categories: those whose category matches mark themselves selected and the rest deselect.
 * Clicking an already selected tab does nothing, clicking a locked tab runs the control's Work,
 * and only an unlocked, unselected tab dispatches the signal.
 */
using ZenmeNia;
using Game.Common;
using UnityEngine;
using UnityEngine.UI;

namespace Game.Makeup
{
    public class MakeupCategoryButton : TallenorUINormalButton
    {
        /// <summary>
        /// Resource path of the prefab that Create instantiates.
        /// </summary>
        private const string DefaultMakeupCategoryPath = "prefabs/Makeup_Category";

        #region 
        /// <summary>
        /// 分类数据
        /// </summary>
        private GameMakeupCategoryData m_CategoryData;
        #endregion


        /// <summary>
        /// 当前自己是否选中标记
        /// </summary>
        private bool m_IsSelect;


        #region 组件

        [SerializeField]
        Image m_CategoryIcon;

        [SerializeField]
        Image m_CategoryBG;

        [SerializeField]
        Sprite _label;

        [SerializeField]
        Sprite _label_xz;

        #endregion

        #region 系统方法

        protected override void AddListeners()
        {
            base.AddListeners();

            //RegisteredEvent
            makeupCategoryBtnClick.AddListener(OnMakeupCategoryBtnClick);
        }

        protected override void RemoveListeners()
        {

            //UnRegisteredEvent
            makeupCategoryBtnClick.RemoveListener(OnMakeupCategoryBtnClick);

            base.RemoveListeners();
        }

        #endregion




        #region Component

        /// <summary>
        /// Stays null when the prefab has no ButtonStateControl child; LockType and OnClick then
        /// treat the tab as unlocked.
        /// </summary>
        protected ButtonStateControl m_StateControl;
        #endregion
        #region 依赖注入



        [Inject]
        public MakeupCategoryClickSignal makeupCategoryBtnClick { get; set; }

        [Inject]
        public GroupItemStateModel GroupItemStateModel { get; set; }
        #endregion

        #region 创建
        public static MakeupCategoryButton Create(GameMakeupCategoryData data, Transform parent)
        {
            // InitInfo is private, so this is where a new tab receives its category data, name,
            // sprites and lock state.
            MakeupCategoryButton pCategory = TallenorLoad.Instantiate<MakeupCategoryButton>(DefaultMakeupCategoryPath, parent, TallenorLoad.TransStayOption.Non);
            pCategory.InitInfo(data);
            return pCategory;
        }

        private void InitInfo(GameMakeupCategoryData data)
        {
            m_CategoryData = data;
            // The name must be set before InitStatusControl, because GetButtonStateData uses it as
            // the item id; for example, NailColor becomes id "NailColor".
            name = m_CategoryData.Category.ToString();

            TallenorSprite.SetSprite(m_CategoryIcon, m_CategoryData.IconNormalPath, true);

            // m_IsSelect is still false on a new button, so this applies the normal icon and the
            // _label background.
            ChangeStatus();

            InitStatusControl();


        }
        #endregion


        #region 状态控制器
        protected void InitStatusControl()
        {
            if (m_StateControl == null)
            {
                m_StateControl = GetComponentInChildren<ButtonStateControl>();
            }
            if (m_StateControl == null)
            {
                return;
            }
            TallenorLockableItemData stateData = GetButtonStateData();
            m_StateControl.InitState(stateData, GroupItemStateModel);
            m_StateControl.OnReleased = OnClick;
        }
        private TallenorLockableItemData GetButtonStateData()
        {
            var data = new TallenorLockableItemData();
            data.itemId = this.name;
            data.storeProductId = TallenorStoreID.AllItems;
            data.price = 0;
            // NailColor and NailSticker categories are RV-locked; every other category is created
            // unlocked.
            switch (m_CategoryData.Category)
            {
                case GameMakeupCategory.NailColor:
                case GameMakeupCategory.NailSticker:
                    data.lockType = TallenorLockType.RV;
                    break;
                default:
                    data.lockType = TallenorLockType.Non;
                    break;
            }
            return data;
        }
        #endregion
        #region 属性
        /// <summary>
        /// 该种类是否RV解锁
        /// </summary>
        public TallenorLockType LockType
        {
            get
            {
                // Reads the lock type stored in the control rather than recomputing it, and
                // reports Non when there is no control.
                return m_StateControl == null ? TallenorLockType.Non : this.m_StateControl.StateData.lockType;

            }
        }

        public GameMakeupCategoryData CategoryData
        {
            get
            {
                return m_CategoryData;
            }


        }
        #endregion

        #region SignalFuncs
        /// <summary>
        /// Runs on every listening button for each dispatch, including the sender; matching
        /// categories select, and all others deselect and refresh their sprites.
        /// </summary>
        private void OnMakeupCategoryBtnClick(MakeupCategoryButton pBtn)
        {
            if (pBtn.CategoryData.Category == this.CategoryData.Category)
            {
                this.m_IsSelect = true;
            }
            else
            {
                this.m_IsSelect = false;
            }
            ChangeStatus();
        }
        #endregion

        #region Private Method

        private void ChangeStatus()
        {
            if (m_IsSelect)
            {
                TallenorSprite.SetSprite(m_CategoryIcon, m_CategoryData.IconSelectedPath, true);
                m_CategoryBG.sprite = _label_xz;
            }
            else
            {
                TallenorSprite.SetSprite(m_CategoryIcon, m_CategoryData.IconNormalPath, true);
                m_CategoryBG.sprite = _label;
            }
        }

     
        #endregion

        #region Event
        protected override void OnClick()
        {
            // Clicking the current tab again is ignored, so the signal isn't sent again for an
            // already selected category.
            if (m_IsSelect)
            {
                return;
            }
            // The base click runs before the lock check here, so it fires even when the tab is
            // locked.
            base.OnClick();
            if (m_StateControl != null && !m_StateControl.IsPurchased)
            {
                m_StateControl.Work();
                return;
            }
            // Dispatching this button drives OnMakeupCategoryBtnClick on all listeners, which is
            // how this tab becomes selected.
            this.makeupCategoryBtnClick.Dispatch(this);
        }
        #endregion
    }
}
