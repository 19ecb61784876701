// Stand-in for Unity's UnityEngine.UI layout groups (uGUI): LayoutGroup,
// HorizontalOrVerticalLayoutGroup, HorizontalLayoutGroup and VerticalLayoutGroup. A stand-in that
// keeps padding, spacing and the expand flag; no layout pass arranges the children here.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public abstract class LayoutGroup : UIBehaviour
	{
		[SerializeField]
		protected RectOffset m_Padding = new RectOffset();

		protected LayoutGroup() { }

		public RectOffset padding
		{
			get { return m_Padding; }
			set { m_Padding = value; }
		}
	}

	public abstract class HorizontalOrVerticalLayoutGroup : LayoutGroup
	{
		[SerializeField]
		protected float m_Spacing = 0f;
		[SerializeField]
		protected bool m_ChildForceExpandHeight = true;

		protected HorizontalOrVerticalLayoutGroup() { }

		public float spacing
		{
			get { return m_Spacing; }
			set { m_Spacing = value; }
		}

		public bool childForceExpandHeight
		{
			get { return m_ChildForceExpandHeight; }
			set { m_ChildForceExpandHeight = value; }
		}
	}

	public class HorizontalLayoutGroup : HorizontalOrVerticalLayoutGroup
	{
	}

	public class VerticalLayoutGroup : HorizontalOrVerticalLayoutGroup
	{
	}
}
