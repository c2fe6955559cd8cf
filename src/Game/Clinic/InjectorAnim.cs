/*
 * Plays the injection effect on the injector's drag copy. The copy jumps to a fixed point on the
 * canvas and bobs up and back. It then drives the plunger down while the liquid shrinks to
 * nothing.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using TabTale;
using ZenmeNia;
namespace Game.Clinic
{
    public class InjectorAnim : MonoBehaviour,IDragItemAnim {
        [SerializeField]
        private Image injectorPusher;
        [SerializeField]
        private RectTransform injecterliquid;
        [SerializeField]
        private float pusherTargetPos;

        [SerializeField]
        private GameObject mainObject;
        
        public void Play()
        {
            var canvas = GetComponentInParent<Canvas>();
            // (113, 27) is in the canvas's local space. Converting it through world space into the
            // parent's space puts the syringe on that canvas point wherever it was dropped.
            var localPos = new Vector3(113,27,0);
            var worldPos = canvas.transform.TransformPoint(localPos);
            var pos = transform.parent.InverseTransformPoint(worldPos);
            transform.localPosition = pos;
            StartCoroutine(injecterAnim());
        }

        public Transform DragTrans
        {
            get
            {
                return this.transform;
            }
        }

        IEnumerator injecterAnim()
        {
            LeanTween.moveLocalY(mainObject, 35, 0.5f).setEase(LeanTweenType.easeOutBack);
            yield return new WaitForSeconds(0.5f);
            LeanTween.moveLocalY(mainObject, 0, 0.5f).setEase(LeanTweenType.easeOutBack);
            yield return new WaitForSeconds(0.5f);
            TallenorAudio.PlaySound("hospital_01_syringes"); 
            // Plunger and liquid both run for 2 seconds from one second after Play, so they finish
            // together.
            LeanTween.moveLocalY(injectorPusher.gameObject, -28, 2f);
            var cursize = injecterliquid.GetSize();
            LeanTween.value(gameObject, (height) => {
                injecterliquid.SetSize(new Vector2(cursize.x, height));
            }, cursize.y, 0f, 2f);
        }

        public void Init()
        {
        }
    }
}
