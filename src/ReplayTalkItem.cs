/*
 * Builds one replay comment row from the ReplayTalkItem prefab. Init picks the head sprite by role
 * index and a localized comment by talk index. It then sizes the text and the row to the text's
 * preferred height, so a list can stack rows using height.
 */
using UnityEngine;
using UnityEngine.UI;
using ZenmeNia;
using TabTale;
using Game.Rank;

public class ReplayTalkItem : MonoBehaviour
{
    [SerializeField] Image m_IconBG;
    [SerializeField] Image m_IconRole;
    [SerializeField] Text m_TextTalk;
    
    ReplayTalkItemData m_TalkData;

    float m_Height;

    public float height
    {
        get
        {
            return m_Height;
        }
    }

    public static ReplayTalkItem Create(ReplayTalkItemData data, Transform parent)
    {
        var go = TallenorLoad.Instantiate<ReplayTalkItem>("ReplayTalkItem", parent);
        go.Init(data);
        return go;
    }

    public void Init(ReplayTalkItemData data)
    {
        m_TalkData = data;

        TallenorSprite.SetSprite(m_IconBG, string.Format("follower/head_{0:D2}",data.roleIndex));
        m_IconBG.SetNativeSize();
      
        m_TextTalk.text = GameLocalization.Get(string.Format("txt_comments_{0:D2}", data.talkIndex));
        var textHeight = m_TextTalk.preferredHeight;
        // Adds 55 to the text height. Example: text that needs 40 gives a row height of 95.
        m_Height = textHeight + 55;
        m_TextTalk.rectTransform.SetHeight(textHeight);
        GetComponent<RectTransform>().SetHeight(m_Height);
    }
}

public class ReplayTalkItemData
{
    public int roleIndex;
    public int talkIndex;
}
