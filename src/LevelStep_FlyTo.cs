/// <summary>
/// Completes once the aircraft comes closer than a set distance to a target coordinate. Until then,
/// whenever GUI_Compass_Target reports a wrong heading, it offers one of three localized heading
/// messages through its own pool. The speaking character is Aux in exams and Pilot otherwise.
/// </summary>
public class LevelStep_FlyTo : LevelStep
{
	private float distance;
	private RW_Coordinate target;
    private TextMessagePool headingControl;

    public LevelStep_FlyTo(TextMessageEntity _message, RW_Coordinate _target, float _distance)
        : base(_message)
    {
        this.message = _message;
        this.distance = _distance;
        this.target = _target;

        tutorialControlName = null;
        tutorialVerb = null;

        // The base solicit pool is cleared, and heading reminders come from headingControl
        // instead.
        solicitMessagesPool = null;

        TextMessageEntity.Character messageCharacter = RW_Main.Activity.isExam ? TextMessageEntity.Character.Aux : TextMessageEntity.Character.Pilot;
        this.headingControl = new TextMessagePool(20f, TextMessageEntity.CreateLocalized("msg_flyto_sol_a", messageCharacter), TextMessageEntity.CreateLocalized("msg_flyto_sol_b", messageCharacter), TextMessageEntity.CreateLocalized("msg_flyto_sol_c", messageCharacter)); 
    }
	
	public override bool isAccomplished()
	{
		return (RW_WorldManager.instance.CurrentCoord - this.target) < this.distance;
	}

    public override void checkForOtherSolicitMessage()
    {
        if (!GUI_Compass_Target.hasCorrectHeading())
        {
            this.headingControl.ShowIfCan();
        }
    }
}
