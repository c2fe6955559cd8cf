/*
 * One draggable bone piece. It follows the pointer, and once a physics ray from the UI camera hits
 * its target, it plays a particle and one of three sounds, reveals the target image, deactivates
 * itself and calls OnDragSuccess. Released anywhere else, it snaps back to the position and scale
 * recorded when it was enabled.
 */
using System.Collections.Generic;
using ZenmeNia;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Game.Clinic {
    public class ClinicPieceDragItemView : TabTale.GameView
        , IBeginDragHandler
        , IDragHandler
        , IEndDragHandler
    {
        private Vector3 initScale;
        [HideInInspector]
        public Vector3 startPos;
        public Transform targetTrans;    // 目标体

        private Camera UICamera;
        private bool isCanDrag =  true;

        public System.Action OnDragSuccess;
        private string mParName = "clinic/Particle_star_SpliceBone";

        [Inject]
        public TabTale.SoundManager soundManager { get; set; }
        
        /// <summary>
        /// Every enable resets the piece: dragging is allowed again, scale and position are
        /// recorded, and the target image stays hidden until this piece lands on it.
        /// </summary>
        protected override void OnEnable()
        {
            base.OnEnable();
            if (UICamera == null) {
                UICamera = GetComponentInParent<Canvas>().worldCamera;
            }

            isCanDrag = true;
            initScale = transform.localScale;
            startPos = transform.localPosition;

            targetTrans.GetComponent<UnityEngine.UI.Image>().enabled = false;
        }

        public void OnBeginDrag(PointerEventData eventData) {
            if (isCanDrag) {
                transform.localScale = new Vector3(1f, 1f, 1f);
            }
        }

        public void OnDrag(PointerEventData eventData) {
            if (isCanDrag) {
                // The piece is placed at the pointer's world point; the ray uses 3D physics, so
                // the target needs a collider to be hit.
                transform.position = UICamera.ScreenToWorldPoint(eventData.position);
                
                Ray ray = UICamera.ScreenPointToRay(eventData.position);
                RaycastHit[] hit = Physics.RaycastAll(ray, 1000);
                foreach (var hitItem in hit)
                {
                    if (hitItem.transform != null && hitItem.transform == targetTrans) {
                        {
                            var par = TallenorLoad.Instantiate<ParticleSystem>(mParName, targetTrans.parent, TallenorLoad.TransStayOption.Local);
                            par.transform.localPosition = targetTrans.localPosition;
                            par.transform.localScale = Vector3.one;
                            par.Play();
                        }
                        // 播声音
                        switch (UnityEngine.Random.Range(1, 4)) {
                            case 1:
                                TallenorAudio.PlaySound("hospital_13_bone");
                                break;
                            case 2:
                                TallenorAudio.PlaySound("hospital_14_bone");
                                break;
                            case 3:
                                TallenorAudio.PlaySound("hospital_15_bone");
                                break;
                        }
                        // Dragging is locked before deactivating, so later drag events do nothing.
                        // Position and scale are restored so that the next enable records the
                        // original values.
                        isCanDrag = false;
                        targetTrans.GetComponent<UnityEngine.UI.Image>().enabled = true;
                        gameObject.SetActive(false);
                        transform.localPosition = startPos;
                        transform.localScale = initScale;
                        if (OnDragSuccess != null) {
                            OnDragSuccess();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Only a piece that has not reached its target snaps back.
        /// </summary>
        public void OnEndDrag(PointerEventData eventData) {
            if (isCanDrag) {
                transform.localScale = initScale;
                transform.localPosition = startPos;
            }
        }
    }

}
