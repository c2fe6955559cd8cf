/*
 * A sticker placed on the cover. Its sprite is loaded from Resources once an index into the
 * sticker file names has been set. Selecting it shows its scale and close handles and frame,
 * brings it to the front, and deselects every other sticker in CoverShootData.Stickers. Global
 * button clicks reach only the selected sticker: the blank filter clears selection, and the close
 * button removes and destroys it. Every frame, size and rotation are derived from where the scale
 * handle has been dragged.
 */
using ZenmeNia;
using System.Collections.Generic;
using TabTale;
using UnityEngine;
using UnityEngine.UI;

namespace Game
{
    public class ContestStickerOperateItemView : GameView
    {
        [SerializeField]
        private Image m_ContentImage;
        [SerializeField]
        private GameObject Content;
        [SerializeField]
        private GameObject btnScale;
        [SerializeField]
        private GameObject btnClose;
        [SerializeField]
        private GameObject Frame;

        /// <summary>
        /// Set on the first successful load so the sprite is loaded only once, whether Start or
        /// SetData runs last.
        /// </summary>
        private bool isLoad;

        private bool m_isSelected = false;
        /// <summary>
        /// -1 means no data yet; UpdateImage does nothing until SetData supplies an index.
        /// </summary>
        private int m_Index = -1;
        [Inject]
        public CoverShootData CoverShootData { get; set; }
        [Inject]
        public TallenorUIButtonClickSignal uiButtonClickSignal { get; set; }
        public bool isSelected
        {
            get
            {
                return m_isSelected;
            }
            set
            {
                // Only a real change runs UpdateSelectStatus. Without this check, deselecting the
                // other stickers would refresh each one even when it is already unselected.
                if (m_isSelected != value)
                {
                    m_isSelected = value;

                    UpdateSelectStatus();
                }
            }
        }

        protected override void AddListeners()
        {
            base.AddListeners();
            uiButtonClickSignal.AddListener(OnUIButtonClick);
        }

        protected override void RemoveListeners()
        {
            base.RemoveListeners();
            uiButtonClickSignal.RemoveListener(OnUIButtonClick);
        }

        protected override void Start()
        {
            base.Start();
            UpdateImage();
        }

        public void SetData(int index)
        {
            m_Index = index;
            UpdateImage();
        }

        public ContestStickerSaveInfo CreateStickerSaveInfo()
        {
            // The snapshot takes the file name from m_Index, the item's local position, and the
            // size and rotation of Content. Update keeps that size and rotation in step with the
            // scale handle.
            return new ContestStickerSaveInfo()
            {
                fileName = CoverShootData.StickerFileNames[m_Index],
                postion = transform.localPosition,
                size = Content.GetComponent<RectTransform>().GetSize(),
                rotation = Content.transform.localEulerAngles
            };
        }

        private void UpdateImage()
        {
            if (m_Index != -1 && !isLoad)
            {
                isLoad = true;
                string path = "Stickers/" + CoverShootData.StickerFileNames[m_Index];
                m_ContentImage.sprite = Resources.Load<Sprite>(path);
                UpdateSelectStatus();
            }
        }

        protected void OnUIButtonClick(TallenorUINormalButton button)
        {
            // Every sticker receives every click, so this limits the reaction to the selected one.
            if (!isSelected)
            {
                return;
            }

            if (button.ButtonKey == "btnFilterBlank")
            {
                isSelected = false;
            }
            else if (button.ButtonKey == "btnOperateClose")
            {
                // The sticker is taken out of the shared list before it is destroyed, so later
                // selection loops and saves no longer see it.
                CoverShootData.Stickers.Remove(this);
                Destroy(gameObject);
            }
        }

        private void UpdateSelectStatus()
        {
            btnScale.SetActive(isSelected);
            btnClose.SetActive(isSelected);
            Frame.SetActive(isSelected);

            if (isSelected)
            {
                // Moving it to the last sibling draws it above the other stickers.
                transform.SetAsLastSibling();
                CoverShootData.Stickers.ForEach(item =>
                {
                    if (item.gameObject != null && item.gameObject != gameObject)
                    {
                        item.isSelected = false;
                    }
                });
            }
        }

        private void Update()
        {
            //用幼儿园数学找到btnScale与Content直接的长度
            Vector3 localBtnOperateScale = btnScale.transform.localPosition;
            // The scale handle sits at a corner of a square centred on the origin, so its distance
            // is half the diagonal and the side is h/√2·2. A handle at (50, -50) gives h ≈ 70.71
            // and a side of 100.
            float h = localBtnOperateScale.magnitude;
            float size = (h / 1.414f * 2);
            Vector3 tmpSize = new Vector2(size, size);
            Frame.GetComponent<RectTransform>().SetSize(tmpSize);
            Content.GetComponent<RectTransform>().SetSize(tmpSize);

            //设置关闭按钮与content相同长度
            btnClose.transform.localPosition = new Vector3(-localBtnOperateScale.x, -localBtnOperateScale.y, 0);
            // The angle is measured from (50, -50), the lower-right corner. A handle at (50, 50)
            // gives -90, so everything is rotated +90 degrees counterclockwise.
            float z = VectorAngle(new Vector2(50, -50), new Vector2(localBtnOperateScale.x, localBtnOperateScale.y));
            Content.transform.localEulerAngles = new Vector3(0, 0, -z);
            Frame.transform.localEulerAngles = new Vector3(0, 0, -z);
            btnClose.transform.localEulerAngles = new Vector3(0, 0, -z);
            btnScale.transform.localEulerAngles = new Vector3(0, 0, -z);

        }

        /// <summary>
        /// Vector2.Angle is unsigned (0–180). The z sign of the cross product makes
        /// counterclockwise turns negative and clockwise turns positive.
        /// </summary>
        private float VectorAngle(Vector2 from, Vector2 to)
        {
            float angle;
            Vector3 cross = Vector3.Cross(from, to);
            angle = Vector2.Angle(from, to); //计算夹角
            return cross.z > 0 ? -angle : angle;
        }
    }
}
