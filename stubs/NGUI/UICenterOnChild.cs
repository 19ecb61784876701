// Stand-in for NGUI's UICenterOnChild (Tasharen NGUI 3.x, global namespace): scrolls the enclosing
// scroll view so that a given child sits in the middle of its panel. It is a stand-in written from the
// game's calls, not NGUI's code; the panel is moved at once rather than sprung.
using UnityEngine;

public class UICenterOnChild : MonoBehaviour
{
	/// <summary>Called once the view is centred.</summary>
	public SpringPanel.OnFinished onFinished;

	private GameObject m_centeredObject;

	/// <summary>The child last centred on, or null.</summary>
	public GameObject centeredObject
	{
		get { return m_centeredObject; }
	}

	/// <summary>
	/// Moves the scroll view's panel so that target lies at the centre of the clipping area, shifting the
	/// clipping area by the same amount so the panel's visible region follows.
	/// </summary>
	public void CenterOn(Transform target)
	{
		UIScrollView view = NGUITools.FindInParents<UIScrollView>(gameObject);
		if (target == null || view == null || view.panel == null) return;

		UIPanel panel = view.panel;
		Transform panelTrans = panel.cachedTransform;
		Vector4 clip = panel.clipRange;

		// Offset from the clip centre to the target, in the panel's local space.
		Vector3 local = panelTrans.InverseTransformPoint(target.position);
		Vector3 offset = new Vector3(local.x - clip.x, local.y - clip.y, 0f);

		Vector3 scale = panelTrans.localScale;
		panelTrans.localPosition = panelTrans.localPosition - new Vector3(offset.x * scale.x, offset.y * scale.y, 0f);
		panel.clipRange = new Vector4(clip.x + offset.x, clip.y + offset.y, clip.z, clip.w);

		view.currentMomentum = Vector3.zero;
		m_centeredObject = target.gameObject;
		if (onFinished != null) onFinished();
	}
}
