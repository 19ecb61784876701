// Stand-in for EnhancedScroller's EnhancedUI.EnhancedScroller.IEnhancedScrollerDelegate (uGUI
// recycling list asset): what the scroller asks its owner for. Stand-in, not the vendor's code.
namespace EnhancedUI.EnhancedScroller
{
	public interface IEnhancedScrollerDelegate
	{
		int GetNumberOfCells(EnhancedScroller scroller);

		float GetCellViewSize(EnhancedScroller scroller, int dataIndex);

		EnhancedScrollerCellView GetCellView(EnhancedScroller scroller, int dataIndex, int cellIndex);
	}
}
