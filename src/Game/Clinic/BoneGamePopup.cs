/*
 * Shows and hides the bone-assembly panel with a half-second scale tween. Opening reshuffles the
 * pieces through the bone control. Closing happens through the close button or a delayed call
 * after success; it deactivates the popup, records success in clinic data and re-enables item
 * dragging.
 */
using ZenmeNia;
using UnityEngine;

namespace Game.Clinic {
    public class BoneGamePopup : TabTale.GameView
    {
        [SerializeField]
        UnityEngine.GameObject mainPanel;
        [SerializeField]
        ClinicCloseBoneGameView closeButton;
        [SerializeField]
        ClinicBoneControl boneControl;

        [Inject]
        public TallenorUIButtonClickSignal uiButtonClickSignal { get; set; }

        [Inject]
        public ClinicData clinicData { get; set; }

        [Inject]
        public ClinicItemDragSignal itemDragSignal { get; set; }

        protected override void Start()
        {
            base.Start();

            closeButton.OnCloseButtonClick = HidePopup;

        }

        public void ShowPopup() {
            gameObject.SetActive(true);
            mainPanel.transform.localScale = Vector3.zero;
            LeanTween.scale(mainPanel, Vector3.one, 0.5f);

            // 刷新
            boneControl.InitItem();
            
        }

        void HidePopup() {
            // The state changes wait for the shrink tween to finish, so the panel stays visible
            // while it scales down, and GameSuccess is read only at that point.
            LeanTween.scale(mainPanel, Vector3.zero, 0.5f).setOnComplete(() => {
                gameObject.SetActive(false);
                if (boneControl.GameSuccess) {
                    clinicData.SetClinicItemState(ClinicItemId.Perspective, true);
                }
                itemDragSignal.Dispatch(true);
            });
        }

        public void DelayClose() {
            StartCoroutine(TallenorWait.WaitForTime(0.5f, ()=>{
                HidePopup();
            }));
        }
    }
}
