/*
 * Holds a list of camera shots plus playback settings for fade-in time, looping and shuffling; its
 * transform is the origin for shots that do not use world-space positions.
 */
using UnityEngine;

public class CameraAnimationDatas : MonoBehaviour
{
	[SerializeField]
	private CameraAnimationData[] m_cameraAnimationDatas;

	[SerializeField]
	private float m_fadeTime = 0.5f;
	[SerializeField]
	private bool m_looping = true;
	[SerializeField]
	private bool m_shuffle = true;

	#region Properties

	public CameraAnimationData[] cameraAnimationDatas
	{
		get{ return m_cameraAnimationDatas; }
	}

	public float fadeTime
	{
		get{ return m_fadeTime; }
	}

	public bool looping
	{
		get{ return m_looping; }
	}

	public bool shuffle
	{
		get{ return m_shuffle; }
	}

	#endregion
}
