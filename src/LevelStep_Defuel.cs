using UnityEngine;

/// <summary>
/// This is a class in which the defuel state of a single <see cref="FuelManager.TankPosition"/> is reached.
/// </summary>
public class LevelStep_Defuel : LevelStep
{
    /// <summary>
    /// Completion allows this margin above targetLevel; e.g. a target of 0.25 completes once the
    /// tank ratio falls below 0.27.
    /// </summary>
    private float tollerance = 0.02f;

    private FuelManager.TankPosition tankPosition;
    private float targetLevel;

    private SingleControlManager tutorialControlDefuel;
    private bool tutorialStopped;
    /// <summary>
    /// Initializes a new instance of the <see cref="LevelStep_Defuel"/> class.
    /// </summary>
    /// <param name="_message">A key for the <see cref="LevelStep._message"/>.</param>
    /// <param name="_tankPosition">See <see cref="tankPosition"/></param>
    /// <param name="level">See <see cref="targetLevel"/></param>
    public LevelStep_Defuel(TextMessageEntity _message,FuelManager.TankPosition _tankPosition,float level)
        :base(_message)
    {
        tankPosition = _tankPosition;
        targetLevel = level;
        tutorialControlName = "4_FuelPanel";
        // Any position other than Left gets the right-tank verb.
        tutorialVerb = tankPosition == FuelManager.TankPosition.Left ? "click_defuelLeft" : "click_defuelRight";
    }

    /// <summary>
    /// Initialize this instance of the class.
    /// </summary>
    public override void Init()
    {
        base.Init();
        tutorialControlDefuel = getTutorialControl();
    }

    /// <summary>
    /// This method checks if the steps is accomplished.
    /// </summary>
    /// <returns> True if the step is accomplished. </returns>
    public override bool isAccomplished()
    {

        // Highlighting stops while the chosen tank is defueling and comes back when it stops. It
        // toggles at most once per call.
        if (!tutorialStopped && ((tankPosition == FuelManager.TankPosition.Left && InputManager.ActiveInputManager.isDefuelingLeft) ||
            (tankPosition == FuelManager.TankPosition.Right && InputManager.ActiveInputManager.isDefuelingRight)))
        {
            tutorialControlDefuel.StopEvidence();
            tutorialStopped = true;
        }
        else if (tutorialStopped && ((tankPosition == FuelManager.TankPosition.Left && !InputManager.ActiveInputManager.isDefuelingLeft) ||
            (tankPosition == FuelManager.TankPosition.Right && !InputManager.ActiveInputManager.isDefuelingRight)))
        {
            tutorialControlDefuel.Evidence(tutorialVerb);
            tutorialStopped = false;
        }

        // Completion depends only on the fuel ratio, not on whether defueling is still running.
        return Level.ActiveLevel.ActiveAircraft.fuelManager.getTankRatio(tankPosition) < targetLevel + tollerance;
    }
}
