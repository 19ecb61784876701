/// <summary>
/// Air-data sensors that can fail. Each name is also the key that DamagesManager.SetFailure
/// takes for that failure.
/// </summary>
public enum ASMotions
{
	sensorspeed,
	sensoraltitude,
}
