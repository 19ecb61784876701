using System;
using UnityEngine;

/// <summary>
/// One jet engine. Start procedure: with the engine switch on (fuel and ignition), hold the
/// starter; N1 rises while Starting, and releasing the starter with N1 inside the ignition window
/// lights the engine (Started). Releasing below the window fails as ToFast, holding it past the
/// window fails as ToLate; both leave the engine Off. A Started engine follows the requested power,
/// stops when its switch goes off, flames out when its tank is empty, and can catch fire or break.
/// Gauges (N1, oil, PSI, temperature) ease toward their values every frame.
/// </summary>
public class Engine : ReplayObject
{
	public enum EngineState
	{
		Off,
		Started,
		Fired,
		Broken,
		Starting,
		EmptyFuel
	}

	/// <summary>
	/// What the cockpit gauges show.
	/// </summary>
	public enum EngineDisplayState
	{
		Off,
		Starting,
		Started,
		Broken,
		EmptyFuel
	}

	public enum EngineStartFailure
	{
		None,
		/// <summary>Starter released before N1 reached the ignition window.</summary>
		ToFast,
		/// <summary>Starter held after N1 passed the ignition window.</summary>
		ToLate
	}

	/// <summary>
	/// Sound of the engine in one frame, kept for the replay.
	/// </summary>
	[Serializable]
	public class EngineNoiseData
	{
		public float volume;
		public float pitch;
	}

	[Header("Start")]
	public float starterRate = 0.2f;
	public float starterMaxN1 = 0.7f;
	public float ignitionMinN1 = 0.35f;
	public float ignitionMaxN1 = 0.55f;

	[Header("Running")]
	public float idleN1 = 0.4f;
	public float spoolUpRate = 0.25f;
	public float spoolDownRate = 0.12f;
	public float tempScale = 900f;
	public float maxFanSpeed = 2400f;

	[Header("Effects")]
	public Transform fan;
	public ParticleSystem fireEffect;
	public ParticleSystem smokeEffect;
	public AudioSource engineAudio;

	[NonSerialized]
	public float requestPower;
	[NonSerialized]
	public float Efficency = 1f;
	[NonSerialized]
	public bool EngineSwitch;
	[NonSerialized]
	public bool StarterRunnig;
	[NonSerialized]
	public float currentN1;
	/// <summary>
	/// Set each frame by EnginesManager from the tank that feeds this engine.
	/// </summary>
	[NonSerialized]
	public bool hasFuel = true;
	[NonSerialized]
	public float explosionForce;
	[NonSerialized]
	public EngineStartFailure LastEngineStartFailure = EngineStartFailure.None;

	private EngineState m_state = EngineState.Off;
	private bool m_antiFire;
	private bool m_fakeFire;
	private float m_oil;
	private float m_temp;
	private float m_rotation;
	private string m_effectName = string.Empty;
	private EngineNoiseData m_noise = new EngineNoiseData();

	public EngineState CurrentEngineState
	{
		get { return m_state; }
	}

	/// <summary>
	/// Writing the state puts the engine straight into it, gauges included, as a level does at
	/// start.
	/// </summary>
	public EngineState state
	{
		get { return m_state; }
		set { initFromState(value); }
	}

	/// <summary>
	/// Pressing the fire switch puts out a fire: a real fire leaves the engine Broken, a fake one
	/// leaves it Off.
	/// </summary>
	public bool AntiFire
	{
		get { return m_antiFire; }
		set
		{
			m_antiFire = value;
			if (value && m_state == EngineState.Fired)
			{
				SetState(m_fakeFire ? EngineState.Off : EngineState.Broken);
				m_fakeFire = false;
				StopEffect(fireEffect);
			}
		}
	}

	public EngineDisplayState engineDisplayState
	{
		get
		{
			switch (m_state)
			{
				case EngineState.Starting:
					return EngineDisplayState.Starting;
				case EngineState.Started:
					return EngineDisplayState.Started;
				case EngineState.Fired:
				case EngineState.Broken:
					return EngineDisplayState.Broken;
				case EngineState.EmptyFuel:
					return EngineDisplayState.EmptyFuel;
				default:
					return EngineDisplayState.Off;
			}
		}
	}

	/// <summary>
	/// Share of full thrust the engine gives now, 0 unless Started.
	/// </summary>
	public float currentPower
	{
		get
		{
			if (m_state != EngineState.Started)
				return 0f;
			return Mathf.InverseLerp(idleN1, 1f, currentN1) * Mathf.Clamp01(Efficency);
		}
	}

	/// <summary>
	/// Fuel the engine burns now, relative to full power.
	/// </summary>
	public float fuelFlow
	{
		get
		{
			if (m_state == EngineState.Started || m_state == EngineState.Starting)
				return currentN1;
			return 0f;
		}
	}

