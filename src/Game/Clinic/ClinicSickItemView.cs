/*
 * Shows a hint marker for one treatment item over one wound. Start finds the "circle", "arrow" and
 * "hand" children and asks Control to activate the wound. Update keeps the marker over the wound
 * from then on. clinicTipsSignal turns the hint on or off for this itemId. On, it starts a
 * blinking circle and an arrow/hand loop. Off, it stops coroutines and tweens, hides the parts and
 * restores their positions. arrowInitPos and handInitPos, captured when the hint turns on, are the
 * positions that StartArrow returns to each round.
 */
using UnityEngine;
using System.Collections;
using TabTale;

namespace Game.Clinic
{
    public class ClinicSickItemView : GameView
    {
        /// <summary>
        /// Signals carrying any other id are ignored.
        /// </summary>
        public ClinicItemId itemId;

        private Camera mUICamera;

        private Transform circleTrans;

        private Transform ArrowTrans;

        private Transform handTrans;

        /// <summary>
        /// Local Y the arrow moves to on each downward stroke.
        /// </summary>
        public float targetPos;
        private Vector3 arrowInitPos;
        private Vector3 handInitPos;

        /// <summary>
        /// Start reassigns handTrans from the "hand" child, so a value set before Start is
        /// replaced.
        /// </summary>
        public Transform HandTrans
        {
            set {
                handTrans = value;
            }

        }

        /// <summary>
        /// Base step in seconds for the blinking and the tweens.
        /// </summary>
        public float time;
        private Transform itemTrans;
        [SerializeField]
        private ClinicWoundId _woundId;
        /// <summary>
        /// Last applied hint state. A signal repeating it returns early, so coroutines are not
        /// started twice.
        /// </summary>
        private bool _inState;
        private Coroutine _tipCircleCoroutine;
        private Coroutine _tipHandCoroutine;


        [Inject]
        public ClinicTipsSignal clinicTipsSignal { get; set; }
        [Inject]
        public ClinicControl Control { get; set; }
        [Inject]
        public ClinicData clinicData { get; set; }

        /// <summary>
        /// Until Start sets this, Update does nothing.
        /// </summary>
        public ClinicWoundPosView Wound { get; private set; }

        protected override void Start()
        {
            base.Start();
            // Camera found on this object or an ancestor. It maps the screen point back into UI
            // space.
            mUICamera = GetComponentInParent<Camera>();
            circleTrans = transform.Find("circle");
            ArrowTrans = transform.Find("arrow");
            handTrans = transform.Find("hand");
            Wound = Control.ActivateWound(_woundId);
        }

        void Update()
        {
            if (Wound != null && mUICamera != null) {
                ResetSelfPosition();
            }
        }

        void ResetSelfPosition()
        {
            // The wound's world position becomes screen pixels through the main camera. z is
            // zeroed so the UI camera converts it at zero depth.
            var pos = Camera.main.WorldToScreenPoint(Wound.transform.position);
            pos.z = 0;
            transform.position = mUICamera.ScreenToWorldPoint(pos);
        }



        protected override void OnRegister()
        {
            base.OnRegister();
            // Paired with RemoveListener in OnUnRegister.
            clinicTipsSignal.AddListener(SetTipState);
        }

        protected override void OnUnRegister()
        {
            clinicTipsSignal.RemoveListener(SetTipState);
            base.OnUnRegister();
        }

