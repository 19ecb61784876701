/// <summary>
/// Done once the aircraft is in a stall, the opposite of LevelStep_Stall which waits for the
/// recovery.
/// </summary>
public class LevelStep_WaitForStall : LevelStep
{
	public LevelStep_WaitForStall(TextMessageEntity _message)
		: base(_message)
	{
	}

	public override bool isAccomplished()
	{
		return Level.ActiveLevel.ActiveAircraft.Stallo;
	}
}
