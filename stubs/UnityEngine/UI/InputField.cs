// Stand-in for Unity UI's InputField: the text typed into it, which the host types (see Host.Text); no keyboard is shown.
namespace UnityEngine.UI
{
    public class InputField : MonoBehaviour
    {
        [SerializeField]
        private string m_Text = string.Empty;

        public string text
        {
            get { return m_Text; }
            set { m_Text = value ?? string.Empty; }
        }

        /// <summary>True while the host types into the field: from the frame the text arrives until the next.</summary>
        public bool isFocused { get; private set; }

        internal void Type(string value)
        {
            isFocused = true;
            text = value;
            Host.Post(() => isFocused = false);
        }
    }
}
