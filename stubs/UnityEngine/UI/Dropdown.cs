// Stand-in for Unity UI's Dropdown: the option texts it lists and its value-changed event.
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Dropdown : MonoBehaviour
    {
        public class DropdownEvent : UnityEvent<int>
        {
        }

        [SerializeField] private List<string> m_Options = new List<string>();

        public DropdownEvent onValueChanged = new DropdownEvent();

        public void ClearOptions()
        {
            m_Options.Clear();
        }

        public void AddOptions(List<string> options)
        {
            m_Options.AddRange(options);
        }
    }
}
