/*
 * Drives one draggable clinic tool. A press sends tip signals, a drag swaps the icon for a drag
 * copy, and each drag move looks under the copy's target child for a sick item with the same id.
 * OnHitCurePos fades the wound for Spray and Cotton; for other tools except Perspective it
 * destroys the sick item and counts the cure toward SickCount. Spray and Cotton complete
 * themselves once their wounds are gone. Other tools complete when ClinicItemDragSignal re-enables
 * dragging after enough cures. OnCompleted then shows the mark once, sends
 * ClinicItemCompleteSignal and, if every tool is done, schedules the win signal.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using ZenmeNia;
using TabTale;
using UnityEngine.UI;
using System;
using UnityEngine.EventSystems;
namespace Game.Clinic
{
	public class ClinicItemView : TallenorUIDragButton
	{
        [SerializeField]
        private GameObject mainShowIcon;

        [SerializeField] private ClinicItemId itemID;

        [SerializeField] private GameObject completeObj;

        [SerializeField]
        private GameObject bounsPanel;
        [SerializeField]
        private GameObject starParPerfab;
        [SerializeField]
        private int SickCount = 1;

        [Inject]
        public ClinicData clinicData {
            get;
            set;
        }

        [Inject]
        public ClinicTipsSignal clinicTipsSignal
        {
            get;
            set;
        }

        [Inject]
        public ClinicHandSignal clinicHandSignal
        {
            get;
            set;
        }

        [Inject]
        public ClinicResetAnimSignal resetAnim
        {
            get;
            set;
        }

        [Inject]
        public ClinicPlayItemAnimSignal ClinicPlayItemAnimSignalSignal
        {
            get;
            set;
        }

        [Inject]
        public ClinicItemDragSignal itemDragSignal
        {
            get;
            set;
        }

        [Inject]
        public ClinicPlayWinAnimSignal  ClinicPlayWinAnimSignal
        {
            get;
            set;
        }

        [Inject]
        public ClinicItemCompleteSignal  ClinicItemCompleteSignal
        {
            get;
            set;
        }

        private GameObject trigger;

        public ClinicItemId ItemID {
            get { return itemID; }
        }

        public Vector3 offset;

        public int speed = 5;

        /// <summary>
        /// Lets the used-up sprite swap in UpdateDragState happen only on the first completion.
        /// </summary>
        private bool useOut;
        /// <summary>
        /// Number of sick items cured so far; ClearScarAndHurtProgress and UpdateDragState compare
        /// it with SickCount.
        /// </summary>
        private int cureSickCount;
        private bool lastComplete;
        static System.Action ahf;
        /// <summary>
        /// Set by ClinicItemDragSignal. While it is false, presses, drag moves and drag ends skip
        /// the base handling. The win touch lock at drag start and the audio stop at drag end still
        /// run.
        /// </summary>
        protected bool CanDraged = true;
        /// <summary>
        /// Lets the win touch lock in OnCCDragStart run once; WinAnimWaintTime clears it.
        /// </summary>
        private bool oneTime = true;

        protected override void AddListeners ()
		{
			base.AddListeners();
            itemDragSignal.AddListener(UpdateDragState);
            // The mark starts hidden, and OnCompleted uses its active state to run only once.
            completeObj.SetActive(false);
        }

		protected override void RemoveListeners ()
		{
			base.RemoveListeners();
            itemDragSignal.RemoveListener(UpdateDragState);
        }

        public Transform DragTrans
        {
            get
            {
                return this.m_DragTrans;
            }

            set
            {
                this.m_DragTrans = value;
            }
        }

        protected override void Start()
        {
            base.Start();
            // Registers with ClinicData so this tool is part of the total that decides
            // isAllComplete.
            clinicData.AddTreatItems(itemID, gameObject);
            showNormalState(true);
            // The child named target is the point of the drag copy that must be over a sick item
            // to count as a hit.
            trigger = this.m_DragTrans.transform.Find("target").gameObject;
        }

        protected override void OnButtonPress(bool press)
        {
            if (!CanDraged)
                return;
            base.OnButtonPress(press);

            // While m_InDrag is set, press and release send no tip or hand signals.
            if (m_InDrag)
                return;

            if (press)
            {
                if (itemID == ClinicItemId.Spray || itemID == ClinicItemId.Cotton)
                {
                    clinicHandSignal.Dispatch(press);
                }
                clinicTipsSignal.Dispatch(itemID,press);
                // resetAnim is sent true on press, and OnMoveBackFinish sends false once the tool
                // has returned.
                resetAnim.Dispatch(true);
            }
            else
            {
                clinicTipsSignal.Dispatch(itemID, press);
                if (itemID == ClinicItemId.Spray || itemID == ClinicItemId.Cotton)
                {
                    clinicHandSignal.Dispatch(press);
                }
            }
        }

        void showNormalState(bool normalState)
        {
            mainShowIcon.SetActive(normalState);
            // The icon and the drag copy are never shown together.
            m_DragTrans.gameObject.SetActive(!normalState);
        }
	    
	    private IEnumerator WinAnimWaintTime(float time)
	    {
	        yield return new WaitForSeconds(time);
	        oneTime = false;
			TallenorMainController.Instance.TouchEnable = true;
	    }
        
        protected override void OnCCDragStart(PointerEventData eventData)
        {
			// Once every tool is done, the first drag start turns touch off for four seconds.
			// Later drags skip this because oneTime is then false.
			if (clinicData.isAllComplete && oneTime && TallenorMainController.Instance.TouchEnable)
			{
				TallenorMainController.Instance.TouchEnable = false;
				StartCoroutine(WinAnimWaintTime(4));
			}
            if (!CanDraged)
                return;
            showNormalState(false);
            base.OnCCDragStart(eventData);
            if (itemID == ClinicItemId.Spray)
            {
                TallenorAudio.PlayOnTarget(gameObject,"hospital_05_spray", true);
            }
            if (itemID == ClinicItemId.Perspective)
            {
                TallenorAudio.PlayOnTarget(gameObject, "hospital_06_xray", true);
            }
        }

        protected override void OnCCDragMove(PointerEventData eventData)
        {
            if (!CanDraged)
                return;

            base.OnCCDragMove(eventData);
            // offset is subtracted after the base move, so the copy sits that far from where the
            // base placed it.
            m_DragTrans.localPosition -= offset;
            // A tool that is already complete no longer checks for hits.
            if (!clinicData.GetClinicItemState(itemID))
            {

                // Collects ClinicSickItemView components at the target child's screen point as
                // seen by the UI camera; only the first one with a matching id is handled.
                List<ClinicSickItemView> items = CCCollider.GetComponents<ClinicSickItemView>(TallenorMainController.UICamera,
                    TallenorMainController.UICamera.WorldToScreenPoint(trigger.transform.position));
                if (items != null && items.Count > 0)

                {
                    for (int i = 0; i < items.Count; i++)
                    {
                        if (items[i].itemId == itemID)
                        {
                            OnHitCurePos(items[i]);
                            break;
                        }
                    }
                }
            }
        }

        protected override void OnCCDragEnd(PointerEventData eventData)
        {
            if (itemID == ClinicItemId.Spray || itemID == ClinicItemId.Perspective)
            {
                TallenorAudio.StopOnTarget(gameObject);
            }
            if (!CanDraged)
                return;
            base.OnCCDragEnd(eventData);
        }

        void UpdateDragState(bool canDrag)
        {
            // When dragging comes back from a locked state, any drag left open is stopped first.
            if (!CanDraged && canDrag)
            {
                StopDrag(null);
            }
            CanDraged = canDrag;
            
			if (canDrag)
			{
				// Example: with SickCount 2 and two cures done, the tool is marked complete here.
				// A tool with fewer cures waits for a later re-enable.
				if (cureSickCount >= SickCount)
				{
					clinicData.SetClinicItemState(itemID, true);
					if (!useOut)
					{
						useOut = true;
						// Injector and Thermometer take the sprite of their second child as the
						// icon after use, and the thermometer drag copy also turns on its
						// thermometer4 child.
						if (itemID == ClinicItemId.Injector || itemID == ClinicItemId.Thermometer)
						{
							mainShowIcon.GetComponent<Image>().sprite =
								transform.GetChild(1).GetComponent<Image>().sprite;
							if (itemID == ClinicItemId.Thermometer)
							{
								m_DragTrans.Find("thermometer4").gameObject.SetActive(true);
							}
						}
					}
					OnCompleted();
				}
				// Perspective never counts cures, so it completes here only if its state is
				// already true.
				if (itemID == ClinicItemId.Perspective && clinicData.GetClinicItemState(itemID))
				{
					OnCompleted();
				}
			}
        }

        protected override void OnMoveBackFinish()
        {
            base.OnMoveBackFinish();
            showNormalState(true);
            resetAnim.Dispatch(false);
        }

        void OnHitCurePos(ClinicSickItemView item)
        {

            if (item.itemId != itemID)
                return;

            // Hides the tip and asks listeners to play the character clip for this tool.
            clinicTipsSignal.Dispatch(itemID, false);
            ClinicPlayItemAnimSignalSignal.Dispatch(itemID);
            switch (itemID)
            {
                // Spray and Cotton fade the wound a little on each drag move instead of curing it
                // in one hit.
                case ClinicItemId.Spray:
                case ClinicItemId.Cotton:
                    ClearScarAndHurtProgress(item);
                    break;
                case ClinicItemId.Perspective:
                    break;
                default:
                    // The stethoscope copy slides to a fixed local spot over 0.3 seconds, and the
                    // ice bag sound plays 1.5 seconds after the hit.
                    if (item.itemId == ClinicItemId.Stethoscope)
                    {
                        LeanTween.moveLocal(m_DragTrans.gameObject, new Vector3(-27, -65, 0f), 0.3f);
                    }
                    if (item.itemId == ClinicItemId.IceBag)
                    {
                        LeanTween.delayedCall(1.5f, () => { 
                            TallenorAudio.PlaySound("hospital_16_icebag"); 
                        });
                    }
                    // Each remaining tool cures one sick item per hit and destroys it, so the next
                    // hit needs another matching item.
                    cureSickCount++;
                    Destroy(item.gameObject);

                    // Ice bag and pill copies are hidden after use.
                    if (itemID == ClinicItemId.IceBag || itemID == ClinicItemId.Pill)
                    {
                        m_DragTrans.gameObject.SetActive(false);
                    }
                    break;
            }

            
            // Runs on every hit, which for Spray and Cotton means on every fading step. For
            // Perspective, the looping sound started in OnCCDragStart stops once its effect plays.
            IDragItemAnim dragItemAnim = m_DragTrans.GetComponent<IDragItemAnim>();
            if (dragItemAnim != null)
            {
                dragItemAnim.Play();
                if (itemID == ClinicItemId.Perspective)
                {
		            TallenorAudio.StopOnTarget(gameObject);
                }
            }

        }

        private void ClearScarAndHurtProgress(ClinicSickItemView sickItem)
        {
            var renderer = sickItem.Wound.Renderer;
            Color col = renderer.material.color;
            // The fade is applied per call, not per second. With speed 5 and a 1/60 s frame, alpha
            // drops about 0.083 per drag move event, so an opaque wound clears after about 11
            // events.
            col.a -= speed * Time.deltaTime;
            col.a = Mathf.Clamp(col.a, 0f, 1f);
            renderer.material.color = col;
            // Below 0.1 the wound snaps fully clear, a star effect spawns at the sick item's spot,
            // and the item is destroyed.
            if (col.a <= 0.1f)
            {
                col.a = 0f;
                renderer.material.color = col;

                GameObject starObj = TallenorLoad.Instantiate(starParPerfab, sickItem.transform.parent, TallenorLoad.TransStayOption.Local);
                starObj.transform.localPosition = sickItem.transform.localPosition;
                starObj.transform.localScale = Vector3.one;

                TallenorAudio.PlayOnTarget(starObj, "button_click_03", false);
                Destroy(sickItem.gameObject);
                cureSickCount++;
                // When the last wound clears, the tool is marked complete, shows its mark and ends
                // its own drag.
                if (cureSickCount == SickCount)
                {
                    clinicData.SetClinicItemState(itemID, true);
                    OnCompleted();
                    OnCCDragEnd(null);
                }
            }
        }

		private void OnCompleted()
		{
			// A visible mark means completion already ran, so repeated calls stop here.
			if (completeObj.activeSelf)
				return;
			if (clinicData.isAllComplete)
			{
				// The win signal fires from the tool that completes last, half a second after its own
				// marker appears.
				StartCoroutine(TallenorWait.WaitForTime(0.5f, () => ClinicPlayWinAnimSignal.Dispatch()));
			}
			// The mark pops from zero scale to full size over 0.3 seconds with an overshoot ease.
			completeObj.transform.localScale = Vector3.zero;
			completeObj.SetActive(true);
			TallenorAudio.PlaySound("button_click_03");
			LeanTween.scale(completeObj, Vector3.one, 0.3f).setEase(LeanTweenType.easeOutBack);
			// ClinicToolUnit listens for this and sends its progress step signal.
			ClinicItemCompleteSignal.Dispatch();
		}
	}
}
