using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Pushback: moves the aircraft it sits on along the taxiway path toward taxiwayPath[nextTargetIndex].
/// A negative targetSpeed rolls it backwards, tail first toward the target; currentSpeed eases
/// toward targetSpeed, so setting 0 brings it to a gentle stop.
/// </summary>
public class ReverseScript : MonoBehaviour
{
	public List<Vector3> taxiwayPath = new List<Vector3>();
	public int nextTargetIndex;
	public float targetSpeed;
	public float currentSpeed;
	public float acceleration = 2f;
	public float turnRate = 10f;

	void FixedUpdate()
	{
		float dt = Time.deltaTime;
		currentSpeed = Approach(currentSpeed, targetSpeed, acceleration * dt);
		if (Mathf.Abs(currentSpeed) < 0.0001f)
			return;

		// Braking (a target speed of 0) keeps the heading.
		if (targetSpeed != 0f && taxiwayPath != null && nextTargetIndex >= 0 && nextTargetIndex < taxiwayPath.Count)
		{
			Vector3 toTarget = taxiwayPath[nextTargetIndex] - transform.position;
			toTarget.y = 0f;
			if (toTarget.sqrMagnitude > 1f)
			{
				// Going backwards the tail faces the target, going forwards the nose.
				Vector3 facing = currentSpeed < 0f ? -toTarget : toTarget;
				Quaternion wanted = Quaternion.LookRotation(facing.normalized, Vector3.up);
				transform.rotation = Quaternion.RotateTowards(transform.rotation, wanted, turnRate * Mathf.Abs(currentSpeed) * dt);
			}
		}

		Vector3 forward = transform.forward;
		forward.y = 0f;
		transform.position += forward.normalized * currentSpeed * dt;
	}

	/// <summary>
	/// Moves current toward target by at most maxDelta.
	/// </summary>
	private static float Approach(float current, float target, float maxDelta)
	{
		return current + Mathf.Clamp(target - current, -maxDelta, maxDelta);
	}
}
