/*
 * Plays a heart-monitor effect when the drag copy hits. The heartbeat panel slides in, a wave
 * image fills three times, a heart pops near the end of each sweep, and the panel slides back out.
 * Start parks the panel at x = -200.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using ZenmeNia;

namespace Game.Clinic
{
    public class ECGAnim : MonoBehaviour,IDragItemAnim
    {
        public GameObject heartBeatParentObj;
        public Image waveImg;
        public GameObject[] hearts;
        public float speed;
        void Start()
        {
            Init();
        }

        public void Play()
        {
            StartCoroutine(PlayToolEffect());
        }

        public Transform DragTrans
        {
            get
            {
                return this.transform;
            }
        }

        public IEnumerator PlayToolEffect()
        {
            //心电图
            // The hearts start hidden on every play, so each pops again.
            foreach (var heart in hearts)
                heart.transform.localScale = Vector3.zero;
            TallenorAudio.PlaySound("hospital_03_move");
            LeanTween.moveLocalX(heartBeatParentObj, 122, 0.5f).setEase(LeanTweenType.easeOutBack);
            yield return new WaitForSeconds(0.5f);
            int pHeartBeatingNum = 0;

            // Needs at least three hearts, one per sweep: sweep n shows hearts[n].
            while (pHeartBeatingNum < 3)
            {
                while (waveImg.fillAmount < 1)
                {
                    // fillAmount grows by speed per second, so speed 2 makes each sweep take about
                    // half a second.
                    waveImg.fillAmount += Time.deltaTime * speed;
                    //心脏
                    if (waveImg.fillAmount >= 0.9f)
                    {
                        // A heart still at zero scale pops once. After that its scale is no longer
                        // zero, so later frames of the same sweep leave it alone.
                        if (Mathf.Approximately(hearts[pHeartBeatingNum].transform.localScale.x, 0))
                        {
                            hearts[pHeartBeatingNum].transform.localScale = Vector3.one;
                            TallenorAudio.PlaySound("hospital_04_heart");
                            LeanTween.scale(hearts[pHeartBeatingNum], Vector3.one * 1.3f, 0.5f).setLoopPingPong().setRepeat(2);
                        }
                    }
                    yield return new WaitForEndOfFrame();
                }
                waveImg.fillAmount = 0;
                pHeartBeatingNum++;
            }
            // After the third sweep the panel waits half a second, then slides out over one
            // second.
            yield return new WaitForSeconds(0.5f);
            LeanTween.moveLocalX(heartBeatParentObj, -200, 1f).setEase(LeanTweenType.easeInBack);
        }

        public void Init()
        {
            heartBeatParentObj.transform.SetLocal_X(-200);
        }
    }

}
