/*
 * Holds track-sign data (segments of positions, an ID, a mesh and a width) on a component that
 * disables itself on Awake.
 */
using System.Collections.Generic;
using UnityEngine;



[System.Serializable]
public class Segment
{
    [SerializeField]
    public List<Vector3> m_positions;
}

public class TrackSign : MonoBehaviour {
	[HideInInspector]
	public List<Segment> m_segments;
	[HideInInspector]
	public int m_trackSignId;
	[HideInInspector]
	public MeshFilter m_meshFilter;
	[HideInInspector]
	public float m_width;

	void Awake()
	{
		this.enabled = false;
	}
}
