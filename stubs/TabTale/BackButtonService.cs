// Stand-in for the publisher framework's back-button service: Escape (Android back) goes to the newest listener first.
using System.Collections.Generic;
using UnityEngine;

namespace TabTale
{
    public interface IBackButtonListener
    {
        /// <summary>True when the press was handled; older listeners then do not get it.</summary>
        bool HandleBackButtonPress();
    }

    public interface IBackButtonService
    {
        void AddListener(IBackButtonListener listener);
        void RemoveListener(IBackButtonListener listener);
    }

    public class BackButtonService : MonoBehaviour, IBackButtonService
    {
        private readonly List<IBackButtonListener> m_Listeners = new List<IBackButtonListener>();

        public void AddListener(IBackButtonListener listener)
        {
            m_Listeners.Remove(listener);
            m_Listeners.Add(listener);
        }

        public void RemoveListener(IBackButtonListener listener)
        {
            m_Listeners.Remove(listener);
        }

        private void Update()
        {
            if (!Input.GetKeyUp(KeyCode.Escape)) return;
            for (int i = m_Listeners.Count - 1; i >= 0; i--)
            {
                if (i < m_Listeners.Count && m_Listeners[i].HandleBackButtonPress()) return;
            }
        }
    }
}
