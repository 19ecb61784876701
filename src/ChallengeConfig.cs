/// <summary>
/// Setup of one challenge type: the activity it is flown as and the minutes from the flight's
/// arrival at which the challenge activity expires.
/// </summary>
public class ChallengeConfig
{
	public ChallengeConfig(RW_FlightActivityType _activityType, double _minuteOffset)
	{
		activityType = _activityType;
		minuteOffset = _minuteOffset;
	}

	public RW_FlightActivityType activityType { get; private set; }

	public double minuteOffset { get; private set; }
}
