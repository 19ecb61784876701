// Stand-in for NGUI's UICamera (Tasharen NGUI 3.x, global namespace): the component that turns touches
// into UI events and remembers the last touch and the selected object. It is a stand-in written from the
// game's calls, not NGUI's code. There is no touch input here, so the values stay as set.
using UnityEngine;

public class UICamera : MonoBehaviour
{
	/// <summary>Screen position of the last touch or click.</summary>
	public static Vector2 lastTouchPosition = Vector2.zero;

	private static GameObject s_selectedObject;

	/// <summary>The object that has the keyboard/pad focus, or null.</summary>
	public static GameObject selectedObject
	{
		get { return s_selectedObject; }
		set { s_selectedObject = value; }
	}
}
