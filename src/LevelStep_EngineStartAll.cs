using UnityEngine;

/// <summary>
/// This class specifies a step in which all engnes must be started.
/// </summary>
public class LevelStep_EngineStartAll : LevelStep
{
    /// <summary>
    /// Null when the three-argument constructor is told not to show the power alert; the check
    /// below then skips it.
    /// </summary>
    private TextMessagePool noPower;

    /// <summary>
    /// Initializes a new instance of the <see cref="LevelStep_EngineStartAll"/> class.
    /// </summary>
    /// <param name="_message">A key for the <see cref="LevelStep._message"/>.</param>
    public LevelStep_EngineStartAll(TextMessageEntity _message = null)
        :base(_message)
    {
        var chara = RW_Main.Activity.isExam ? TextMessageEntity.Character.BlackBox : TextMessageEntity.Character.CoPilot;
        
        noPower = new TextMessagePool(14, TextMessageEntity.CreateLocalized("msg_mss_01_enginestartall_power_a", chara),
                                        TextMessageEntity.CreateLocalized("msg_mss_01_enginestartall_power_b", chara));
        // The one-argument constructor always builds both pools.
        solicitMessagesPool = new TextMessagePool(14,TextMessageEntity.CreateLocalized("msg_mss_01_enginestartall_sol_a", chara),
                                                TextMessageEntity.CreateLocalized("msg_mss_01_enginestartall_sol_b", chara));
	}
    /// <summary>
    /// Initializes a new instance of the <see cref="LevelStep_EngineStartAll"/> class.
    /// </summary>
    /// <param name="_message">A key for the <see cref="LevelStep._message"/>.</param>
    /// <param name="showPowerAlert">Defines if the power alert message should be presented.</param>
    /// <param name="showSolicit">Defines if solicit messages pool should be presented.</param>
    public LevelStep_EngineStartAll(TextMessageEntity _message, bool showPowerAlert, bool showSolicit)
      : base(_message)
    {
        var chara = RW_Main.Activity.isExam ? TextMessageEntity.Character.BlackBox : TextMessageEntity.Character.CoPilot;

        // Each pool is built only when its flag is set.
        if (showPowerAlert) noPower = new TextMessagePool(14, TextMessageEntity.CreateLocalized("msg_mss_01_enginestartall_power_a", chara),
                                        TextMessageEntity.CreateLocalized("msg_mss_01_enginestartall_power_b", chara));
        if (showSolicit) solicitMessagesPool = new TextMessagePool(14, TextMessageEntity.CreateLocalized("msg_mss_01_enginestartall_sol_a", chara),
                                                TextMessageEntity.CreateLocalized("msg_mss_01_enginestartall_sol_b", chara));
    }

    /// <summary>
    /// This method check if step is completed.
    /// </summary>
    /// <returns> True if step is completed.False if step is uncompleted. </returns>
    public override bool isAccomplished()
    {
        bool result = true;
        // Completes only when every engine is Started and stops at the first that is not. With no
        // engines the step completes at once.
        foreach (Engine e in Level.ActiveLevel.ActiveAircraft.goEngineManager.engines)
        {
            if (e.CurrentEngineState != Engine.EngineState.Started)
            {
                result = false;
                break;
            }
        }
        return result;
    }

    /// <summary>
    /// This method checks if other solicit message must shown and shows it.
    /// The noPower message is displayed when the player try to start-engines with
    /// the throttle.
    /// </summary>
    public override void checkForOtherSolicitMessage()
    {
        // Any throttle above zero during this step triggers the power alert.
        if (noPower != null && (InputManager.ActiveInputManager.Potenza > 0.0f))
            noPower.ShowIfCan();
    }
}
