// Stands in for the Unity engine: UnityEngine.UI.InputField. Holds its text; setting it applies the validator and the
// character limit and fires onValueChanged, as in Unity. No keyboard: the code or a test sets the text.
using System;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class InputField : Selectable
    {
        public delegate char OnValidateInput(string text, int charIndex, char addedChar);
        [Serializable] public class SubmitEvent : UnityEvent<string> { }
        [Serializable] public class OnChangeEvent : UnityEvent<string> { }

        public OnValidateInput onValidateInput;
        public SubmitEvent onEndEdit = new SubmitEvent();
        public OnChangeEvent onValueChanged = new OnChangeEvent();
        [SerializeField] private int m_CharacterLimit;
        [SerializeField] protected string m_Text = string.Empty;

        public int characterLimit { get { return m_CharacterLimit; } set { m_CharacterLimit = Math.Max(0, value); } }

        public string text
        {
            get { return m_Text; }
            set
            {
                if (m_Text == value) return;
                value = (value ?? string.Empty).Replace("\0", string.Empty);
                if (onValidateInput != null)
                {
                    // Each character goes through the validator; a '\0' answer drops it.
                    string s = string.Empty;
                    int n = m_CharacterLimit > 0 ? Math.Min(m_CharacterLimit, value.Length) : value.Length;
                    for (int i = 0; i < n; i++)
                    {
                        char c = onValidateInput(s, s.Length, value[i]);
                        if (c != 0) s += c;
                    }
                    m_Text = s;
                }
                else
                    m_Text = m_CharacterLimit > 0 && value.Length > m_CharacterLimit ? value.Substring(0, m_CharacterLimit) : value;
                onValueChanged.Invoke(m_Text);
            }
        }
    }
}
