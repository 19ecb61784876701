using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Taxi driver of an AI airliner. It takes a path from TaxiwayManager (gate to runway for a
/// takeoff, runway exit to a gate for a landing), drives along it at taxi speed and, at the end,
/// calls back the airplane with the gate it used. Something in front (another agent, a collider
/// tagged as obstacle) makes it stop for a while through StopTaxi.
/// </summary>
public class AircraftAgent : MonoBehaviour
{
	public enum Status
	{
		TAKEOFF,
		LANDING
	}

	public GameObject FwCollider;
	public GameObject BkCollider;
	public float taxiSpeed = 8f;
	public float turnRate = 45f;
	public float stopTime = 3f;
	public float reachDistance = 4f;

	/// <summary>
	/// Direction of travel, toward the next path point.
	/// </summary>
	[NonSerialized]
	public Vector3 targetDir = Vector3.forward;
	[NonSerialized]
	public TaxiwayPoint lockedgate;

	private List<Vector3> m_path;
	private int m_pathIndex;
	private Status m_status;
	private Action<TaxiwayPoint> m_onArrived;
	private float m_stopTimeLeft;
	private float m_speed;
	private bool m_navigating;

	public void StartAINav(RW_Flight flight, Status status, Action<TaxiwayPoint> onArrived)
	{
		StartNav(flight, status, onArrived, false);
	}

	/// <summary>
	/// Like StartAINav, but the airplane appears somewhere along its path, as if it had been taxiing
	/// already. False when no path or gate can be found.
	/// </summary>
	public bool StartAINavFromRandomPoint(RW_Flight flight, Status status, Action<TaxiwayPoint> onArrived)
	{
		return StartNav(flight, status, onArrived, true);
	}

	private bool StartNav(RW_Flight flight, Status status, Action<TaxiwayPoint> onArrived, bool randomPoint)
	{
		TaxiwayManager taxiways = TaxiwayManager.instance;
		if (taxiways == null || flight == null)
			return false;

		m_status = status;
		m_onArrived = onArrived;
		List<Vector3> path;
		if (status == Status.TAKEOFF)
		{
			if (lockedgate == null)
				lockedgate = taxiways.LockFreeGateAI();
			Vector3 start = lockedgate != null ? lockedgate.Position : transform.position;
			path = taxiways.GetTakeoffPath(flight.AssignedTakeoffRunway, start);
		}
		else
		{
			TaxiwayPoint gate = taxiways.LockFreeGateAI();
			if (gate == null)
				gate = taxiways.GetNullLanding();
			if (gate == null)
				return false;
			lockedgate = gate;
			path = taxiways.GetLandingPath(flight.AssignedLandingRunway, transform.position, gate.Position, transform.forward);
		}

		if (path == null || path.Count == 0)
		{
			ReleaseGate();
			return false;
		}

		m_path = path;
		m_pathIndex = randomPoint && path.Count > 1 ? UnityEngine.Random.Range(0, path.Count - 1) : 0;
		transform.position = m_path[m_pathIndex];
		if (m_pathIndex + 1 < m_path.Count)
		{
			Vector3 dir = m_path[m_pathIndex + 1] - m_path[m_pathIndex];
			dir.y = 0f;
			if (dir.sqrMagnitude > 0f)
				transform.rotation = Quaternion.LookRotation(dir.normalized, Vector3.up);
		}
		m_pathIndex = Mathf.Min(m_pathIndex + 1, m_path.Count - 1);
		targetDir = transform.forward;
		m_stopTimeLeft = 0f;
		m_speed = 0f;
		m_navigating = true;
		enabled = true;
		return true;
	}

	/// <summary>
	/// Puts a landed airplane straight at a free gate. False when there is none.
	/// </summary>
	public bool Park(Action<TaxiwayPoint> onParked)
	{
		if (TaxiwayManager.instance == null)
			return false;
		TaxiwayPoint gate = TaxiwayManager.instance.LockFreeGateAI();
		if (gate == null)
			return false;

		lockedgate = gate;
		m_navigating = false;
		transform.position = gate.Position;
		transform.rotation = gate.Rotation;
		if (onParked != null)
			onParked(gate);
		return true;
	}

	/// <summary>
	/// Stops for a few seconds to let the way ahead clear.
	/// </summary>
	public void StopTaxi()
	{
		m_stopTimeLeft = stopTime;
		m_speed = 0f;
	}

	void FixedUpdate()
	{
		if (!m_navigating || m_path == null || Master.Replay)
			return;

		float dt = Time.deltaTime;
		if (m_stopTimeLeft > 0f)
		{
			m_stopTimeLeft -= dt;
			return;
		}

		Vector3 target = m_path[m_pathIndex];
		Vector3 toTarget = target - transform.position;
		toTarget.y = 0f;
		if (toTarget.magnitude < reachDistance)
		{
			if (m_pathIndex >= m_path.Count - 1)
			{
				Arrive();
				return;
			}
			m_pathIndex++;
			return;
		}

		targetDir = toTarget.normalized;
		Quaternion wanted = Quaternion.LookRotation(targetDir, Vector3.up);
		transform.rotation = Quaternion.RotateTowards(transform.rotation, wanted, turnRate * dt);

		// Slower in turns.
		float turnFactor = Mathf.Clamp01(Vector3.Dot(transform.forward, targetDir));
		m_speed = Approach(m_speed, taxiSpeed * Mathf.Max(0.25f, turnFactor), 2f * dt);
		Vector3 forward = transform.forward;
		forward.y = 0f;
		transform.position += forward.normalized * m_speed * dt;
	}

	/// <summary>
	/// Moves current toward target by at most maxDelta.
	/// </summary>
	private static float Approach(float current, float target, float maxDelta)
	{
		return current + Mathf.Clamp(target - current, -maxDelta, maxDelta);
	}

	private void Arrive()
	{
		m_navigating = false;
		m_speed = 0f;
		TaxiwayPoint gate = lockedgate;
		if (m_status == Status.LANDING && gate != null)
			transform.rotation = gate.Rotation;
		if (m_status == Status.TAKEOFF)
			ReleaseGate();
		if (m_onArrived != null)
			m_onArrived(gate);
	}

	private void ReleaseGate()
	{
		if (lockedgate != null && TaxiwayManager.instance != null && lockedgate.PointType != TaxiwayPoint.TaxiwayPointType.NULL_LANDING)
			TaxiwayManager.instance.ReleaseGate(lockedgate);
		lockedgate = null;
	}
}
