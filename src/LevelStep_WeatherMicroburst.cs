using System.Collections;
using UnityEngine;

/// <summary>
/// Starts a microburst when the step starts and lets the script go on at once: for the given
/// number of cycles a downdraft pushes the aircraft down, with a short pause after each, in storm
/// turbulence. The aircraft's turbulence goes back to the current weather's afterwards.
/// </summary>
public class LevelStep_WeatherMicroburst : LevelStep
{
	// Downdraft acceleration in m/s², how long each downdraft lasts and the pause after it, in
	// seconds.
	private const float DOWNDRAFT = 6f;
	private const float DOWNDRAFT_DURATION = 4f;
	private const float CYCLE_PAUSE = 2f;
	// WeatherManager template of storm turbulence.
	private const int STORM_TURBULENCE_TEMPLATE = 1;

	private int cycles;

	public LevelStep_WeatherMicroburst(TextMessageEntity _message, int _cycles)
		: base(_message)
	{
		cycles = _cycles;
	}

	public override void Init()
	{
		base.Init();
		Level.ActiveLevel.StartCoroutine(Microburst(Level.ActiveLevel.ActiveAircraft));
	}

	private IEnumerator Microburst(Aircraft aircraft)
	{
		if (aircraft.weatherManager != null)
			aircraft.weatherManager.initFromWheaterTemplate(STORM_TURBULENCE_TEMPLATE);

		for (int i = 0; i < cycles; i++)
		{
			float end = Time.time + DOWNDRAFT_DURATION;
			while (Time.time < end)
			{
				if (aircraft == null)
					yield break;
				if (!Master.Replay && !Master.Paused && aircraft.RigidBody != null)
					aircraft.RigidBody.AddForce(Vector3.down * DOWNDRAFT, ForceMode.Acceleration);
				yield return null;
			}
			yield return new WaitForSeconds(CYCLE_PAUSE);
		}

		if (aircraft != null && aircraft.weatherManager != null && RW_WeatherSet.instance != null && RW_WeatherSet.instance.currentWeather != null)
			aircraft.weatherManager.initFromWheaterTemplate(RW_WeatherSet.instance.currentWeather.WeatherTemplate);
	}
}
