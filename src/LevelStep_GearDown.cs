public class LevelStep_GearDown : LevelStep
{
    private bool tutorialStopped;

    /// <summary>
    /// Defaults to the panel-0 gear control. Use the other overload for other panels.
    /// </summary>
    public LevelStep_GearDown(TextMessageEntity _message, bool _solicitMessages = true)
        : base(_message)
    {
        tutorialControlName = "0_Gear_And_AirBrakeBR";
        tutorialVerb = "gear";

        TextMessageEntity.Character messageCharacter = RW_Main.Activity.isExam ? TextMessageEntity.Character.Aux : TextMessageEntity.Character.Pilot;
        if (_solicitMessages)
        {
            solicitMessagesPool = new TextMessagePool(20f, TextMessageEntity.CreateLocalized("msg_geardown_sol_a", messageCharacter), TextMessageEntity.CreateLocalized("msg_geardown_sol_b", messageCharacter));
        }
    }

    public LevelStep_GearDown(TextMessageEntity _message, string _tutorialControlName, string _tutorialVerb = "click0", bool _solicitMessages = true)
        : base(_message)
    {
        tutorialControlName = _tutorialControlName;
        tutorialVerb = _tutorialVerb;

        TextMessageEntity.Character messageCharacter = RW_Main.Activity.isExam ? TextMessageEntity.Character.Aux : TextMessageEntity.Character.Pilot;
        if (_solicitMessages)
        {
            solicitMessagesPool = new TextMessagePool(20f, TextMessageEntity.CreateLocalized("msg_geardown_sol_a", messageCharacter), TextMessageEntity.CreateLocalized("msg_geardown_sol_b", messageCharacter));
        }
    }

	
	public override bool isAccomplished()
	{
		// Runs once, on the first check where the gear is moving down. It stops the hint, hides
		// the message and drops the reminders, so none of them show during the transit.
		if (!tutorialStopped && Level.ActiveLevel.ActiveAircraft.LandingGearState == eGearState.TODOWN)
		{
			base.StopTutorial();
			TextMessageEntity.Hide();
			tutorialStopped = true;
			solicitMessagesPool = null;
		}
		return Level.ActiveLevel.ActiveAircraft.LandingGearState == eGearState.DOWN;
	}
}
