namespace EnhancedScrollerDemos.SelectionDemo
{
	using EnhancedUI.EnhancedScroller;

	/// <summary>
	/// Notify that the cell has been selected.
	/// </summary>
	/// <param name="cellView">The cell view sends itself to the demo when it is selected</param>
	public delegate void SelectedDelegate(EnhancedScrollerCellView cellView);
	
	
	/// <summary>
	/// Notify that the selected value as changed.
	/// </summary>
	public delegate void SelectedChangedDelegate(bool val);
}
