/*
 * Plays the thermometer reading on its drag copy. It snaps to a fixed spot, rises, and hides its
 * head. It then fills the reading image and shows the head again.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using ZenmeNia;
using UnityEngine.UI;
namespace Game.Clinic
{
    public class ThermometerAnim : MonoBehaviour,IDragItemAnim {
        [SerializeField]
        private Image animIamge;
        [SerializeField]
        private float animTime;
        [SerializeField]
        private GameObject head;

        private Canvas canvas;

        public void Play()
        {
            transform.localPosition = new Vector3(-20,35,0);
            StartCoroutine(playAnim());
            canvas = GetComponentInParent<Canvas>();
        }

        public Transform DragTrans
        {
            get
            {
                return this.transform;
            }
        }

        IEnumerator playAnim()
        {
            yield return new WaitForSeconds(0.2f);
            LeanTween.moveLocal(gameObject,new Vector3(-20,56,0),0.3f);
            yield return new WaitForSeconds(0.3f);
            head.SetActive(false);
            yield return new WaitForSeconds(0.2f);
            TallenorAudio.PlaySound("hospital_02_thermometer");
            // The value runs from 0 to animTime - 0.5 over animTime seconds, and the head returns
            // after animTime - 0.5 seconds. With animTime 2 the head is back at 1.5 seconds, half
            // a second before the tween ends.
            LeanTween.value(gameObject, (value) => {
                animIamge.fillAmount = value;
            }, 0f, animTime - 0.5f, animTime);
            yield return new WaitForSeconds(animTime - 0.5f);
            head.SetActive(true);
        }


        public void Init()
        {
        }
    }
}
