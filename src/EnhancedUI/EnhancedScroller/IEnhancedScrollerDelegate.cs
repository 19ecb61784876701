using EnhancedUI.EnhancedScroller;
using UnityEngine;

namespace EnhancedUI.EnhancedScroller
{
	/// <summary>
	/// Notifies that the cell view is going to recycle
	/// </summary>
	/// <param name="cellView">Cell view.</param>
	public delegate void CellViewWillRecycleDelegate(EnhancedScrollerCellView cellView);
	/// <summary>
	/// Notifies that the cell view changed visibility. 
	/// Will help to determine if the cell view is going to recycle
	/// </summary>
	/// <param name="cellView">Cell view.</param>
	public delegate void CellViewVisibilityChangedDelegate(EnhancedScrollerCellView cellView);
}
