// Stand-in for NGUI's UIAnchor (Tasharen NGUI 3.x, global namespace): keeps its object placed on another
// object (the container), shifted by pixel offsets. It is a stand-in written from the game's calls, not
// NGUI's code: each frame the object goes to the container's centre plus the two offsets, in the
// parent's units.
using UnityEngine;

public class UIAnchor : MonoBehaviour
{
	private GameObject m_container;

	/// <summary>The object to follow; null (or this object itself) leaves the object where it is.</summary>
	public GameObject container
	{
		get { return m_container; }
		set { m_container = value; }
	}

	public Vector2 pixelOffset = Vector2.zero;
	public Vector2 relativePixelOffset = Vector2.zero;

	private void Update()
	{
		if (m_container == null || m_container == gameObject) return;

		// The centre of the container's widget when it has one, else its position.
		Vector3 centre = m_container.transform.position;
		UIWidget widget = m_container.GetComponent<UIWidget>();
		if (widget != null)
		{
			Vector3[] corners = widget.worldCorners;
			centre = (corners[0] + corners[2]) * 0.5f;
		}

		Transform t = transform;
		t.position = centre;
		Vector2 shift = pixelOffset + relativePixelOffset;
		t.localPosition = t.localPosition + new Vector3(shift.x, shift.y, 0f);
	}
}
