/// <summary>
/// Completes once the aircraft is farther than a set distance from a target coordinate. While
/// sollecit is true and GUI_Compass_Target reports a heading that is not right for moving away, it
/// offers one of three localized heading messages through its own pool. The speaking character is
/// Aux in exams and Pilot otherwise.
/// </summary>
public class LevelStep_FlyFrom : LevelStep
{
    private float distance;
    private RW_Coordinate target;
    private TextMessagePool headingControl;
    private bool sollecit = true;

    public LevelStep_FlyFrom(TextMessageEntity _message, RW_Coordinate _target, float _distance, bool _sollecit)
        : base(_message)
    {
        this.message = _message;
        this.distance = _distance;
        this.target = _target;
        this.sollecit = _sollecit;
        
        tutorialControlName = null;
        tutorialVerb = null;

        solicitMessagesPool = null;

        TextMessageEntity.Character messageCharacter = RW_Main.Activity.isExam ? TextMessageEntity.Character.Aux : TextMessageEntity.Character.Pilot;
        this.headingControl = new TextMessagePool(20f, TextMessageEntity.CreateLocalized("msg_flyfrom_sol_a", messageCharacter), TextMessageEntity.CreateLocalized("msg_flyfrom_sol_b", messageCharacter), TextMessageEntity.CreateLocalized("msg_flyfrom_sol_c", messageCharacter)); 
    }
	
	public override bool isAccomplished()
	{
		// The RW_Coordinate subtraction gives a float distance, and the test is strictly greater,
		// so being exactly at distance does not finish the step.
		return (RW_WorldManager.instance.CurrentCoord - this.target) > this.distance;
	}

    public override void checkForOtherSolicitMessage()
    {
        if (sollecit && !GUI_Compass_Target.hasCorrectHeadingToEscape())
        {
            this.headingControl.ShowIfCan();
        }
    }
}
