// Stand-in for NGUI's UIWidgetContainer (Tasharen NGUI 3.x, global namespace): the empty base of NGUI
// controls made of several widgets (progress bars, sliders, buttons), also used by the game's
// SingleControlManager. It is a stand-in written from the game's calls, not NGUI's code; it adds nothing
// to MonoBehaviour.
using UnityEngine;

public abstract class UIWidgetContainer : MonoBehaviour
{
}
