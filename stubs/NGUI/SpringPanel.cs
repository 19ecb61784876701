// Stand-in for NGUI's SpringPanel (Tasharen NGUI 3.x, global namespace): moves a scroll view's panel to a
// position. It is a stand-in written from the game's calls, not NGUI's code; the game only uses its
// OnFinished callback type (UICenterOnChild moves the panel itself).
using UnityEngine;

public class SpringPanel : MonoBehaviour
{
	/// <summary>Called when the panel has reached its position.</summary>
	public delegate void OnFinished();
}
