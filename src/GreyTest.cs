/*
 * Tweens the Image's material over `time` seconds from a white tint and saturation 0 to the set
 * color and saturation -1. It runs on start and again from the component's context menu.
 */
using UnityEngine;
using UnityEngine.UI;

public class GreyTest : MonoBehaviour {

    Material m_Mat;
    [SerializeField]
    Color color;

    [SerializeField]
    float time = 0.5f;
    // Use this for initialization
    void Start () {
        m_Mat = GetComponent<Image>().material;
        Play();
	}

    [ContextMenu("Play")]
    public void Play() {
        LeanTween.value(gameObject, (percent) => {
            m_Mat.SetColor("_Color", Color.Lerp(Color.white, color, percent));
            m_Mat.SetFloat("_Saturation", Mathf.Lerp(0, -1, percent));
        }, 0, 1, time);
    }
}
