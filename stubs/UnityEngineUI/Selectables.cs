// Stand-in for the engine's UI controls (UnityEngine.UI): Selectable, Button, Toggle, Slider and InputField keep their state and raise their events.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public class Selectable : UIBehaviour
    {
        [SerializeField]
        private bool m_Interactable = true;
        private Image m_Image;

        public bool interactable
        {
            // This value is only stored and nothing in this stub reads it, while the engine's
            // controls ignore clicks and input when it is false.
            get { return m_Interactable; }
            set { m_Interactable = value; }
        }

        // A control made in a scene draws with an Image on its own object; one is added when missing.
        public Image image
        {
            // The engine returns the target graphic cast to Image, which can be null; this stub
            // finds or adds an Image instead.
            get
            {
                if (m_Image == null)
                {
                    m_Image = GetComponent<Image>();
                    if (m_Image == null)
                    {
                        m_Image = gameObject.AddComponent<Image>();
                    }
                }
                return m_Image;
            }
        }
    }

    public class Button : Selectable
    {
        [Serializable]
        public class ButtonClickedEvent : UnityEvent
        {
        }

        [SerializeField]
        private ButtonClickedEvent m_OnClick = new ButtonClickedEvent();

        public ButtonClickedEvent onClick
        {
            get { return m_OnClick; }
        }
    }

    public class Toggle : Selectable
    {
        [Serializable]
        public class ToggleEvent : UnityEvent<bool>
        {
        }

        [SerializeField]
        private bool m_IsOn;
        [SerializeField]
        private ToggleEvent m_OnValueChanged = new ToggleEvent();

        public ToggleEvent onValueChanged
        {
            get { return m_OnValueChanged; }
        }

        public bool isOn
        {
            get { return m_IsOn; }
            set
            {
                if (m_IsOn == value)
                {
                    return;
                }
                m_IsOn = value;
                m_OnValueChanged.Invoke(value);
            }
        }
    }

    public class Slider : Selectable
    {
        [Serializable]
        public class SliderEvent : UnityEvent<float>
        {
        }

        [SerializeField]
        private float m_MinValue = 0f;
        [SerializeField]
        private float m_MaxValue = 1f;
        [SerializeField]
        private float m_Value;
        [SerializeField]
        private SliderEvent m_OnValueChanged = new SliderEvent();

        public SliderEvent onValueChanged
        {
            get { return m_OnValueChanged; }
        }

        public float value
        {
            get { return m_Value; }
            set
            {
                float clamped = Mathf.Clamp(value, m_MinValue, m_MaxValue);
                if (m_Value == clamped)
                {
                    return;
                }
                m_Value = clamped;
                m_OnValueChanged.Invoke(clamped);
            }
        }
    }

    public class InputField : Selectable
    {
        [SerializeField]
        private string m_Text = string.Empty;

        public string text
        {
            get { return m_Text; }
            // The engine's setter also enforces the character limit and raises onValueChanged, but
            // this stub only stores the text.
            set { m_Text = value ?? string.Empty; }
        }
    }
}
