// Stand-in for Unity's UnityEngine.UI.Slider (uGUI): a stand-in whose value stays within
// minValue..maxValue (rounded when wholeNumbers is set) and raises onValueChanged whenever an
// assignment changes it.
using System;
using UnityEngine.Events;

namespace UnityEngine.UI
{
	public class Slider : Selectable
	{
		[Serializable]
		public class SliderEvent : UnityEvent<float> { }

		[SerializeField]
		private float m_MinValue = 0f;
		[SerializeField]
		private float m_MaxValue = 1f;
		[SerializeField]
		private bool m_WholeNumbers = false;
		[SerializeField]
		protected float m_Value;
		[SerializeField]
		private SliderEvent m_OnValueChanged = new SliderEvent();

		public SliderEvent onValueChanged
		{
			get { return m_OnValueChanged; }
			set { m_OnValueChanged = value; }
		}

		public float minValue
		{
			get { return m_MinValue; }
			set
			{
				if (m_MinValue == value)
					return;
				m_MinValue = value;
				Set(m_Value);
			}
		}

		public float maxValue
		{
			get { return m_MaxValue; }
			set
			{
				if (m_MaxValue == value)
					return;
				m_MaxValue = value;
				Set(m_Value);
			}
		}

		public bool wholeNumbers
		{
			get { return m_WholeNumbers; }
			set
			{
				if (m_WholeNumbers == value)
					return;
				m_WholeNumbers = value;
				Set(m_Value);
			}
		}

		public virtual float value
		{
			get
			{
				return m_WholeNumbers ? Mathf.Round(m_Value) : m_Value;
			}
			set { Set(value); }
		}

		/// <summary>The value as a fraction of the range: 0 at minValue, 1 at maxValue.</summary>
		public float normalizedValue
		{
			get
			{
				if (m_MinValue == m_MaxValue)
					return 0f;
				return Mathf.InverseLerp(m_MinValue, m_MaxValue, value);
			}
			set
			{
				this.value = Mathf.Lerp(m_MinValue, m_MaxValue, value);
			}
		}

		private float ClampValue(float input)
		{
			float lo = Mathf.Min(m_MinValue, m_MaxValue);
			float hi = Mathf.Max(m_MinValue, m_MaxValue);
			float v = Mathf.Clamp(input, lo, hi);
			if (m_WholeNumbers)
				v = Mathf.Round(v);
			return v;
		}

		protected virtual void Set(float input, bool sendCallback = true)
		{
			float newValue = ClampValue(input);
			if (m_Value == newValue)
				return;
			// Unlike Unity's slider, nothing visual moves here: no fill or handle is updated, only
			// the stored value and the event.
			m_Value = newValue;
			if (sendCallback)
				m_OnValueChanged.Invoke(newValue);
		}
	}
}
