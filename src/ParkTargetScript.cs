using UnityEngine;

/// <summary>
/// Box marking where the aircraft must stop at the gate: placed at the target, facing the gate
/// direction and sized by the position tolerance. It turns green while the aircraft is inside.
/// </summary>
public class ParkTargetScript : MonoBehaviour
{
	public Color reachedColor = Color.green;
	public Color notReachedColor = Color.red;
	public float boxHeight = 1f;

	private bool m_reached;
	private bool m_colorSet;

	public void Init(Vector3 position, float tolerance, Vector3 direction)
	{
		transform.position = position;
		direction.y = 0f;
		if (direction.sqrMagnitude > 0f)
			transform.rotation = Quaternion.LookRotation(direction.normalized, Vector3.up);
		transform.localScale = new Vector3(tolerance * 2f, boxHeight, tolerance * 2f);
		m_colorSet = false;
		SetReached(false);
	}

	public void SetReached(bool reached)
	{
		if (m_colorSet && reached == m_reached)
			return;
		m_reached = reached;
		m_colorSet = true;
		foreach (Renderer r in GetComponentsInChildren<Renderer>(true))
		{
			if (r.material != null)
				r.material.color = reached ? reachedColor : notReachedColor;
		}
	}

	public void DisableBox()
	{
		foreach (Renderer r in GetComponentsInChildren<Renderer>(true))
			r.enabled = false;
	}
}