	/// <summary>
	/// Puts the engine straight into a state: Started at idle with warm gauges, anything else with
	/// the engine stopped.
	/// </summary>
	public void initFromState(EngineState newState)
	{
		m_fakeFire = false;
		StarterRunnig = false;
		// The switch matches the state, as InputManager.InitializeInputGUI records it.
		EngineSwitch = newState == EngineState.Started;
		LastEngineStartFailure = EngineStartFailure.None;
		SetState(newState);
		if (newState == EngineState.Started)
		{
			currentN1 = Mathf.Lerp(idleN1, 1f, Mathf.Clamp01(requestPower));
			m_oil = OilTarget();
			m_temp = TempTarget();
		}
		else
		{
			currentN1 = 0f;
			m_oil = 0f;
			m_temp = 0f;
		}
		StopEffect(fireEffect);
		if (newState == EngineState.Fired)
			PlayEffect(fireEffect, "fire");
	}

	void Update()
	{
		if (Master.Replay)
			return;

		float dt = Time.deltaTime;
		if (dt <= 0f)
			return;

		switch (m_state)
		{
			case EngineState.Off:
			case EngineState.EmptyFuel:
				// An empty tank keeps the NF reading; refuelling shows Off again.
				if (m_state == EngineState.EmptyFuel && hasFuel)
					SetState(EngineState.Off);
				else if (m_state == EngineState.Off && EngineSwitch && !hasFuel)
					SetState(EngineState.EmptyFuel);

				if (StarterRunnig && EngineSwitch && hasFuel)
				{
					LastEngineStartFailure = EngineStartFailure.None;
					SetState(EngineState.Starting);
				}
				else
				{
					currentN1 = Approach(currentN1, 0f, spoolDownRate * dt);
				}
				break;

			case EngineState.Starting:
				if (!EngineSwitch)
				{
					// Switched off during the start: abort, no failure.
					SetState(EngineState.Off);
				}
				else if (!hasFuel)
				{
					SetState(EngineState.EmptyFuel);
				}
				else if (StarterRunnig)
				{
					currentN1 = Approach(currentN1, starterMaxN1, starterRate * dt);
					if (currentN1 > ignitionMaxN1)
					{
						LastEngineStartFailure = EngineStartFailure.ToLate;
						SetState(EngineState.Off);
					}
				}
				else if (currentN1 < ignitionMinN1)
				{
					LastEngineStartFailure = EngineStartFailure.ToFast;
					SetState(EngineState.Off);
				}
				else
				{
					LastEngineStartFailure = EngineStartFailure.None;
					SetState(EngineState.Started);
				}
				break;

			case EngineState.Started:
				if (!EngineSwitch)
				{
					SetState(EngineState.Off);
				}
				else if (!hasFuel)
				{
					SetState(EngineState.EmptyFuel);
					SmokePuff();
				}
				else if (Efficency <= 0f)
				{
					SetState(EngineState.Broken);
				}
				else
				{
					float target = Mathf.Lerp(idleN1, 1f, Mathf.Clamp01(requestPower));
					float rate = target > currentN1 ? spoolUpRate : spoolDownRate;
					currentN1 = Approach(currentN1, target, rate * dt);
				}
				break;

			default:
				// Fired or Broken: the engine winds down.
				currentN1 = Approach(currentN1, 0f, spoolDownRate * dt);
				break;
		}

		// Pressure follows quickly, temperature slowly.
		m_oil = Approach(m_oil, OilTarget(), 0.5f * dt);
		m_temp = Approach(m_temp, TempTarget(), (m_state == EngineState.Fired ? 0.3f : 0.08f) * dt);

		m_rotation = Mathf.Repeat(m_rotation + currentN1 * maxFanSpeed * dt, 360f);
		if (fan != null)
			fan.localEulerAngles = new Vector3(fan.localEulerAngles.x, fan.localEulerAngles.y, m_rotation);

		m_noise.volume = Mathf.Clamp01(currentN1 * 1.2f);
		m_noise.pitch = 0.5f + currentN1;
		if (engineAudio != null)
		{
			engineAudio.volume = m_noise.volume;
			engineAudio.pitch = m_noise.pitch;
		}
	}

	/// <summary>
	/// Oil pressure target; an engine that lost efficiency shows low pressure.
	/// </summary>
	private float OilTarget()
	{
		if (m_state == EngineState.Fired || m_state == EngineState.Broken)
			return 0f;
		return Mathf.Clamp(currentN1 * 1.5f, 0f, 1.2f) * PressureFactor();
	}

	private float TempTarget()
	{
		switch (m_state)
		{
			case EngineState.Fired:
				return 1f;
			case EngineState.Started:
				return Mathf.Clamp01(0.35f + 0.45f * currentN1 + (Efficency < 1f ? 0.15f : 0f));
			case EngineState.Starting:
				return Mathf.Clamp01(currentN1 * 1.1f);
			default:
				return 0f;
		}
	}

	private float PressureFactor()
	{
		return Efficency >= 1f ? 1f : Mathf.Clamp01(Efficency) * 0.6f;
	}

