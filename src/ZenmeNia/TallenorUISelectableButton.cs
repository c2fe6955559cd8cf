namespace ZenmeNia
{
    using UnityEngine;

    /// <summary>
    /// A button that can show itself selected: m_SelectedState (a highlight or the selected icon) is
    /// active exactly while IsSelected. A click does not select; whoever owns the button sets
    /// IsSelected, and may do so straight after instantiating it.
    /// </summary>
    public class TallenorUISelectableButton : TallenorUINormalButton
    {
        [SerializeField] private GameObject m_SelectedState;

        private bool m_IsSelected;

        public bool IsSelected
        {
            get { return m_IsSelected; }
            set
            {
                m_IsSelected = value;
                if (m_SelectedState != null)
                {
                    m_SelectedState.SetActive(value);
                }
            }
        }

        /// <summary>Shows the unselected state, whatever the prefab's selected object was left as.</summary>
        protected override void Awake()
        {
            base.Awake();
            IsSelected = m_IsSelected;
        }
    }
}
