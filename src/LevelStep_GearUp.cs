/// <summary>
/// Completes when the landing gear reports UP, always with a two-message localized solicit pool
/// spoken by Aux in exams and Pilot otherwise. The tutorial control is either caller-supplied or a
/// fixed default gear control. The first reading of TOUP stops the tutorial and hides the current
/// message.
/// </summary>
public class LevelStep_GearUp : LevelStep
{
    private bool tutorialStopped;


    public LevelStep_GearUp(TextMessageEntity me, string _tutorialControlName, string _tutorialVerb)
        : base(me, _tutorialControlName, _tutorialVerb)
    {
        TextMessageEntity.Character messageCharacter = RW_Main.Activity.isExam ? TextMessageEntity.Character.Aux : TextMessageEntity.Character.Pilot;
        solicitMessagesPool = new TextMessagePool(20f, TextMessageEntity.CreateLocalized("msg_mss_01_gear_sol_a", messageCharacter), TextMessageEntity.CreateLocalized("msg_mss_01_gear_sol_b", messageCharacter));
	}

    public LevelStep_GearUp(TextMessageEntity _message)
        : base(_message)
    {

        tutorialControlName = "0_Gear_And_AirBrakeBR";
        tutorialVerb = "gear";

        TextMessageEntity.Character messageCharacter = RW_Main.Activity.isExam ? TextMessageEntity.Character.Aux : TextMessageEntity.Character.Pilot;
        solicitMessagesPool = new TextMessagePool(20f, TextMessageEntity.CreateLocalized("msg_mss_01_gear_sol_a", messageCharacter), TextMessageEntity.CreateLocalized("msg_mss_01_gear_sol_b", messageCharacter));
	}

	
	public override bool isAccomplished()
	{
		// Unlike LevelStep_GearDown, the solicit pool is kept after the gear starts moving;
		// tutorialStopped limits this cleanup to one run.
		if (!tutorialStopped && Level.ActiveLevel.ActiveAircraft.LandingGearState == eGearState.TOUP)
		{
			base.StopTutorial();
			TextMessageEntity.Hide();
			tutorialStopped = true;
		}
		return Level.ActiveLevel.ActiveAircraft.LandingGearState == eGearState.UP;
	}
}
