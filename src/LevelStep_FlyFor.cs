using UnityEngine;

/// <summary>
/// This class defines a step in which the airplane must fly until it reaches
/// a defined time.
/// </summary>
public class LevelStep_FlyFor : LevelStep
{
	Level_Live level;
    // it flyies for 5 minutes = 5 * 60
    float timetofly = 5f * 60f;

    /// <summary>
    /// Initializes a new instance of the <see cref="LevelStep_FlyFor"/> class.
    /// </summary>
    /// <param name="_message">A key for the <see cref="LevelStep._message"/>.</param>
    /// <param name="_timetofly">The time to fly in seconds, 0 to wait for the flight path to be accomplished.</param>
    public LevelStep_FlyFor(TextMessageEntity _message, float _timetofly)
        :base(_message)
    {
        this.message = _message;
        this.tutorialControlName = null;
        this.tutorialVerb = null;
        this.solicitMessagesPool = null;
        // Overrides the five-minute default. A value of 0 switches to waiting for the flight-path
        // ribbon.
        this.timetofly = _timetofly;
    }


    /// <summary>
    /// Initialize this instance of the class.
    /// </summary>
    public override void Init()
    {
        base.Init();
        // this is the way but only works if we are in RW Mode.
        level = Level.ActiveLevel as Level_Live;
    }

    /// <summary>
    /// This method checks if the steps is accomplished.
    /// </summary>
    /// <returns> True if the step is accomplished. </returns>
    public override bool isAccomplished()
    {
        if (timetofly == 0f)
        {
            // Needs the active level to be a Level_Live, as cast in Init.
            return level.flightPathRibbon.accomplished;
        }
        else
        {
            // The countdown runs on every check, on the ground too. Completion needs INVOLO,
            // Velocita above 50 and the countdown below zero, all at the same time.
            timetofly -= Time.deltaTime;
            if (Level.ActiveLevel.ActiveAircraft.Stato == eAereoState.INVOLO && Level.ActiveLevel.ActiveAircraft.Velocita > 50 && timetofly < 0f)
            	{
                	return true;
            	}
        }
        return false;
    }
}
