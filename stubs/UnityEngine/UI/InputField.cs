// Stand-in for Unity's UnityEngine.UI.InputField (uGUI): a stand-in that keeps its text. An
// assigned text passes each character through onValidateInput (a '\0' answer drops it) and is cut
// to characterLimit (0 = no limit); onValueChanged is raised when the kept text changes.
// There is no on-screen keyboard: nothing types into it except the code.
using System;
using UnityEngine.Events;

namespace UnityEngine.UI
{
	public class InputField : Selectable
	{
		public delegate char OnValidateInput(string text, int charIndex, char addedChar);

		[Serializable]
		public class SubmitEvent : UnityEvent<string> { }

		[Serializable]
		public class OnChangeEvent : UnityEvent<string> { }

		[SerializeField]
		protected string m_Text = string.Empty;
		[SerializeField]
		private int m_CharacterLimit = 0;
		[SerializeField]
		private SubmitEvent m_OnEndEdit = new SubmitEvent();
		[SerializeField]
		private OnChangeEvent m_OnValueChanged = new OnChangeEvent();

		private OnValidateInput m_OnValidateInput;

		public OnValidateInput onValidateInput
		{
			get { return m_OnValidateInput; }
			set { m_OnValidateInput = value; }
		}

		public SubmitEvent onEndEdit
		{
			get { return m_OnEndEdit; }
			set { m_OnEndEdit = value; }
		}

		public OnChangeEvent onValueChanged
		{
			get { return m_OnValueChanged; }
			set { m_OnValueChanged = value; }
		}

		public int characterLimit
		{
			get { return m_CharacterLimit; }
			set
			{
				int limit = Math.Max(0, value);
				if (m_CharacterLimit == limit)
					return;
				m_CharacterLimit = limit;
				SetText(m_Text);
			}
		}

		public string text
		{
			get { return m_Text; }
			set { SetText(value); }
		}

		private void SetText(string value)
		{
			string input = value ?? string.Empty;
			string result;
			if (m_OnValidateInput != null)
			{
				System.Text.StringBuilder sb = new System.Text.StringBuilder(input.Length);
				for (int i = 0; i < input.Length; i++)
				{
					char c = m_OnValidateInput(sb.ToString(), sb.Length, input[i]);
					if (c != '\0')
						sb.Append(c);
				}
				result = sb.ToString();
			}
			else
			{
				result = input;
			}

			if (m_CharacterLimit > 0 && result.Length > m_CharacterLimit)
				result = result.Substring(0, m_CharacterLimit);

			if (m_Text == result)
				return;
			m_Text = result;
			m_OnValueChanged.Invoke(m_Text);
		}
	}
}
