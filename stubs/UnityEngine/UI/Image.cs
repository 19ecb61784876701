// Stand-in for Unity's UnityEngine.UI.Image (uGUI): a stand-in that keeps its sprite and its
// fill amount (clamped to 0..1), and marks its mesh dirty when either changes.
namespace UnityEngine.UI
{
	public class Image : MaskableGraphic
	{
		[SerializeField]
		private Sprite m_Sprite;
		[SerializeField]
		private float m_FillAmount = 1f;

		public Sprite sprite
		{
			get { return m_Sprite; }
			set
			{
				if (ReferenceEquals(m_Sprite, value))
					return;
				m_Sprite = value;
				SetVerticesDirty();
			}
		}

		public float fillAmount
		{
			get { return m_FillAmount; }
			set
			{
				float clamped = Mathf.Clamp01(value);
				if (m_FillAmount == clamped)
					return;
				m_FillAmount = clamped;
				SetVerticesDirty();
			}
		}
	}
}
