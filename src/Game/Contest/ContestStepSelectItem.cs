/*
 * A selection slot that holds at most one step, shows its icon with a clear button, and can be
 * dragged onto another slot or emptied by a tap. Empty slots ignore drags. The owner assigns
 * OnDragEndAction to decide where a drop lands, and OnClearAction to re-check the Go button.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using ZenmeNia;

namespace Game.Contest
{
    public class ContestStepSelectItem : TallenorUIDragButton
    {
        [SerializeField]
        private GameObject m_ClearButton;

        [SerializeField]
        private Image m_ImageIcon;

        [SerializeField]
        private Transform m_DragRoot;

        //拖动结束时触发
        public Action<ContestStepSelectItem, Vector2> OnDragEndAction;

        //清楚触发的时候调用
        public Action OnClearAction;

        private ContestStepData m_StepData;

        #region getter and setter

        public ContestStepData StepData
        {
            get
            {
                return m_StepData;
            }
        }

        #endregion

        #region monobehavior life cycle

        /// <summary>
        /// Slots start empty, with the icon and clear button hidden.
        /// </summary>
        protected override void Start()
        {
            base.Start();
            m_ImageIcon.gameObject.SetActive(false);
            m_ClearButton.gameObject.SetActive(false);
        }

        #endregion

        #region operations

        public void SetStepData(ContestStepData stepData)
        {
            // Passing null routes to Clear, so null is how an outside caller empties a slot.
            if (stepData == null)
            {
                Clear();
                return;
            }
            m_StepData = stepData;
            TallenorSprite.SetSprite(m_ImageIcon, stepData.TexturePath, true);
            m_ImageIcon.gameObject.SetActive(true);
            m_ClearButton.gameObject.SetActive(true);
        }

        public void Clear()
        {
            // Clearing an empty slot does nothing and does not fire OnClearAction.
            if (m_StepData == null)
            {
                return;
            }
            m_StepData = null;
            m_ImageIcon.gameObject.SetActive(false);
            m_ClearButton.gameObject.SetActive(false);

            if (OnClearAction != null)
            {
                OnClearAction.Invoke();
            }
        }

        public bool Contains(Vector2 screenPos)
        {
            // Hit-tests the slot's main image in screen space, using the UI camera.
            return RectTransformUtility.RectangleContainsScreenPoint(MainImage.rectTransform, screenPos, TallenorMainController.UICamera);
        }

        #endregion

        #region overrider


        protected override void OnCCDragStart(PointerEventData eventData)
        {
            if (m_StepData == null)
            {
                return;
            }
            base.OnCCDragStart(eventData);
            m_DragTrans.SetParent(m_DragRoot);
            // The clear button stays hidden during a drag. It reappears when SetStepData is later
            // given a step.
            m_ClearButton.gameObject.SetActive(false);
        }

        protected override void OnCCDragMove(PointerEventData eventData)
        {
            if (m_StepData == null)
            {
                return;
            }
            base.OnCCDragMove(eventData);
        }

        protected override void OnCCDragEnd(PointerEventData eventData)
        {
            if (m_StepData == null)
            {
                return;
            }

            // The callback may swap or clear this slot's data before the drag visual snaps back to
            // the slot center.
            if (OnDragEndAction != null)
            {
                OnDragEndAction.Invoke(this, eventData.position);
            }

            base.OnCCDragEnd(eventData);
            m_DragTrans.SetParent(base.transform);
            m_DragTrans.transform.localPosition = Vector3.zero;
        }

        protected override void OnClick()
        {
            base.OnClick();
            // A tap on a filled slot empties it.
            Clear();
        }

        #endregion
    }
}
