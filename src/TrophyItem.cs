using ZenmeNia;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows one trophy slot. Its icon is visible only when the count is above zero, and an "X n" badge
/// only when it is above one. Icon and Center give the fly animation its target sprite and
/// position.
/// </summary>
public class TrophyItem : MonoBehaviour
{
    [SerializeField] Image m_ImageIcon;
    [SerializeField] Text m_TextCount;

    [SerializeField] Transform m_CenterTransForm;

    int m_Count;

    public int Count
    {
        get
        {
            return m_Count;
        }
    }

    public Vector3 Center
    {
        get
        {
            return m_CenterTransForm.position;
        }
    }

    public Image Icon
    {
        get
        {
            return m_ImageIcon;
        }
    }

    public void SetCount(int count)
    {
        m_Count = count;
        m_ImageIcon.gameObject.SetActive(count > 0);
        // Example: a count of 1 shows the icon without a badge, and a count of 3 shows "X 3".
        if(count>1)
        {
            m_TextCount.transform.parent.gameObject.SetActive(true);
            m_TextCount.text = string.Format("X {0}",count);
        }else
        {
            m_TextCount.transform.parent.gameObject.SetActive(false);
        }
    }
}
