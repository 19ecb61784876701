// Stand-in for Unity's UnityEngine.UI.Dropdown (uGUI): a stand-in that keeps its option list and
// the selected index, shown in its caption Text; assigning a different index (kept within the options) raises
// onValueChanged. No list is drawn.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.UI
{
	public class Dropdown : Selectable
	{
		[Serializable]
		public class OptionData
		{
			[SerializeField]
			private string m_Text;

			public OptionData() { }

			public OptionData(string text)
			{
				m_Text = text;
			}

			public string text
			{
				get { return m_Text; }
				set { m_Text = value; }
			}
		}

		[Serializable]
		public class DropdownEvent : UnityEvent<int> { }

		[SerializeField]
		private int m_Value;
		[SerializeField]
		private List<OptionData> m_Options = new List<OptionData>();
		[SerializeField]
		private DropdownEvent m_OnValueChanged = new DropdownEvent();

		[SerializeField]
		private Text m_CaptionText;

		public List<OptionData> options
		{
			get { return m_Options; }
			set
			{
				m_Options = value ?? new List<OptionData>();
				RefreshShownValue();
			}
		}

		public DropdownEvent onValueChanged
		{
			get { return m_OnValueChanged; }
			set { m_OnValueChanged = value; }
		}

		public int value
		{
			get { return m_Value; }
			set
			{
				int v = Mathf.Clamp(value, 0, m_Options.Count - 1);
				if (m_Options.Count == 0)
					v = 0;
				if (m_Value == v)
					return;
				m_Value = v;
				RefreshShownValue();
				m_OnValueChanged.Invoke(m_Value);
			}
		}

		/// <summary>The Text that shows the selected option's text.</summary>
		public Text captionText
		{
			get { return m_CaptionText; }
			set { m_CaptionText = value; RefreshShownValue(); }
		}

		/// <summary>Updates the caption from the selected option, e.g. after the options were changed.</summary>
		public void RefreshShownValue()
		{
			if (m_CaptionText == null)
				return;
			OptionData data = m_Options.Count > 0 ? m_Options[Mathf.Clamp(m_Value, 0, m_Options.Count - 1)] : null;
			m_CaptionText.text = (data != null && data.text != null) ? data.text : string.Empty;
		}
	}
}
