/*
 * Holds a serialized list of progress items and starts the one at a given index, remembering it so
 * Stop cancels only that item's fill.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ContestProcessControl : MonoBehaviour {

    [SerializeField]
    List<ContestProcessItem> m_Items;
    ContestProcessItem m_PlayItem;

    public void Play(int index, float time, float normalizedTime) {
        // An index at or past the list size does nothing and keeps the previously played item.
        if (index >= m_Items.Count)
            return;
        m_PlayItem = m_Items[index];
        m_PlayItem.Play(time, normalizedTime);
    }

    public void Stop() {
        if (m_PlayItem != null)
            m_PlayItem.Stop();
    }
}
