/*
 * Fits a box collider to a UI panel's view size, centered on the panel, once at start.
 */
using UnityEngine;

public class GUIColliderFitter : MonoBehaviour
{
	public UIPanel m_panelToFit;
	public BoxCollider m_guiCollider;

	void Start()
	{
		Vector2 panelSize = m_panelToFit.GetViewSize();
		m_guiCollider.center = transform.InverseTransformPoint(m_panelToFit.transform.position);
		m_guiCollider.size = new Vector3(panelSize.x, panelSize.y, 1f);
	}
}
