namespace EnhancedScrollerDemos.CellEvents
{
	/// <summary>
	/// Delegate that is triggered when the button is clicked (as an integer)
	/// </summary>
	/// <param name="value">value of the integer</param>
	public delegate void CellButtonIntegerClickedDelegate(int value);


	/// <summary>
	/// Delegate that is triggered when the button is clicked (as a string)
	/// </summary>
	/// <param name="value">value of the string</param>
	public delegate void CellButtonTextClickedDelegate(string value);
}
