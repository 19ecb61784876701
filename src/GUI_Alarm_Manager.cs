using UnityEngine;

/// <summary>
/// Cockpit master alarm. Every frame it checks the aircraft for each alarm: stall, speed close to
/// the stall, and the failures of flaps, air brake and thrust reversers found when the pilot
/// operates them. The master light is on while any alarm is, and the alarm sound plays while
/// alarmMusicEnabled allows it.
/// </summary>
public class GUI_Alarm_Manager : MonoBehaviour
{
	public const int ALR_STALL = 0;
	public const int ALR_LOWSPEED = 1;
	public const int ALR_FLAPS = 2;
	public const int ALR_AIRBRAKE = 3;
	public const int ALR_INVERSOR = 4;
	private const int ALARM_COUNT = 5;

	public static GUI_Alarm_Manager instance;

	public AudioSource alarmAudio;

	[System.NonSerialized]
	public bool isAlarmOn;
	[System.NonSerialized]
	public bool alarmMusicEnabled = true;

	private bool[] m_alarms = new bool[ALARM_COUNT];

	void Awake()
	{
		instance = this;
	}

	void OnDestroy()
	{
		if (instance == this)
			instance = null;
	}

	public bool isInAlarm(int alarm)
	{
		return alarm >= 0 && alarm < ALARM_COUNT && m_alarms[alarm];
	}

	void Update()
	{
		Aircraft aircraft = Level.ActiveLevel != null ? Level.ActiveLevel.ActiveAircraft : null;
		if (aircraft == null || Master.Replay)
		{
			SetAll(false);
		}
		else
		{
			InputManager input = InputManager.ActiveInputManager;
			bool flying = aircraft.Stato == eAereoState.INVOLO;
			m_alarms[ALR_STALL] = aircraft.Stallo;
			m_alarms[ALR_LOWSPEED] = flying && !aircraft.Stallo && aircraft.Velocita < aircraft.GetNearToStallSpeed();
			m_alarms[ALR_FLAPS] = aircraft.damageManager.flaps.isCurrentyDamaged && input != null && input.Flaps > 0f;
			m_alarms[ALR_AIRBRAKE] = aircraft.damageManager.airBrake.isCurrentyDamaged && input != null && input.Airbrake > 0f;
			m_alarms[ALR_INVERSOR] = aircraft.damageManager.inversor.isCurrentyDamaged && input != null && input.Inversori > 0f;
		}

		bool on = false;
		for (int i = 0; i < ALARM_COUNT; i++)
			on |= m_alarms[i];
		isAlarmOn = on;

		if (alarmAudio != null)
		{
			bool play = isAlarmOn && alarmMusicEnabled;
			if (play && !alarmAudio.isPlaying)
				alarmAudio.Play();
			else if (!play && alarmAudio.isPlaying)
				alarmAudio.Stop();
		}
	}

	private void SetAll(bool value)
	{
		for (int i = 0; i < ALARM_COUNT; i++)
			m_alarms[i] = value;
	}
}
