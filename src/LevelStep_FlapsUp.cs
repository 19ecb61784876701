/// <summary>
/// This class specifies a step in which the flap must be up, not greater than 0.001.
/// </summary>
public class LevelStep_FlapsUp : LevelStep
{
    public LevelStep_FlapsUp(TextMessageEntity _message, string _tutorialControlName, string _tutorialVerb)
        : base(_message, _tutorialControlName, _tutorialVerb) 
	{

	}

    public LevelStep_FlapsUp(TextMessageEntity _message, string _tutorialControlName, string _tutorialVerb, TextMessagePool _solicitMessagesPool)
        : base(_message, _tutorialControlName, _tutorialVerb, _solicitMessagesPool)
    {

    }

    /// <summary>
    /// This method check if step is completed.
    /// </summary>
    /// <returns> True if step is completed.False if step is uncompleted. </returns>
    public override bool isAccomplished()
    {
        // A small margin instead of exact zero, so float residue still counts as retracted. It
        // reads the aircraft's flaps, not the input.
        return Level.ActiveLevel.ActiveAircraft.Flaps <= 0.001f;
    }
}
