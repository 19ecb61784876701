using UnityEngine;

/// <summary>
/// This class specifies a step, in which landing is peformed.
/// </summary>
/// <example>
///         private LevelStep_ELLandingStopTutorial step;
///
///         step = new LevelStep_ELLandingStopTutorial(TextMessageEntity.CreateNull(), "Airbase");
///
///         LevelSceneManager.ActiveLevel.StepsManager.Add(step);
/// </example>
public class LevelStep_ELLandingStopTutorial : LevelStep
{
    private string target;
    private bool isStepAccomplished;

    public LevelStep_ELLandingStopTutorial(TextMessageEntity me, string _target)
        :this(me, _target, null, null, null)
    {

    }

    /// <summary>
    /// Defaults the highlight to the brake control with the verb "brake".
    /// </summary>
    public LevelStep_ELLandingStopTutorial(TextMessageEntity me, string _target, TextMessagePool solicit)
        : this(me, _target, "0_Gear_And_AirBrakeBR", "brake",solicit)
    {
        
    }

    public LevelStep_ELLandingStopTutorial(TextMessageEntity me, string _target, string tutorialTarget, string tutorialVerb, TextMessagePool solicit)
        :base(me, tutorialTarget, tutorialVerb, solicit) 
    {
        target = _target;
    }


    /// <summary>
    /// This method checks if the steps is accomplished.
    /// </summary>
    /// <returns> True if the step is accomplished. </returns>
    public override bool isAccomplished()
    {
        if (!isStepAccomplished)
        {
            // Needs ATTERRATOFERMO, not just touchdown, so a rolling aircraft does not complete
            // the step. Once the step is accomplished, later state changes do not reopen it.
            isStepAccomplished = Level.ActiveLevel.ActiveAircraft.Stato == eAereoState.ATTERRATOFERMO &&
                                  Level.ActiveLevel.ActiveAircraft.AtterratoIn.Equals(this.target);
        }

        return isStepAccomplished;
    }
}