	/// <summary>
	/// Moves current toward target by at most maxDelta.
	/// </summary>
	private static float Approach(float current, float target, float maxDelta)
	{
		return current + Mathf.Clamp(target - current, -maxDelta, maxDelta);
	}

	private void SetState(EngineState newState)
	{
		m_state = newState;
	}

	public float getCurrenOil()
	{
		return m_oil;
	}

	public float getCurrentPSI()
	{
		if (m_state == EngineState.Fired || m_state == EngineState.Broken)
			return 0f;
		return Mathf.Clamp01(currentN1 * PressureFactor());
	}

	public float getCurrentTempFactor()
	{
		return m_temp;
	}

	public float getTempScale()
	{
		return tempScale;
	}

	/// <summary>
	/// Takes away part of the engine's efficiency; at zero the engine is Broken.
	/// </summary>
	public void BrokeEngine(float damage)
	{
		Efficency = Mathf.Clamp01(Efficency - damage);
		if (Efficency <= 0f && m_state != EngineState.Fired)
		{
			SetState(EngineState.Broken);
			SmokePuff();
		}
	}

	public void FireEngine()
	{
		FireEngine(1f);
	}

	/// <summary>
	/// The engine explodes and burns until the fire switch is pressed. The blast pushes the
	/// aircraft sideways with the share given of the explosion force.
	/// </summary>
	public void FireEngine(float explosionFactor)
	{
		m_fakeFire = false;
		SetState(EngineState.Fired);
		PlayEffect(fireEffect, "fire");

		AircraftBase aircraft = GetComponentInParent<AircraftBase>();
		if (aircraft != null && aircraft.RigidBody != null && explosionForce > 0f)
		{
			Vector3 away = transform.position - aircraft.transform.position;
			away.y = 0f;
			if (away.sqrMagnitude < 0.0001f)
				away = aircraft.transform.right;
			aircraft.RigidBody.AddForce((away.normalized + Vector3.up) * explosionForce * explosionFactor);
		}
		AddReplayEvent("fire");
	}

	/// <summary>
	/// Fire that looks and reads like a real one but does not destroy the engine.
	/// </summary>
	public void FakeFireEngine()
	{
		SetState(EngineState.Fired);
		m_fakeFire = true;
		PlayEffect(fireEffect, "fire");
		AddReplayEvent("fire");
	}

	/// <summary>
	/// Brings the engine back running at full efficiency, whatever happened to it.
	/// </summary>
	public void FakeRepairEngine()
	{
		Efficency = 1f;
		m_fakeFire = false;
		StopEffect(fireEffect);
		EngineSwitch = true;
		SetState(EngineState.Started);
		if (currentN1 < idleN1)
			currentN1 = idleN1;
	}

	public void SmokePuff()
	{
		PlayEffect(smokeEffect, "smoke");
		AddReplayEvent("smoke");
	}

	private void PlayEffect(ParticleSystem effect, string effectName)
	{
		m_effectName = effectName;
		if (effect != null)
			effect.Play();
	}

	private void StopEffect(ParticleSystem effect)
	{
		m_effectName = string.Empty;
		if (effect != null)
			effect.Stop();
	}

	private void AddReplayEvent(string replayEvent)
	{
		PendingReplayEvents = string.IsNullOrEmpty(PendingReplayEvents) ? replayEvent : PendingReplayEvents + ";" + replayEvent;
	}

	public override ObjectFrame RecordReplayFrame()
	{
		ObjectFrameEngine frame = NewReplayFrame<ObjectFrameEngine>();
		frame.state = m_state;
		frame.efficency = Efficency;
		frame.effectName = m_effectName;
		frame.noise = new EngineNoiseData() { volume = m_noise.volume, pitch = m_noise.pitch };
		frame.currentRotation = m_rotation;
		return frame;
	}

	public override void SetReplayFrame(ObjectFrame Frame)
	{
		ObjectFrameEngine frame = Frame as ObjectFrameEngine;
		if (frame == null)
		{
			base.SetReplayFrame(Frame);
			return;
		}

		m_state = frame.state;
		Efficency = frame.efficency;
		m_rotation = frame.currentRotation;
		if (fan != null)
			fan.localEulerAngles = new Vector3(fan.localEulerAngles.x, fan.localEulerAngles.y, m_rotation);
		if (frame.noise != null && engineAudio != null)
		{
			engineAudio.volume = frame.noise.volume;
			engineAudio.pitch = frame.noise.pitch;
		}

		// Effects are switched only when the recorded one differs from the current one.
		if (frame.effectName != m_effectName)
		{
			if (frame.effectName == "fire")
				PlayEffect(fireEffect, "fire");
			else if (frame.effectName == "smoke")
				PlayEffect(smokeEffect, "smoke");
			else
			{
				StopEffect(fireEffect);
				StopEffect(smokeEffect);
			}
		}
	}
}
