// Stand-in for Unity's UnityEngine.UI.Text (uGUI): a stand-in that keeps its text, font size and
// style. With no font renderer, its preferred width is an estimate: half the font size per
// character of the widest line.
namespace UnityEngine.UI
{
	public class Text : MaskableGraphic
	{
		[SerializeField]
		protected string m_Text = string.Empty;
		[SerializeField]
		private int m_FontSize = 14;
		[SerializeField]
		private FontStyle m_FontStyle = FontStyle.Normal;

		public virtual string text
		{
			get { return m_Text; }
			set
			{
				string v = value ?? string.Empty;
				if (m_Text == v)
					return;
				m_Text = v;
				SetVerticesDirty();
			}
		}

		public int fontSize
		{
			get { return m_FontSize; }
			set
			{
				if (m_FontSize == value)
					return;
				m_FontSize = value;
				SetVerticesDirty();
			}
		}

		public FontStyle fontStyle
		{
			get { return m_FontStyle; }
			set
			{
				if (m_FontStyle == value)
					return;
				m_FontStyle = value;
				SetVerticesDirty();
			}
		}

		/// <summary>Estimated width of the longest line: 0.5 × fontSize per character.</summary>
		public virtual float preferredWidth
		{
			get
			{
				int longest = 0;
				foreach (string line in (m_Text ?? string.Empty).Split('\n'))
				{
					if (line.Length > longest)
						longest = line.Length;
				}
				return longest * m_FontSize * 0.5f;
			}
		}
	}
}