        private void SetTipState(ClinicItemId id, bool state)
        {
            if (id != itemId)
                return;
            // The item transform is fetched lazily. If it is not available yet, the signal is
            // dropped without touching _inState, so a later signal can try again.
            if (itemTrans == null) {
                var go = clinicData.GetTreatItem(itemId);
                if (go == null)
                    return;
                itemTrans = go.transform;
            }
            if (state == _inState) {
                return;
            }
            _inState = state;
            if (state) {
                if (circleTrans != null)
                    _tipCircleCoroutine = StartCoroutine(StartTip());
                if (ArrowTrans != null) {
                    // Captured before the coroutine starts, because StartArrow resets the arrow to
                    // this position every round.
                    arrowInitPos = ArrowTrans.localPosition;
                    _tipHandCoroutine = StartCoroutine(StartArrow());
                }
                if (handTrans != null) {
                    handTrans.position = itemTrans.position;
                    // The hand starts 90 local units below the treatment item. That spot becomes
                    // handInitPos.
                    handTrans.localPosition -= new Vector3(0, 90, 0);
                    handInitPos = handTrans.localPosition;
                }
            } else {


                if (circleTrans != null) {
                    if (_tipCircleCoroutine != null)
                        StopCoroutine(_tipCircleCoroutine);
                    circleTrans.gameObject.SetActive(false);
                }
                if (ArrowTrans != null) {
                    if (_tipHandCoroutine != null)
                        StopCoroutine(_tipHandCoroutine);
                    // Tweens are cancelled before the position is restored, so a running move
                    // cannot overwrite the reset.
                    LeanTween.cancel(ArrowTrans.gameObject);
                    ArrowTrans.gameObject.SetActive(false);
                    ArrowTrans.localPosition = arrowInitPos;
                }
                if(handTrans != null)
                {
                    LeanTween.cancel(handTrans.gameObject);
                    handTrans.gameObject.SetActive(false);
                    // The hand's rest position is moved back to the item itself.
                    handTrans.position = itemTrans.position;
                    handInitPos = handTrans.localPosition;
                }
            }
        }

        /// <summary>
        /// With time = 0.4, the circle first appears at 0.2 s and then toggles every 0.4 s for
        /// three visible phases, ending hidden at 2.2 s.
        /// </summary>
        IEnumerator StartTip()
        {
            if (circleTrans != null) {
                yield return new WaitForSeconds(time / 2);
                circleTrans.gameObject.SetActive(true);
                yield return new WaitForSeconds(time);
                circleTrans.gameObject.SetActive(false);
                yield return new WaitForSeconds(time);
                circleTrans.gameObject.SetActive(true);
                yield return new WaitForSeconds(time);
                circleTrans.gameObject.SetActive(false);
                yield return new WaitForSeconds(time);
                circleTrans.gameObject.SetActive(true);
                yield return new WaitForSeconds(time);
                circleTrans.gameObject.SetActive(false);

                // The handle is cleared so a later hide skips StopCoroutine.
                _tipCircleCoroutine = null;
            }
        }

        /// <summary>
        /// Runs three rounds of 2 × time each. In each round the arrow moves to targetPos and back.
        /// The hand slides toward the circle and hides halfway through the return.
        /// </summary>
        IEnumerator StartArrow()
        {
            for (int i = 0; i < 3; i++)
            {
                ArrowTrans.localPosition = arrowInitPos;
                ArrowTrans.gameObject.SetActive(true);
                if (handTrans!=null) {
                    handTrans.localPosition = handInitPos;
                    handTrans.gameObject.SetActive(true);
                    // The circle's world position is converted into the hand's parent space so
                    // moveLocal gets a matching target. The target is then offset by (23, -80).
                    var endPos = handTrans.parent.InverseTransformPoint(circleTrans.transform.position);
                    endPos = endPos + new Vector3(23,-80,0);
                    LeanTween.moveLocal(handTrans.gameObject,endPos,time).setEase(LeanTweenType.linear);
                }

                LeanTween.moveLocalY(ArrowTrans.gameObject,targetPos,time).setEase(LeanTweenType.linear);
                yield return new WaitForSeconds(time);
                LeanTween.moveLocalY(ArrowTrans.gameObject, arrowInitPos.y, time).setEase(LeanTweenType.linear);
                yield return new WaitForSeconds(time / 2);
                if (handTrans!=null) {
                    handTrans.gameObject.SetActive(false);
                }
                yield return new WaitForSeconds(time / 2);
            }
            ArrowTrans.gameObject.SetActive(false);
        }

    }
}
