// Stand-in for Unity's UI system (UnityEngine.UI): InputField. Setting text applies the character
// limit, invokes onValueChange and shows the text in its Text component (the placeholder only while
// empty); on a placeholder object those are its children "Text" and "Placeholder", as in Unity's
// default input field. No keyboard exists, so nothing ends an edit by itself.
using System;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class InputField : Selectable
    {
        [Serializable]
        public class SubmitEvent : UnityEvent<string> { }

        [Serializable]
        public class OnChangeEvent : UnityEvent<string> { }

        [SerializeField] protected Text m_TextComponent;
        [SerializeField] protected Graphic m_Placeholder;
        [SerializeField] private int m_CharacterLimit;
        [SerializeField] private SubmitEvent m_EndEdit = new SubmitEvent();
        [SerializeField] private OnChangeEvent m_OnValueChange = new OnChangeEvent();
        [SerializeField] protected string m_Text = string.Empty;

        protected InputField() { }

        public string text
        {
            get { return m_Text; }
            set
            {
                if (m_Text == value) return;
                m_Text = value ?? string.Empty;
                if (m_CharacterLimit > 0 && m_Text.Length > m_CharacterLimit) m_Text = m_Text.Substring(0, m_CharacterLimit);
                m_OnValueChange.Invoke(m_Text);
                UpdateLabel();
            }
        }

        /// <summary>Most characters accepted; 0 means no limit.</summary>
        public int characterLimit
        {
            get { return m_CharacterLimit; }
            set { m_CharacterLimit = Math.Max(0, value); }
        }

        public OnChangeEvent onValueChange
        {
            get { return m_OnValueChange; }
            set { m_OnValueChange = value; }
        }

        public SubmitEvent onEndEdit
        {
            get { return m_EndEdit; }
            set { m_EndEdit = value; }
        }

        public Text textComponent
        {
            get
            {
                if (m_TextComponent == null && gameObject.m_Placeholder) m_TextComponent = transform.Find("Text").GetComponent<Text>();
                return m_TextComponent;
            }
            set { m_TextComponent = value; }
        }

        public Graphic placeholder
        {
            get
            {
                if (m_Placeholder == null && gameObject.m_Placeholder) m_Placeholder = transform.Find("Placeholder").GetComponent<Text>();
                return m_Placeholder;
            }
            set { m_Placeholder = value; }
        }

        private void UpdateLabel()
        {
            if (textComponent != null) textComponent.text = m_Text;
            if (placeholder != null) placeholder.enabled = string.IsNullOrEmpty(m_Text);
        }
    }
}
