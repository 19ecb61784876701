/*
 * Plays a CameraAnimationDatas set on the attached camera through a coroutine on
 * CoroutineJobManager's persistent runner. Each pass builds an index order, optionally shuffled,
 * skips disabled shots, and for each remaining shot moves, aims and zooms the camera along its
 * curve for its duration. When looping, a pass starts a fresh copy of itself at the end and stores
 * the new handle so Stop can cancel it.
 */
using System;
using System.Collections;
using CJM;
using UnityEngine;

[RequireComponent(typeof(Camera))]
public class CameraAnimationPlayer : MonoBehaviour
{
	[SerializeField]
	private FadeCameraEffect m_fadeCameraEffect;

	private Transform m_transform;
	private Camera m_camera;

	/// <summary>
	/// Replaced by each looped restart, so Stop cancels the pass that is currently running.
	/// </summary>
	private Coroutine m_playCoroutine;

	void Awake()
	{
		m_transform = GetComponent<Transform>();
		m_camera = GetComponent<Camera>();
	}

	public void Play(CameraAnimationDatas cameraAnimationDatas, bool editTarget = false)
	{
		// The coroutine belongs to the persistent runner rather than to this component, so Stop
		// must stop it on that same runner.
		m_playCoroutine = CoroutineJobManager.Instance.GetDefaultPersistentRunner().StartCoroutine(PlayCoroutine(cameraAnimationDatas, editTarget));
	}

	public void Stop()
	{
		if(m_playCoroutine != null)
		{
			CoroutineJobManager.Instance.GetDefaultPersistentRunner().StopCoroutine(m_playCoroutine);
			m_playCoroutine = null;
		}
	}

	public void Dispose()
	{
		Stop();

		m_fadeCameraEffect.Dispose();
	}

	private IEnumerator PlayCoroutine(CameraAnimationDatas cameraAnimationDatas, bool editTarget)
	{
		var animationIndices = new int[cameraAnimationDatas.cameraAnimationDatas.Length];
		bool playedAnyShot = false;

		for(int i = 0; i < animationIndices.Length; i++)
		{
			animationIndices[i] = i;
		}

		if(cameraAnimationDatas.shuffle)
		{
			// Seeded from the current tick count, so the order differs between plays.
			animationIndices.Shuffle(new System.Random((int)DateTime.Now.Ticks));
		}

		for(int animationIndicesIndex = 0; animationIndicesIndex < animationIndices.Length; animationIndicesIndex++)
		{
			int animationIndex = animationIndices[animationIndicesIndex];
			var cameraAnimationData = cameraAnimationDatas.cameraAnimationDatas[animationIndex];

			if(!cameraAnimationData.enabled || editTarget && !cameraAnimationData.editTargetEnabled)
			{
				continue;
			}

			playedAnyShot = true;

			// The test uses the position in the order, not the number of shots played: if the
			// first shot is skipped as disabled, the first shot that plays snaps in instead of
			// fading over fadeTime.
			if(animationIndicesIndex > 0)
			{
				m_fadeCameraEffect.FadeInImmediately();
			}
			else
			{
				m_fadeCameraEffect.FadeIn(cameraAnimationDatas.fadeTime);
			}

			float startTime = Time.time;
			float endTime = startTime + cameraAnimationData.duration;

			// With a duration of 0 the loop still runs once, because startTime equals Time.time in
			// this frame; InverseLerp of an empty range gives 0, so one frame shows the curve's
			// value at 0.
			while(Time.time <= endTime)
			{
				// E.g. a 4 second shot started at time 10 gives lerpTime 0.25 at time 11, which
				// the curve maps to lerpValue.
				float lerpTime = Mathf.InverseLerp(startTime, endTime, Time.time);
				float lerpValue = cameraAnimationData.animationCurve.Evaluate(lerpTime);

				if(cameraAnimationData.worldSpacePositions)
				{
					m_transform.position = Vector3.Lerp(cameraAnimationData.startPosition, cameraAnimationData.endPosition, lerpValue);
					m_transform.LookAt(Vector3.Lerp(cameraAnimationData.startLookPosition, cameraAnimationData.endLookPosition, lerpValue));
				}
				else
				{
					var cameraAnimationDatasTransform = cameraAnimationDatas.transform;
					// Offsets are rotated by the holder's rotation and added to its position, read
					// every frame, so moving or turning the holder during a shot carries the whole
					// path with it.
					m_transform.position = cameraAnimationDatasTransform.position + cameraAnimationDatasTransform.rotation * Vector3.Lerp(cameraAnimationData.startPosition, cameraAnimationData.endPosition, lerpValue);
					m_transform.LookAt(cameraAnimationDatasTransform.position + cameraAnimationDatasTransform.rotation * Vector3.Lerp(cameraAnimationData.startLookPosition, cameraAnimationData.endLookPosition, lerpValue));
				}

				// LerpAngle takes the shorter way round 360 degrees; for values such as 60 to 90
				// it matches a plain Lerp.
				m_camera.fieldOfView = Mathf.LerpAngle(cameraAnimationData.startFOV, cameraAnimationData.endFOV, lerpValue);

				// Waits until the frame has been rendered, so each shot advances one step per
				// frame.
				yield return new WaitForEndOfFrame();
			}
		}

		if(cameraAnimationDatas.looping)
		{
			// A pass that played no shot waits one frame before the next pass starts.
			if(!playedAnyShot)
			{
				// StartCoroutine runs the new pass synchronously up to its first yield, so without
				// this wait a set with no playable shot would keep restarting itself inside a
				// single frame.
				yield return null;
			}

			m_playCoroutine = CoroutineJobManager.Instance.GetDefaultPersistentRunner().StartCoroutine(PlayCoroutine(cameraAnimationDatas, editTarget));
		}
	}
}
