/*
 * Requires the autopilot values selected by the flags to stay as they were at Init for a set
 * duration. isAccomplished counts the duration down and completes when it runs out. Before that,
 * any call where a selected altitude, heading or speed value differs from its snapshot drains a
 * five-second allowance, and emptying that allowance ends the game.
 */
using UnityEngine;

public class LevelStep_MaintainAutopilot : LevelStep
{
	private bool autoPilot_ALT;

	private bool autoPilot_HDG;

	private bool autoPilot_SPD;
	
	private float autoPilot_ALT_Value;
	
	private float autoPilot_HDG_Value;

	private float autoPilot_SPD_Value;

    private float timeLeft;

    /// <summary>
    /// The shorter constructor passes a null message pool.
    /// </summary>
    public LevelStep_MaintainAutopilot(TextMessageEntity _message, bool _autoPilot_ALT, bool _autoPilot_HDG, bool _autoPilot_SPD, float _duration):this(_message, _autoPilot_ALT, _autoPilot_HDG, _autoPilot_SPD, _duration, null)
    {
    }

    private float timeKO = 5f;

    public LevelStep_MaintainAutopilot(TextMessageEntity _message, bool _autoPilot_ALT, bool _autoPilot_HDG, bool _autoPilot_SPD, float _duration, TextMessagePool messagePool)
        : base(_message, messagePool, null, null)
    {
        this.autoPilot_ALT = _autoPilot_ALT;
        this.autoPilot_HDG = _autoPilot_HDG;
        this.autoPilot_SPD = _autoPilot_SPD;
        this.timeLeft = _duration;
    }
	
	public override void Init()
	{
		base.Init();
		this.autoPilot_ALT_Value = InputManager.ActiveInputManager.autoPilot_ALT_Value;
		this.autoPilot_HDG_Value = InputManager.ActiveInputManager.autoPilot_HDG_Value;
        this.autoPilot_SPD_Value = InputManager.ActiveInputManager.autoPilot_SPD_Value;
	}

    public override bool isAccomplished()
    {
        this.timeLeft -= Time.deltaTime;
        if (this.timeLeft < 0f)
        {
            return true;
        }
 
        // A false flag skips its comparison, so with all three flags false the values are never
        // checked and the step just waits out the duration.
        bool applied = true;
        if (this.autoPilot_ALT && autoPilot_ALT_Value != InputManager.ActiveInputManager.autoPilot_ALT_Value)
        {
            applied = false;
        }
        if (this.autoPilot_HDG && autoPilot_HDG_Value != InputManager.ActiveInputManager.autoPilot_HDG_Value)
        {
            applied = false;
        }
        if (this.autoPilot_SPD && autoPilot_SPD_Value != InputManager.ActiveInputManager.autoPilot_SPD_Value)
        {
            applied = false;
        }

        if (!applied)
        {
            // The allowance shrinks by Time.deltaTime per call and is never restored, so a value
            // that is changed and later put back still uses up part of it.
            this.timeKO -= Time.deltaTime;
            if (this.timeKO < 0f)
            {
                Level.ActiveLevel.GameOver(Localization.Get("mission_fail_altitudeleft"));
            }
        }


        return false;
    }
}
