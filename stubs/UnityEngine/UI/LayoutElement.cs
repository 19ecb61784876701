// Stand-in for Unity's UnityEngine.UI.LayoutElement (uGUI): a stand-in that keeps the size
// preferences a layout would read (-1 = not set). No layout pass runs here.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public class LayoutElement : UIBehaviour
	{
		[SerializeField]
		private float m_MinHeight = -1f;
		[SerializeField]
		private float m_PreferredWidth = -1f;

		public virtual float minHeight
		{
			get { return m_MinHeight; }
			set { m_MinHeight = value; }
		}

		public virtual float preferredWidth
		{
			get { return m_PreferredWidth; }
			set { m_PreferredWidth = value; }
		}
	}
}
