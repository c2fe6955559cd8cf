/*
 * Switches one star between outline and filled. Play also fills it and pulses its scale to 1.2 and
 * back, using one ping-pong loop of 0.2 s.
 */
using ZenmeNia;
using UnityEngine;

public class CompetitorStarItem : MonoBehaviour//选手星星子
{
    [SerializeField]
    private GameObject m_StarNormal;//星星边框
    [SerializeField]
    private GameObject m_StarSelected;//星星

    public void SetSelected(bool enable)//判断星星是否显示出来
    {
        m_StarNormal.SetActive(!enable);
        m_StarSelected.SetActive(enable);
    }

    public void Play()//设置缩放，播放大动画
    {
        m_StarNormal.SetActive(false);
        m_StarSelected.SetActive(true);
        LeanTween.scale(m_StarSelected, Vector3.one * 1.2f, 0.2f)
            .setLoopPingPong(1);

    }
}
