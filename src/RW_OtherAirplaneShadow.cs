/*
 * Keeps an airplane's shadow on the terrain beneath it by raycasting down from the parent, only
 * while the airplane is taking off or in flight and a camera sees the shadow.
 */
using UnityEngine;


public class RW_OtherAirplaneShadow : MonoBehaviour
{
	Transform parent;
	MeshRenderer mrenderer;
	RW_OtherAirplane m_otherAirplane;

	public float m_vOffset = 0.1f;

	// Use this for initialization
	void Awake()
	{
		parent = transform.parent;
		mrenderer = GetComponent<MeshRenderer>();
		m_otherAirplane = GetComponentInParent<RW_OtherAirplane>();
		mrenderer.enabled = true;
	}

	/// <summary>
	/// Toggling enabled here makes FixedUpdate run only while the shadow is visible.
	/// </summary>
	void OnBecameVisible()
	{
		enabled = true;
	}

	void OnBecameInvisible()
	{
		mrenderer.enabled = true;
		enabled = false;
	}

	void FixedUpdate()
	{
		bool enableShadow = true;

		// Without a flight, or outside TAKEOFF and INFLIGHT, the shadow is neither moved nor
		// hidden here.
		if (m_otherAirplane.flight == null)
			enableShadow = false;

		if (m_otherAirplane.m_status != RW_OtherAirplane.Status.INFLIGHT && m_otherAirplane.m_status != RW_OtherAirplane.Status.TAKEOFF)
			enableShadow = false;

		if (enableShadow)
		{
			RaycastHit hit;
			if (TerrainRaycast(out hit))
			{
				parent = transform.parent;
				transform.position = hit.point + Vector3.up * m_vOffset;
				transform.eulerAngles = new Vector3(0, parent.eulerAngles.y, 0f);
				mrenderer.enabled = true;
			}
			else
			{
				mrenderer.enabled = false;
			}
		}
	}

	/// <summary>
	/// Casts down against layer 15 only, from m_vOffset above the airplane, up to 100 units; no hit
	/// hides the shadow.
	/// </summary>
	private bool TerrainRaycast(out RaycastHit hit)
	{
		bool resultHit = false;

		Ray ray = new Ray(parent.transform.position + Vector3.up * m_vOffset, Vector3.down);
		int layermask = 1 << 15;
		if (Physics.Raycast(ray, out hit, 100, layermask))
		{
			resultHit = true;
		}
		return resultHit;
	}

}
