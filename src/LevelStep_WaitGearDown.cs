/// <summary>
/// Silent wait, with no message, hint or reminder, until the landing gear is fully down.
/// </summary>
public class LevelStep_WaitGearDown : LevelStep
{
	public LevelStep_WaitGearDown()
		: base(null)
	{
	}

	public override bool isAccomplished()
	{
		return Level.ActiveLevel.ActiveAircraft.LandingGearState == eGearState.DOWN;
	}
}
