/*
 * Serializable description of one camera shot: start and end camera and look-at positions, start
 * and end field of view, a timing curve and a duration. Flags mark whether the shot is enabled,
 * whether it plays in edit-target mode and whether its positions are in world space. Values are
 * set in the Inspector and exposed read-only.
 */
using System;
using UnityEngine;

[Serializable]
public class CameraAnimationData
{
	[SerializeField]
	private bool m_editTargetEnabled;
	[SerializeField]
	private bool m_worldSpacePositions;

	[SerializeField]
	private Vector3 m_startPosition;
	[SerializeField]
	private Vector3 m_startLookPosition;
	[SerializeField]
	private float m_startFOV;
	[SerializeField]
	private Vector3 m_endPosition;
	[SerializeField]
	private Vector3 m_endLookPosition;
	[SerializeField]
	private float m_endFOV;
	[SerializeField]
	private AnimationCurve m_animationCurve;
	/// <summary>
	/// Shot length in seconds, measured against Time.time.
	/// </summary>
	[SerializeField]
	private float m_duration;
	[SerializeField]
	private bool m_enabled = true;

	#region Properties

	public bool enabled
	{
		get{ return m_enabled; }
	}

	public bool editTargetEnabled
	{
		get{ return m_editTargetEnabled; }
	}

	public bool worldSpacePositions
	{
		get{ return m_worldSpacePositions; }
	}

	public Vector3 startPosition
	{
		get{ return m_startPosition; }
	}

	public Vector3 startLookPosition
	{
		get{ return m_startLookPosition; }
	}

	public float startFOV
	{
		get{ return m_startFOV; }
	}

	public Vector3 endPosition
	{
		get{ return m_endPosition; }
	}

	public Vector3 endLookPosition
	{
		get{ return m_endLookPosition; }
	}

	public float endFOV
	{
		get{ return m_endFOV; }
	}

	public AnimationCurve animationCurve
	{
		get{ return m_animationCurve; }
	}

	public float duration
	{
		get{ return m_duration; }
	}

	#endregion
}
