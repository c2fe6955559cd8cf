/*
 * Switches a shared draw or click mode with two buttons, colouring the active button red and the
 * other white.
 */
namespace Game.Contest
{
    using UnityEngine;
    using UnityEngine.UI;

    public class DrawEdit : MonoBehaviour
    {
        /// <summary>
        /// Static, so the chosen mode is shared by every instance and outlives this component.
        /// </summary>
        public static bool DrawEnable = true;
        [SerializeField]
        Button m_ButtonDraw;
        [SerializeField]
        Button m_ButtonClick;

        void Awake()
        {
            m_ButtonDraw.onClick.AddListener(OnDraw);
            m_ButtonClick.onClick.AddListener(OnClick);
            // Reapplies the stored mode so the button colours match it on load.
            if (DrawEnable)
            {
                OnDraw();
            }
            else
            {
                OnClick();
            }
        }

        public void OnDraw()
        {
            DrawEnable = true;
            m_ButtonDraw.GetComponent<Image>().color = Color.red;
            m_ButtonClick.GetComponent<Image>().color = Color.white;
        }

        public void OnClick()
        {
            DrawEnable = false;
            m_ButtonClick.GetComponent<Image>().color = Color.red;
            m_ButtonDraw.GetComponent<Image>().color = Color.white;
        }
    }
}
