/*
 * Drives the contest photo editing screen: it shows the player's target photo, applies the chosen
 * filter as a material on that image, spawns sticker buttons, places sticker instances on the
 * photo, and captures the edited area to save it. Control enters through Start, which sets the
 * initial visibility, switches straight into the sticker step and then slides the view and right
 * menu into place. After that, work arrives through the CoverShootData signals (step change, add
 * sticker, change filter) and through UI button clicks. State kept across these calls is the
 * saving flag, the set of ids that already reached the RV bonus, and contestData.Stickers, which
 * lets saving clear sticker selection first.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;

using ZenmeNia;
using TabTale;

namespace Game.CoverShoot
{
    public class ContestFilterStickerView : GameView
    {
        [SerializeField] private Image m_ContentImage;//人像照

        [SerializeField] private Transform m_GridFilter; //滤镜可拖曳
        [SerializeField] private Transform m_GridSticker; //贴纸可拖曳
        [SerializeField] private Transform m_Content; //拖曳贴纸临时区域

        [SerializeField] private Transform m_ScorllFilter;//滤镜滚动界面
        [SerializeField] private Transform m_ScorllSticker;//贴纸滚动界面

        [SerializeField] private Transform m_RightMenu; //右边菜单栏
        [SerializeField] private Transform m_tempParent; //暂时放在视图之外,不显示
        [SerializeField] private GameObject m_TitleSticker;
        [SerializeField] private GameObject m_TitleFilter;

        [SerializeField] private GameObject m_btnDownload;//下载按钮

        [SerializeField] private TallenorUINormalButton m_btnFilterNext;//滤镜下一步
        [SerializeField] private TallenorUINormalButton m_btnStickerNext;//贴纸下一步

        [SerializeField] private TallenorScrollControl m_StickerScroll;

        [SerializeField] private Transform m_StartPos;//保存照片起始位置
        [SerializeField] private Transform m_EndPos;//保存照片的结束位置
        [Inject] public CoverShootData contestData { get; set; }

        [Inject] public TallenorUIButtonClickSignal uiButtonClickSignal { get; set; }
        
        [Inject] public GLD.GLDControl m_GLDConrol { get; set; }

        /// <summary>
        /// Filter item objects built by LoadFilterItem; OnStartStep reparents each one into
        /// m_GridFilter and gives it the current photo sprite.
        /// </summary>
        List<GameObject> filterList;
        /// <summary>
        /// Ids that have already triggered the UseRV bonus in this view; HashSet.Add returns false
        /// on a repeat, which keeps the bonus call to one per distinct id.
        /// </summary>
        private readonly HashSet<string> _reachedRVCategoryIds = new HashSet<string>();

        protected override void Awake()
        {
            base.Awake();
            // Parks the view off to the side at X 2000 until StartStep moves it back to 0 once the
            // photo sprite is set.
            gameObject.transform.SetLocal_X(2000);
        }

        protected override void Start()
        {
            base.Start();

            m_ScorllSticker.gameObject.SetActive(false);
            m_ScorllFilter.gameObject.SetActive(true);

            m_btnStickerNext.gameObject.SetActive(false);
            m_btnFilterNext.gameObject.SetActive(false);
            m_btnDownload.SetActive(false);

            m_TitleFilter.SetActive(true);
            m_TitleSticker.SetActive(false);

            //一开始右侧菜单栏离开屏幕
            m_RightMenu.transform.SetLocal_X(100f);

            // Created before ChangeStepHandler and StartStep run, because OnStartStep iterates
            // this list after its delay.
            filterList = new List<GameObject>();
            // Overrides the filter-panel layout set just above: the sticker step hides the filter
            // scroll, builds the sticker buttons and shows the download button.
            ChangeStepHandler(ContestStep.Sticker);

            StartStep();
        }
        //加载滤镜
        void LoadFilterItem()
        {
            int filterCount = contestData.FilterDataDic.Keys.Count;
            // All items share one sprite converted from the target photo; they get indices 0 to
            // count-1 and three-digit names, e.g. 7 becomes FilterItem_007.
            Sprite currentSprite = CoverShootData.Instance.PlayerTargetPhoto.TextureToSprite();

            for( int i = 0; i < filterCount; i++)
            {
                // Items start under m_tempParent, out of view, and OnStartStep later moves them
                // into the visible grid.
                ContestFilterItemView item = TallenorLoad.Instantiate<ContestFilterItemView>("FilterSticker/ContestFilterItem", m_tempParent.transform, TallenorLoad.TransStayOption.Non);
                item.SetData(i, currentSprite);
                item.ItemClickAction = this.OnItemUsed;
                item.name = string.Format("FilterItem_{0:D3}", i);
                filterList.Add(item.gameObject);
            }
        }
        //滤镜进来
        void StartStep()
        {
            //将图片参数直接改变为数据图，而不是使用材质
            Sprite currentSprite = CoverShootData.Instance.PlayerTargetPhoto.TextureToSprite();
            m_ContentImage.sprite = currentSprite;
            this.gameObject.transform.SetLocal_X(0);

            StartCoroutine(OnStartStep());
        }
        
        IEnumerator OnStartStep()
        {

            // Slides the right menu from its start X of 100 to -135 over 0.5 s; the 0.7 s wait
            // lets that tween finish before the filter items are moved.
            LeanTween.moveLocalX(m_RightMenu.gameObject, -135f, 0.5f);
            yield return new WaitForSeconds(0.7f);

            Sprite currentSprite = m_ContentImage.sprite;
            for (int i = 0; i < filterList.Count; i++)
            {
                //设置父级
                filterList[i].transform.SetParent(m_GridFilter);
                //设置sprite
                filterList[i].GetComponent<ContestFilterItemView>().SetSprite(currentSprite);
            }

            //滤镜界面滚出屏幕
            m_GridFilter.transform.SetLocal_Y(-1000);
        }
        
        protected override void AddListeners()
        {
            base.AddListeners();

            // Each listener added here is removed in RemoveListeners, so the two lists must be
            // kept in step.
            contestData.signalChangeStep.AddListener(ChangeStepHandler);
            contestData.signalAddSticker.AddListener(AddStickerHandler); //监听这个添加贴纸的信号
            contestData.signalChangeFilter.AddListener(OnChangeFilterHandler);
            
            uiButtonClickSignal.AddListener(OnUIButtonClick);
        }

        protected override void RemoveListeners()
        {
            base.RemoveListeners();

            contestData.signalChangeStep.RemoveListener(ChangeStepHandler);
            contestData.signalAddSticker.RemoveListener(AddStickerHandler);
            contestData.signalChangeFilter.RemoveListener(OnChangeFilterHandler);
            
            uiButtonClickSignal.RemoveListener(OnUIButtonClick);
        }

        protected void OnUIButtonClick(TallenorUINormalButton button)
        {
            switch(button.ButtonKey)
            {
                case "btnFilterNext":
                    ChangeStepHandler(ContestStep.Sticker);
                    break;
                case "btnDownload":
                    // isSaving blocks a second capture while one is running; OnSavePhoto clears it
                    // when the save finishes.
                    if (!isSaving)
                    {
                        isSaving = true;
                        StartCoroutine(OnSavePhoto());
                    }
                    break;

            }
        }

        [Inject] public SaveImageSignal saveImageSignal { get; set; }

        bool isSaving = false;

        IEnumerator OnSavePhoto()
        {
            // 下载过程中需要隐藏保存按钮，保存完成后显示保存按钮
            // 操作图片的部分需要隐藏，不操作图片的部分需要显示

            // 首先须要删除编辑状态，编辑状态也就是删除选中状态
            contestData.Stickers.ForEach(item =>
            {
                if (item != null)
                    item.isSelected = false;
            });

            //上面的渲染结果在这一帧的后面才生效，需要等待下一帧
            yield return new WaitForEndOfFrame();

            //获取截取核心内容的位置
            Vector3 startPos = TallenorMainController.UICamera.WorldToScreenPoint(m_StartPos.position);
            Vector3 endPos = TallenorMainController.UICamera.WorldToScreenPoint(m_EndPos.position);
            // Both markers are turned into screen pixels and the capture rect spans between them,
            // e.g. start (100, 200) and end (500, 700) give a 400 by 500 rect at (100, 200); End
            // must lie up and right of Start for a positive size.
            float rectW = (endPos.x - startPos.x);
            float rectH = (endPos.y - startPos.y);

            // 在截屏之前隐藏不需要的UI
            m_btnDownload.SetActive(false);

            Texture2D texture = CCShot.CaptureCameras(new Rect(startPos.x, startPos.y, rectW, rectH),
                TallenorMainController.UICamera); //截取一个截屏有一个先决条件,你得存储这两点
            // Shown again right after the capture, so the button is left out of the image but
            // stays visible while the file is saved.
            m_btnDownload.SetActive(true);

            string path = CCShot.SaveTexture("contest_preview.png", texture); //把图片存储到一个地址
            Debug.LogError(path + "  rect:" + startPos.x + "  " + startPos.y + "  " +
                              rectW + "  " + rectH);

            // 释放截图
            UnityEngine.Object.Destroy(texture);

            // 编辑器模式下不需要保存，否则会报错
            if (Application.isEditor)
            {
                // In the editor the flag is reset at once; on a device it stays set until the save
                // callback runs, whatever its result, so no second save can start before then.
                isSaving = false;
            }
            else
            {
                // 使用新的保存方法：保存到本地图库/相册
                saveImageSignal.Dispatch(path, (isSuc) =>
                {
                    isSaving = false;
                });
            }
        }
        //更改滤镜
        void OnChangeFilterHandler(int index)
        {
            // -1 means no filter and clears the material; any other value is cast to
            // GameInstaFilterType and looked up in FilterDataDic, so it has to be a key there.
            if (index != -1)
            {
                GameInstaFilterType type = (GameInstaFilterType)index;
                GameInstaFilterData data = contestData.FilterDataDic[type];
                // A new material is generated on each change, and SetMaterialDirty marks the UI
                // image so it rebuilds with that material.
                m_ContentImage.material = data.GenerateFilterMaterial();
                m_ContentImage.SetMaterialDirty();
            }
            else
            {
                m_ContentImage.material = null;
            }
            //设置当前滤镜字段改变Index
            contestData.PlayerFilterType = index;
        }

        private void ChangeStepHandler(ContestStep step)
        {
            // Only the Sticker step is handled; other steps leave the view unchanged. Each Sticker
            // call instantiates a new set of sticker buttons, one per entry in StickerFileNames,
            // under m_GridSticker.
            if (step == ContestStep.Sticker)
            {
                m_ScorllFilter.gameObject.SetActive(false);
                m_ScorllSticker.gameObject.SetActive(true);

                m_btnStickerNext.gameObject.SetActive(true);
                m_btnFilterNext.gameObject.SetActive(false);
                m_TitleFilter.SetActive(false);
                m_TitleSticker.SetActive(true);

                for (int i = 0; i < contestData.StickerFileNames.Count; ++i)
                {
                    GameObject go = TallenorLoad.Instantiate("FilterSticker/ContestStickerItem", m_GridSticker.transform, TallenorLoad.TransStayOption.Non);
                    ContestStickerItemView item = go.GetComponent<ContestStickerItemView>();
                    item.SetData(i);
                    item.name = string.Format("StickerItem_{0:D3}", i);
                    item.ItemClickAction = this.OnItemUsed;
                }
                // Scroll size and grid are set up after all buttons exist, so the scroll area
                // takes every item into account.
                m_StickerScroll.InitSize();
                m_StickerScroll.SetGridEnable(true);
                //界面滚出屏幕
                m_GridSticker.transform.SetLocal_Y(-10000);
                m_btnDownload.SetActive(true);
                // The download button pops in from zero scale to full size over 0.7 s, starting
                // after 0.5 s, with an overshooting ease.
                m_btnDownload.transform.localScale = Vector3.zero;
                LeanTween.scale(m_btnDownload, Vector3.one, 0.7f).setEase(LeanTweenType.easeOutBack).setDelay(0.5f);
            }
        }
        
        //收到贴纸信号,添加贴纸
        void AddStickerHandler(int index, Vector3 worldPos)
        {
            // A random position is the default used for clicks. Vector3.zero as worldPos marks a
            // click and anything else is a drop point, so a drag ending exactly at the world
            // origin is handled like a click.
            Vector3 pos = contestData.GetRandomStickerPostion();
            bool isDropped = !worldPos.Equals(Vector3.zero);
            if(isDropped)
            {
                pos = m_ContentImage.transform.parent.InverseTransformPoint(worldPos);
                // The drop area is centred on the image parent's origin: x from -146 to 146, y
                // from -158 to 158. A drop at local (100, 200) has y above 158, so no sticker is
                // created.
                Rect contestRect = new Rect(-146f, -158f, 292f, 316f);
                if (!contestRect.Contains(pos))
                {
                    return;//超出拖拽区域
                }
            }
            GameObject go = TallenorLoad.Instantiate("FilterSticker/ContestStickerOperateItem", m_ContentImage.transform.parent, TallenorLoad.TransStayOption.Non);
            ContestStickerOperateItemView item = go.GetComponent<ContestStickerOperateItemView>();
            // Registered in Stickers so that OnSavePhoto can clear its selection before the
            // capture; the new sticker starts out selected.
            contestData.Stickers.Add(item);
            item.SetData(index);
            item.isSelected = true;
            
            go.transform.localPosition = pos;
        }
        private void OnItemUsed(TallenorLockType type, string str)
        {
            switch (type)
            {
                case TallenorLockType.RV:
                    // str is the clicked item's object name, e.g. StickerItem_003, so the bonus is
                    // reached at most once per distinct RV item for the life of this view; other
                    // lock types do nothing.
                    if (_reachedRVCategoryIds.Add(str))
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
