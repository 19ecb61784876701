/// <summary>
/// This class specifies a step in which flap must be down, greater then <paramref name="_minimumFlapAperture"/>.
/// </summary>
public class LevelStep_FlapsDown : LevelStep
{
    /// <summary>
    /// When true, reaching INVOLO completes the step even with the flaps at or below the minimum.
    /// </summary>
    private bool onlyForTakeOff;
    private float minimumFlapAperture;

    /// <summary>
    /// Initializes a new instance of the <see cref="LevelStep_FlapsDown"/> class.
    /// </summary>
    /// <param name="_message">A key for the <see cref="LevelStep._message"/>.</param>
    /// <param name="_minimumFlapAperture">See <see cref="minimumFlapAperture"/></param>
    /// <param name="_onlyForTakeOff">See <see cref="onlyForTakeOff"/></param>
    /// <param name="_tutorialControlName"> See <see cref="LevelStep.tutorialControlName"/></param>
    /// <param name="_tutorialVerb">See <see cref="LevelStep.tutorialVerb"/></param>
    /// <param name="_solicitMessagesPool">See <see cref="LevelStep.solicitMessagesPool"/></param>
    public LevelStep_FlapsDown(TextMessageEntity _message, float _minimumFlapAperture, bool _onlyForTakeOff, string _tutorialControlName, string _tutorialVerb = "down", TextMessagePool _solicitMessagesPool = null)
		:base(_message, _tutorialControlName, _tutorialVerb, _solicitMessagesPool) 
	{
        onlyForTakeOff = _onlyForTakeOff;
        minimumFlapAperture = _minimumFlapAperture;
	}

    /// <summary>
    /// This method check if step is completed.
    /// </summary>
    /// <returns> True if step is completed.False if step is uncompleted. </returns>
    public override bool isAccomplished()
    {
        // Strictly greater than minimumFlapAperture, measured on the aircraft's flaps rather than
        // the input.
        return Level.ActiveLevel.ActiveAircraft.Flaps > minimumFlapAperture || (onlyForTakeOff && Level.ActiveLevel.ActiveAircraft.Stato == eAereoState.INVOLO);
    }
}
