/*
 * Fills a talk panel for one replay. Init clears old items, creates one item per talk entry, sets
 * the root's height to their total plus 10 and resets its position; a null replay leaves the panel
 * empty. SetShowState moves the panel back to x = 0.
 */
using Game.Contest;
using TabTale;
using UnityEngine;
using UnityEngine.UI;

public class RankTalkControl : MonoBehaviour
{
	[SerializeField]
	private ScrollRect m_ScrollRect;

	[SerializeField]
	private RectTransform m_TalkRoot;

	public void Init(ContestReplayItemData replayData)
	{
		System.Collections.Generic.List<ReplayTalkItemData> talkData = ((replayData != null) ? replayData.talkData : new System.Collections.Generic.List<ReplayTalkItemData>());
		m_TalkRoot.RemoveAllChildren();
		float height = 0f;
		foreach (ReplayTalkItemData item in talkData)
		{
			height += ReplayTalkItem.Create(item, m_TalkRoot).height;
		}
		height += 10f;
		m_ScrollRect.enabled = false;
		m_TalkRoot.SetHeight(height);
		m_TalkRoot.SetLocal_Y(0f);
		m_ScrollRect.enabled = true;
	}

	public void SetShowState()
	{
		base.transform.SetLocal_X(0f);
	}
}
