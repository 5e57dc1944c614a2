// Stand-in for TextMesh Pro: TMP_InputField holds the typed text within its character limit and raises its events.
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace TMPro
{
    public class TMP_InputField : Selectable, ISubmitHandler, ISelectHandler, IDeselectHandler
    {
        [Serializable]
        public class OnChangeEvent : UnityEvent<string>
        {
        }

        [Serializable]
        public class SubmitEvent : UnityEvent<string>
        {
        }

        [SerializeField] protected TMP_Text m_TextComponent;
        [SerializeField] protected string m_Text = "";
        [SerializeField] protected int m_CharacterLimit;
        [SerializeField] private OnChangeEvent m_OnValueChanged = new OnChangeEvent();
        [SerializeField] private SubmitEvent m_OnEndEdit = new SubmitEvent();
        [SerializeField] private SubmitEvent m_OnSubmit = new SubmitEvent();
        private bool _focused;

        public string text
        {
            get { return m_Text; }
            set { SetText(value); }
        }

        public int characterLimit
        {
            get { return m_CharacterLimit; }
            set
            {
                m_CharacterLimit = Math.Max(0, value);
                SetText(m_Text);
            }
        }

        public OnChangeEvent onValueChanged
        {
            get { return m_OnValueChanged; }
            set { m_OnValueChanged = value; }
        }

        public SubmitEvent onEndEdit
        {
            get { return m_OnEndEdit; }
            set { m_OnEndEdit = value; }
        }

        // Host: keystrokes into the field; each character within the limit raises onValueChanged, '\b' erases one.
        public void Type(string keys)
        {
            if (!IsInteractable())
            {
                return;
            }
            _focused = true;
            foreach (char c in keys ?? "")
            {
                if (c == '\b')
                {
                    if (m_Text.Length > 0)
                    {
                        SetText(m_Text.Substring(0, m_Text.Length - 1));
                    }
                }
                else if (c == '\n' || c == '\r')
                {
                    OnSubmit(null);
                }
                else if (m_CharacterLimit == 0 || m_Text.Length < m_CharacterLimit)
                {
                    SetText(m_Text + c);
                }
            }
        }

        public void DeactivateInputField()
        {
            if (_focused)
            {
                _focused = false;
                m_OnEndEdit.Invoke(m_Text);
            }
        }

        public void OnSelect(BaseEventData eventData)
        {
            _focused = true;
        }

        public void OnDeselect(BaseEventData eventData)
        {
            DeactivateInputField();
        }

        public virtual void OnSubmit(BaseEventData eventData)
        {
            if (!IsActive() || !IsInteractable())
            {
                return;
            }
            m_OnSubmit.Invoke(m_Text);
            DeactivateInputField();
        }

        private void SetText(string value)
        {
            value = value ?? "";
            if (m_CharacterLimit > 0 && value.Length > m_CharacterLimit)
            {
                value = value.Substring(0, m_CharacterLimit);
            }
            if (value == m_Text)
            {
                return;
            }
            m_Text = value;
            ShowText();
            m_OnValueChanged.Invoke(m_Text);
        }

        private void ShowText()
        {
            if (m_TextComponent != null)
            {
                // The raw text is copied as it is; TMP also masks password content and toggles the
                // placeholder by whether the text is empty.
                m_TextComponent.text = m_Text;
            }
        }
    }
}
