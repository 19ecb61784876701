/*
 * Declares the scroller's event delegate signatures. Each one passes the EnhancedScroller that
 * raised it first, followed by the scroll, scrolling, snap or tween details it reports.
 */
using UnityEngine;

namespace EnhancedUI.EnhancedScroller
{
	public delegate void ScrollerScrolledDelegate(EnhancedScroller scroller, Vector2 val, float scrollPosition);
	public delegate void ScrollerScrollingChangedDelegate(EnhancedScroller scroller, bool scrolling);
	public delegate void ScrollerSnappedDelegate(EnhancedScroller scroller, int cellIndex, int dataIndex, EnhancedScrollerCellView cellView);
	public delegate void ScrollerTweeningChangedDelegate(EnhancedScroller scroller, bool tweening);
}
