/// <summary>
/// Completes when the gear damage is no longer current. If tryingIsEnought is set, it also
/// completes as soon as the landing gear state reads UNLOCK. The two constructors differ only in
/// whether tutorial control, verb and solicit pool are passed to the base.
/// </summary>
public class LevelStep_GearRepair : LevelStep
{
	private bool tryingIsEnought;

	public LevelStep_GearRepair(TextMessageEntity _message, bool _tryingIsEnought, string _tutorialControlName, string _tutorialVerb, TextMessagePool _solicitMessagesPool) : base(_message, _tutorialControlName, _tutorialVerb, _solicitMessagesPool)
	{
		this.tryingIsEnought = _tryingIsEnought;
	}

    public LevelStep_GearRepair(TextMessageEntity _message, bool _tryingIsEnought)
        : base(_message)
	{
		this.tryingIsEnought = _tryingIsEnought;
	}

    public override bool isAccomplished()
    {
        return (this.tryingIsEnought && Level.ActiveLevel.ActiveAircraft.LandingGearState == eGearState.UNLOCK) || !Level.ActiveLevel.ActiveAircraft.damageManager.gear.isCurrentyDamaged;
    }
}
