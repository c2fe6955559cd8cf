/*
 * Close button for the bone game that answers both taps and the device back button by invoking one
 * callback. It registers with the back-button service only while enabled, and it scales up on
 * press and back on release.
 */
using ZenmeNia;
using System;
using TabTale;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Game.Clinic {
    public class ClinicCloseBoneGameView : TabTale.GameView
        , IPointerDownHandler
        , IPointerClickHandler
        , IPointerUpHandler
        , IBackButtonListener
    {
        public Action OnCloseButtonClick;

        [Inject]
        public IBackButtonService backButtonService { get; set; }

        protected override void OnEnable()
        {
            base.OnEnable();
            SubscribeToBackButtonEvent();
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            UnSubscribeFromBackButtonEvent();
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            // Grows to 110% over 0.1 seconds; OnPointerUp snaps the scale back without a tween.
            LeanTween.scale(transform.gameObject, Vector3.one * 1.1f, 0.1f);
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            BackButtonClick();
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            transform.localScale = Vector3.one;
        }

        public void BackButtonClick()
        {
            if (OnCloseButtonClick != null){
                OnCloseButtonClick();
            }
        }

        public void SubscribeToBackButtonEvent(){
            backButtonService.AddListener (this);
        }

        public void UnSubscribeFromBackButtonEvent(){
            backButtonService.RemoveListener (this);
        }

        /// <summary>
        /// Reports the press as unhandled while the parent object is inactive; otherwise it closes
        /// through the same callback as a tap.
        /// </summary>
        public bool HandleBackButtonPress() {
            if (!transform.parent.gameObject.activeSelf) {
                return false;
            }
            BackButtonClick();
            return true;
        }
    }
}
