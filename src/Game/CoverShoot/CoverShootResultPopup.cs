/*
 * Result popup that drops three captured cover photos onto the screen and lets the player pick
 * one. Start runs Init, which binds every item view to OnPhotoClick, indexes it by photo ID and
 * hides the buttons, then starts the ShowPanel animation. Each pick scales and reparents the
 * chosen item and writes its ID into CoverShootData.SelectPhotoId.
 */
using ZenmeNia;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
namespace Game.CoverShoot
{
    public class CoverShootResultPopup : TabTale.GameView
    {
        [SerializeField]
        private GameObject m_BtnClose;
        [SerializeField]
        private GameObject mBtnOk;
        [SerializeField]
        private GameObject mNextButton;
        [SerializeField]
        private Transform m_Root_Low;
        [SerializeField]
        private Transform m_Root_High;

        [SerializeField]
        private GameObject _titleTxet;
        [SerializeField]
        private CSResultItem[] _itemViews;



        [SerializeField]
        private float _originScale = 1.1f;
        [SerializeField]
        private float _focusScale = 1.3f;
        [SerializeField]
        private float _offsetX = 330;
        private bool issaveImage = false;
        public GameObject mBtnSave;
        private CSResultItem m_SelectedItem;
        private Dictionary<CoverPhotoID, CSResultItem> _photoViewDict;

        protected override void Start()
        {
            base.Start();
            Init();
            StartCoroutine(ShowPanel());
        }

        void Init()
        {
            mBtnOk.SetActive(false);
            _photoViewDict = new Dictionary<CoverPhotoID, CSResultItem>();
            // CheckScreenRatio must run before the loop below, because it may raise _originScale
            // and _offsetX, which the loop and later clicks use; its wide-screen branch indexes
            // item views 0 and 2.
            if (CheckScreenRatio())
            {
                _itemViews[0].transform.SetLocal_X(-_offsetX);
                _itemViews[2].transform.SetLocal_X(_offsetX);
            }
            foreach (var item in _itemViews)
            {
                item.onPhotoClick = OnPhotoClick;
                // Add throws if two item views share a PhotoID, and the texture lookup below
                // throws if CoverShootData holds no photo for that ID.
                _photoViewDict.Add(item.PhotoID, item);
                item.transform.SetLocal_Y(768);
                item.transform.localScale = Vector3.one * _originScale;
                Sprite s = CCTool.TextureToSprite(CoverShootData.Instance.PlayerPhotoDict[item.PhotoID]);
                item.SetSprite(s);
            }
            mBtnSave.SetActive(false);
            m_BtnClose.SetActive(false);
            mNextButton.SetActive(false);
        }
        IEnumerator ShowPanel()
        {
            // Touch stays off for the whole drop-in: three covers fall 0.2 s apart, and the final
            // 0.8 s wait matches the last tween, so the title shows once it lands.
            TallenorMainController.Instance.TouchEnable = false;
            CCAction.MoveLocalY(_photoViewDict[CoverPhotoID.CS_Cover_01].gameObject, 0f, .8f,LeanTweenType.easeOutBack);
            TallenorAudio.PlaySound("button_click_12");
            yield return new WaitForSeconds(.2f);
            CCAction.MoveLocalY(_photoViewDict[CoverPhotoID.CS_Cover_02].gameObject, 0f, .8f, LeanTweenType.easeOutBack);
            TallenorAudio.PlaySound("button_click_12");
            yield return new WaitForSeconds(.2f);
            CCAction.MoveLocalY(_photoViewDict[CoverPhotoID.CS_Cover_03].gameObject, 0f, .8f, LeanTweenType.easeOutBack);
            TallenorAudio.PlaySound("button_click_12");
            yield return new WaitForSeconds(.8f);
            _titleTxet.SetActive(true);
            TallenorMainController.Instance.TouchEnable = true;

        }

        void OnPhotoClick(CSResultItem item)
        {
            mBtnOk.SetActive(true);
            // The previous pick is shrunk, deselected and moved back under the low root before the
            // new one is raised, so at most one item is selected.
            if (m_SelectedItem != null)
            {
                CCAction.ScaleTo(m_SelectedItem.gameObject, Vector3.one * _originScale, .25f);
                m_SelectedItem.SetSelected(false);
                m_SelectedItem.transform.SetParent(m_Root_Low);
            }
            m_SelectedItem = item;
            CCAction.ScaleTo(m_SelectedItem.gameObject, Vector3.one * _focusScale, .3f);
            m_SelectedItem.SetSelected(true);
            m_SelectedItem.transform.SetParent(m_Root_High);

            CoverShootData.Instance.SelectPhotoId = m_SelectedItem.PhotoID;
        }
        private bool CheckScreenRatio()
        {

            // Example: 1920 by 1080 gives 1.78, above 1.35, so the scales become 1.2 and 1.4 with
            // an offset of 400; 1024 by 768 gives 1.33 and keeps the serialized values.
            float curRatio = ((float)Screen.width) / Screen.height;
            float checkRatio = 1.35f;
            if (curRatio > checkRatio)
            {
                _originScale = 1.2f;
                _focusScale = 1.4f;
                _offsetX = 400;
                return true;
            }
            return false;
        }
    }
}
