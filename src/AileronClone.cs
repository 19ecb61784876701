/*
 * Keeps this object's local rotation identical to the leader aileron's, copied at start and every
 * frame.
 */
using UnityEngine;

public class AileronClone : MonoBehaviour
{
	public GameObject leaderAileron;

	private void Start()
	{
		base.transform.localRotation = leaderAileron.transform.localRotation;
	}

	private void Update()
	{
		base.transform.localRotation = leaderAileron.transform.localRotation;
	}
}
