// Stand-in for EnhancedScroller's EnhancedUI.EnhancedScroller.EnhancedScrollerCellView (uGUI
// recycling list asset), in the game's modified form: besides the stock index and active flag, a
// cell has a default height and may collapse and expand; the game's cells override those members.
// Here a cell does not animate: its heights are its default height and Collapse/Expand complete at
// once. Stand-in, not the vendor's code.
using System;
using UnityEngine;
using UnityEngine.UI;

namespace EnhancedUI.EnhancedScroller
{
	public class EnhancedScrollerCellView : MonoBehaviour
	{
		/// <summary>The index of the data this view shows; the scroller's owner sets it.</summary>
		public int dataIndex;

		/// <summary>The position of the view among the scroller's cells.</summary>
		public int cellIndex;

		/// <summary>True while the scroller shows this view, false once it is recycled.</summary>
		public bool active;

		/// <summary>The height of the cell when neither collapsed nor expanded.</summary>
		public float cellDefaultHeight;

		private LayoutElement m_layoutElement;

		/// <summary>The cell's LayoutElement, added when the object has none.</summary>
		public LayoutElement layoutElement
		{
			get
			{
				if (m_layoutElement == null)
				{
					m_layoutElement = GetComponent<LayoutElement>();
					if (m_layoutElement == null)
					{
						m_layoutElement = gameObject.AddComponent<LayoutElement>();
					}
				}
				return m_layoutElement;
			}
		}

		public virtual float collapsedCellHeight
		{
			get { return cellDefaultHeight; }
		}

		public virtual float expandedCellHeight
		{
			get { return cellDefaultHeight; }
		}

		/// <summary>The argument is for cells whose height depends on a count of rows.</summary>
		public virtual float GetCurrentCellHeight(int count)
		{
			return cellDefaultHeight;
		}

		public virtual void Collapse(Action onCollapseCompleted = null)
		{
			if (onCollapseCompleted != null)
			{
				onCollapseCompleted();
			}
		}

		public virtual void Expand(Action onExpandCompleted = null)
		{
			if (onExpandCompleted != null)
			{
				onExpandCompleted();
			}
		}

		/// <summary>Called by EnhancedScroller.RefreshActiveCellViews on each shown view.</summary>
		public virtual void RefreshCellView()
		{
		}
	}
}
