/*
 * A coroutine shows a "ready" sign and then a "go" sign, each popping from half scale to full with
 * a sound, and hides both at the end. A caller that yields on Play waits about 2.3 seconds (1 +
 * 0.3 + 1).
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using ZenmeNia;

public class ContestReadyControl : MonoBehaviour {

    [SerializeField]
    GameObject m_Ready;
    [SerializeField]
    GameObject m_GO;

    public IEnumerator Play() {

        Vector3 scale_start = Vector3.one * 0.5f;
        m_Ready.transform.localScale = scale_start;
        m_GO.transform.localScale = scale_start;
        m_Ready.gameObject.SetActive(true);
        m_GO.SetActive(false);
        TallenorAudio.PlaySound("contest/ready_popup", false);
        LeanTween.scale(m_Ready, Vector3.one, 0.3f).setEaseInOutBack();
        yield return new WaitForSeconds(1);

        m_Ready.gameObject.SetActive(false);
        // This gap leaves the screen empty between the two signs.
        yield return new WaitForSeconds(0.3f);
        m_GO.SetActive(true);
        TallenorAudio.PlaySound("contest/go_popup", false);
        LeanTween.scale(m_GO, Vector3.one, 0.3f).setEaseInOutBack();
        yield return new WaitForSeconds(1f);
        m_GO.SetActive(false);
    }
}
