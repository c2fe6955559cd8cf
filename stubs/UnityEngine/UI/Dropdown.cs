// Stand-in for Unity UI's Dropdown: the option texts it lists, a tap opening the list with an item per option, and its value-changed event.
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Dropdown : MonoBehaviour, IPointerClickHandler
    {
        public class DropdownEvent : UnityEvent<int>
        {
        }

        [SerializeField] private List<string> m_Options = new List<string>();

        [SerializeField] private int m_Value;

        public DropdownEvent onValueChanged = new DropdownEvent();

        private GameObject m_List;

        public void ClearOptions()
        {
            m_Options.Clear();
        }

        public void AddOptions(List<string> options)
        {
            m_Options.AddRange(options);
        }

        /// <summary>A tap opens the list: a child "Dropdown List" with an item per option, named by its text; tapping an item closes the list and, if another than the chosen one, chooses it and fires onValueChanged.</summary>
        public void OnPointerClick(PointerEventData eventData)
        {
            if (m_List != null) return;
            m_List = new GameObject("Dropdown List");
            m_List.transform.SetParent(transform, false);
            for (int i = 0; i < m_Options.Count; i++)
            {
                int index = i;
                GameObject item = new GameObject(m_Options[i]);
                item.transform.SetParent(m_List.transform, false);
                item.AddComponent<Button>().onClick.AddListener(() =>
                {
                    Destroy(m_List);
                    if (index == m_Value) return;
                    m_Value = index;
                    onValueChanged.Invoke(index);
                });
            }
        }
    }
}
