using UnityEngine;

/// <summary>
/// This class defines a step of landing.
/// </summary>
public class LevelStep_ELLandingAirbaseTutorial : LevelStep
{
    private string target;
    private bool isStepAccomplished;

    TextMessagePool tooSpeed, lowSpeed, tooAlt, lowAlt, tooVSpeed, noILS, inLine;

    /// <summary>
    /// Initializes a new instance of the <see cref="LevelStep_ELLandingAirbaseTutorial"/> class.
    /// </summary>
    /// <param name="me">The message to be presented to the player.</param>
    /// <param name="_target">The taget of the landing, the id of the runaway.</param>
	public LevelStep_ELLandingAirbaseTutorial(TextMessageEntity me, string _target)
        : this(me, _target, !RW_Main.Activity.isExam)
    {

    }

    /// <summary>
    /// Overwritten by the constructor; the short constructor turns hints off in exams.
    /// </summary>
    private bool correctionHintsSollecit = true;

    /// <summary>
    /// Initializes a new instance of the <see cref="LevelStep_ELLandingAirbaseTutorial"/> class.
    /// </summary>
    /// <param name="me">The message to be presented to the player.</param>
    /// <param name="_target">The taget of the landing, the id of the runaway.</param>
    /// <param name="_correctionHintsSollecit">Defines if the correction hints are shown.</param>
    public LevelStep_ELLandingAirbaseTutorial(TextMessageEntity me, string _target, bool _correctionHintsSollecit)
		:base(me) 
	{
		target = _target;

        correctionHintsSollecit = _correctionHintsSollecit;

        // initialize the solicit message once
        TextMessageEntity.Character chara = RW_Main.Activity.isExam ? TextMessageEntity.Character.BlackBox : TextMessageEntity.Character.CoPilot;

        tooSpeed = new TextMessagePool(15, TextMessageEntity.CreateLocalized("msg_mss_00_landing_sol_toospeed", chara));
        lowSpeed = new TextMessagePool(15, TextMessageEntity.CreateLocalized("msg_mss_00_landing_sol_lowspeed", chara));
        tooAlt = new TextMessagePool(15, TextMessageEntity.CreateLocalized("msg_mss_00_landing_sol_tooalt", chara));
        lowAlt = new TextMessagePool(15, TextMessageEntity.CreateLocalized("msg_mss_00_landing_sol_lowalt", chara));
        tooVSpeed = new TextMessagePool(25, TextMessageEntity.CreateLocalized("msg_mss_00_landing_sol_toovspeed", chara),
                                                TextMessageEntity.CreateLocalized("msg_mss_00_landing_sol_toovspeed_a", chara));
        noILS = new TextMessagePool(35, TextMessageEntity.CreateLocalized("msg_mss_00_landing_sol_noILS", chara));
        inLine = new TextMessagePool(35, TextMessageEntity.CreateLocalized("msg_mss_00_landing_sol_ok", chara));
    }

    /// <summary>
    /// This method checks if the steps is accomplished.
    /// </summary>
    /// <returns> True if the step is accomplished. </returns>
    public override bool isAccomplished()
    {
        if (!isStepAccomplished)
        {
            // Latched: once the aircraft has touched down at the target, the step stays
            // accomplished even if it leaves the ground again.
            isStepAccomplished = (Level.ActiveLevel.ActiveAircraft.Stato == eAereoState.ATERRA ||
                                  Level.ActiveLevel.ActiveAircraft.Stato == eAereoState.ATTERRATO) &&
                                  Level.ActiveLevel.ActiveAircraft.AtterratoIn == this.target;
        }
        return isStepAccomplished;
    }

    /// <summary>
    /// This method check if other solicit message must shown and shows it.
    /// </summary>
    public override void checkForOtherSolicitMessage()
    {
        if (correctionHintsSollecit)
        {
            RW_NavigationState ns = RW_NavigationManager.instance.NavigationState;
            // Hints go in priority order, speed before altitude, and at most one of them is shown
            // per call. When the aircraft is aligned but out of range, or has no selected target,
            // no positional hint is given.
            if (StateManager.ActiveStateManager.missionTargetSelected && ns.isInRange && ns.isAlignedForLanding)
            {
                // A positive difference means slower than the target; e.g. target 70 at speed 45
                // gives 25 > 20, which shows the low-speed hint.
                if ((ns.targetSpeed - StateManager.ActiveStateManager.Speed) > 20)
                    lowSpeed.ShowIfCan();
                else if ((ns.targetSpeed - StateManager.ActiveStateManager.Speed) < -20)
                    tooSpeed.ShowIfCan();
                else if ((ns.targetAltitude - StateManager.ActiveStateManager.Altitude) > 150) ////  the aircraft is BELOW the target
                    lowAlt.ShowIfCan();
                else if ((ns.targetAltitude - StateManager.ActiveStateManager.Altitude) < -150) //// the aircraft is ABOVE the target
                    tooAlt.ShowIfCan();
                else inLine.ShowIfCan();
            }
            else if (!ns.isAlignedForLanding) noILS.ShowIfCan();
            // Checked outside the alignment tests, so a steep descent is flagged even when the
            // aircraft is not aligned. The threshold is -100 / 3.28084, about -30.48 in
            // VerticalSpeed's units.
            if (StateManager.ActiveStateManager.VerticalSpeed < -100 / 3.28084f)
            {
                tooVSpeed.ShowIfCan();
            }
        }
    }
}
