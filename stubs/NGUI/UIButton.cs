// Stand-in for NGUI's UIButton (Tasharen NGUI 3.x, global namespace): a button that runs its onClick
// callbacks when it receives the OnClick message. It is a stand-in written from the game's calls, not
// NGUI's code.
using System.Collections.Generic;

public class UIButton : UIButtonColor
{
	/// <summary>Run, in order, on each click while the button is enabled.</summary>
	public List<EventDelegate> onClick = new List<EventDelegate>();

	/// <summary>The click message (the game sends it for a bound key).</summary>
	protected virtual void OnClick()
	{
		if (enabled) EventDelegate.Execute(onClick);
	}
}
