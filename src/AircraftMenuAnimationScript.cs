/*
 * Plays a menu aircraft's arrival or departure animation. Awake caches both clips by name, so
 * Income and Leave need Awake to have run first.
 */
using System.Collections;
using UnityEngine;

public class AircraftMenuAnimationScript : MonoBehaviour
{
	[SerializeField]
	private Animation m_animation;

	private AnimationClip m_incomeAnimationClip;

	private AnimationClip m_leaveAnimationClip;

	private void Awake()
	{
		m_incomeAnimationClip = m_animation.GetClip("menuAircraftIncoming");
		m_leaveAnimationClip = m_animation.GetClip("menuAircraftLeaving");
	}

	public void Income()
	{
		m_animation.clip = m_incomeAnimationClip;
		m_animation.Play();
	}

	public void Leave()
	{
		m_animation.clip = m_leaveAnimationClip;
		m_animation.Play();
		// The aircraft destroys itself once the leave clip has finished, so nothing should be
		// called on it after Leave.
		StartCoroutine("DestroyCoroutine", m_leaveAnimationClip.length);
	}

	private IEnumerator DestroyCoroutine(float delayInSeconds)
	{
		yield return new WaitForSeconds(delayInSeconds);
		Object.Destroy(base.gameObject);
	}
}
