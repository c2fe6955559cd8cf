namespace ZenmeNia
{
    using System;
    using Game;
    using TabTale;
    using UnityEngine;
    using UnityEngine.EventSystems;
    using UnityEngine.UI;

    /// <summary>
    /// A value of a button that can be switched off, such as the press scale.
    /// </summary>
    [Serializable]
    public class TallenorUIButtonProperty<T>
    {
        public bool Used = true;
        public T Value;
    }

    /// <summary>
    /// A UI button: it shrinks while pressed, and a click plays the click sound and is reported
    /// through TallenorUIButtonClickSignal and OnClickEvent. While handleClick is false a click
    /// does nothing.
    /// </summary>
    public class TallenorUINormalButton : GameView, IPointerDownHandler, IPointerUpHandler, IPointerClickHandler
    {
        [SerializeField] private TallenorUIButtonID m_ButtonID;
        [SerializeField] private TallenorAudioID m_ClickAudioID = TallenorAudioID.Button_Click_01;
        [SerializeField] protected TallenorUIButtonProperty<float> pressScale = new TallenorUIButtonProperty<float> { Value = 0.9f };

        public bool handleClick = true;

        public event Action<TallenorUINormalButton> OnClickEvent;

        [Inject]
        public TallenorUIButtonClickSignal ButtonClickSignal { get; set; }

        public TallenorUIButtonID ButtonID
        {
            get { return m_ButtonID; }
            set { m_ButtonID = value; }
        }

        /// <summary>The button's object name.</summary>
        public string ButtonKey => gameObject.name;

        /// <summary>The image on the button's own object.</summary>
        public Image MainImage => GetComponent<Image>();

        protected virtual void OnButtonPress(bool press)
        {
            if (pressScale.Used)
            {
                transform.localScale = press ? Vector3.one * pressScale.Value : Vector3.one;
            }
        }

        protected virtual void OnClick()
        {
            TallenorAudio.PlaySound(m_ClickAudioID);
            ButtonClickSignal.Dispatch(this);
            OnClickEvent?.Invoke(this);
        }

        public virtual void OnPointerDown(PointerEventData eventData)
        {
            OnButtonPress(true);
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            OnButtonPress(false);
        }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (handleClick)
            {
                OnClick();
            }
        }
    }
}
