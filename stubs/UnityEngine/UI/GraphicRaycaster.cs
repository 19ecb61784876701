// Stand-in for Unity's UnityEngine.UI.GraphicRaycaster (uGUI): a stand-in component that lets a
// Canvas receive pointer events in Unity; nothing is hit-tested here, so it holds no state.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public class GraphicRaycaster : UIBehaviour
	{
	}
}
