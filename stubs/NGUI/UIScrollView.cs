// Stand-in for NGUI's UIScrollView (Tasharen NGUI 3.x, global namespace): makes the clipped panel on its
// object scrollable by dragging. It is a stand-in written from the game's calls, not NGUI's code; there
// is no drag here, so it keeps its panel, scroll bars, momentum and callback.
using UnityEngine;

public class UIScrollView : MonoBehaviour
{
	/// <summary>Called when a drag of the view ends.</summary>
	public delegate void OnDragNotification();

	public UIProgressBar horizontalScrollBar;
	public UIProgressBar verticalScrollBar;
	public OnDragNotification onDragFinished;

	/// <summary>Speed the view keeps moving at after a drag.</summary>
	public Vector3 currentMomentum = Vector3.zero;

	private UIPanel m_panel;

	/// <summary>The panel on the same object, or null.</summary>
	public UIPanel panel
	{
		get
		{
			if (m_panel == null) m_panel = GetComponent<UIPanel>();
			return m_panel;
		}
	}
}
