// Stand-in for TextMeshPro's TMP_InputField (TMPro): text with change, submit and end-edit events; focus follows selection and ActivateInputField.
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace TMPro
{
    public class TMP_InputField : Selectable, ISubmitHandler
    {
        [Serializable]
        public class OnChangeEvent : UnityEvent<string>
        {
        }

        [Serializable]
        public class SubmitEvent : UnityEvent<string>
        {
        }

        [SerializeField] string m_Text = "";
        [SerializeField] OnChangeEvent m_OnValueChanged = new OnChangeEvent();
        [SerializeField] SubmitEvent m_OnEndEdit = new SubmitEvent();
        [SerializeField] SubmitEvent m_OnSubmit = new SubmitEvent();

        public OnChangeEvent onValueChanged => m_OnValueChanged;

        public SubmitEvent onEndEdit => m_OnEndEdit;

        public SubmitEvent onSubmit => m_OnSubmit;

        public bool isFocused { get; private set; }

        public string text
        {
            get => m_Text;
            set => SetText(value, true);
        }

        public void SetTextWithoutNotify(string input)
        {
            SetText(input, false);
        }

        void SetText(string input, bool notify)
        {
            input ??= "";
            if (m_Text == input)
                return;
            m_Text = input;
            if (notify)
                m_OnValueChanged.Invoke(input);
        }

        public void ActivateInputField()
        {
            // Focus is set at once here; TMP_InputField only activates on its next LateUpdate.
            if (Usable)
                isFocused = true;
        }

        void Deactivate()
        {
            if (!isFocused)
                return;
            isFocused = false;
            m_OnEndEdit.Invoke(m_Text);
        }

        public override void OnSelect(BaseEventData eventData)
        {
            ActivateInputField();
        }

        public override void OnDeselect(BaseEventData eventData)
        {
            Deactivate();
        }

        public void OnSubmit(BaseEventData eventData)
        {
            if (!isFocused)
            {
                ActivateInputField();
                return;
            }
            m_OnSubmit.Invoke(m_Text);
            Deactivate();
        }
    }
}
