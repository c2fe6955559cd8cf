namespace ZenmeNia
{
    using UnityEngine;
    using UnityEngine.EventSystems;

    /// <summary>
    /// A button whose visual, m_DragTrans, can be dragged: once the pointer moves, the visual's centre
    /// follows it, and when the drag ends (or StopDrag aborts it) the visual moves back to where the
    /// drag started, after which OnMoveBackFinish runs. A press that turns into a drag is no click.
    /// </summary>
    public class TallenorUIDragButton : TallenorUINormalButton, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        private const float MoveBackTime = 0.2f;

        /// <summary>The dragged visual.</summary>
        [SerializeField] protected Transform m_DragTrans;

        /// <summary>True from OnCCDragStart until the drag ends or is stopped; drag moves and the end are only handled while it is true.</summary>
        protected bool m_InDrag;

        /// <summary>The press has turned into a drag since it went down, so it is no click.</summary>
        protected bool m_Dragged;

        private Vector3 m_DragStartPos;
        private bool m_MovingBack;

        public override void OnPointerDown(PointerEventData eventData)
        {
            m_Dragged = false;
            base.OnPointerDown(eventData);
        }

        public override void OnPointerClick(PointerEventData eventData)
        {
            if (!m_Dragged)
            {
                base.OnPointerClick(eventData);
            }
        }

        public virtual void OnBeginDrag(PointerEventData eventData)
        {
            m_Dragged = true;
            OnCCDragStart(eventData);
        }

        public virtual void OnDrag(PointerEventData eventData)
        {
            if (m_InDrag)
            {
                OnCCDragMove(eventData);
            }
        }

        public virtual void OnEndDrag(PointerEventData eventData)
        {
            if (m_InDrag)
            {
                OnCCDragEnd(eventData);
            }
        }

        /// <summary>
        /// Starts the drag with the visual where it is (it jumps to the pointer at the first move). A
        /// drag started while the visual is still moving back returns it to the earlier start.
        /// </summary>
        protected virtual void OnCCDragStart(PointerEventData eventData)
        {
            if (m_MovingBack)
            {
                LeanTween.cancel(m_DragTrans.gameObject);
                m_MovingBack = false;
            }
            else
            {
                m_DragStartPos = m_DragTrans.position;
            }
            m_InDrag = true;
        }

        /// <summary>Puts the visual's centre under the pointer, keeping its depth.</summary>
        protected virtual void OnCCDragMove(PointerEventData eventData)
        {
            Vector3 pos = CCTool.GetScreenToUIWorldPos(eventData.position);
            pos.z = m_DragTrans.position.z;
            m_DragTrans.position = pos;
        }

        /// <summary>Ends the drag and moves the visual back. eventData may be null.</summary>
        protected virtual void OnCCDragEnd(PointerEventData eventData)
        {
            m_InDrag = false;
            MoveBack();
        }

        /// <summary>The visual is back where the drag started.</summary>
        protected virtual void OnMoveBackFinish()
        {
        }

        /// <summary>
        /// Aborts a drag in progress: no drag-end handling, the visual just moves back. Does nothing
        /// when no drag is in progress.
        /// </summary>
        protected void StopDrag(PointerEventData eventData)
        {
            if (!m_InDrag)
            {
                return;
            }
            m_InDrag = false;
            MoveBack();
        }

        private void MoveBack()
        {
            LeanTween.cancel(m_DragTrans.gameObject);
            m_MovingBack = true;
            LeanTween.move(m_DragTrans.gameObject, m_DragStartPos, MoveBackTime).setOnComplete(() =>
            {
                m_MovingBack = false;
                OnMoveBackFinish();
            });
        }
    }
}
