/*
 * Holds the altitude captured at Init for a set duration and publishes it as the navigation
 * target. When the duration runs out, it clears that target and completes. Meanwhile, time spent
 * beyond maxAltitudeDelta drains a five-second allowance, and emptying that allowance ends the
 * game.
 */
using UnityEngine;

public class LevelStep_MaintainAltitude : LevelStep
{
	private float maxAltitudeDelta;

	private float targetAltitude;

	private bool increaseToReach;

	private float timeLeft;

	private float delta;

    public LevelStep_MaintainAltitude(TextMessageEntity _message, float _maxAltitudeDelta, float _duration):this(_message, _maxAltitudeDelta, _duration, null)
	{
		this.maxAltitudeDelta = _maxAltitudeDelta;
		this.timeLeft = _duration;
	}

    private float timeKO = 5f;

    public LevelStep_MaintainAltitude(TextMessageEntity _message, float _maxAltitudeDelta, float _duration, TextMessagePool messagePool)
        : base(_message, messagePool, null, null)
    {
        this.maxAltitudeDelta = _maxAltitudeDelta;
        this.timeLeft = _duration;
    }
	
	public override void Init()
	{
		base.Init();
		this.targetAltitude = StateManager.ActiveStateManager.Altitude;
		RW_NavigationManager.instance.customAltitudeTarget = true;
		RW_NavigationManager.instance.NavigationState.targetAltitude = this.targetAltitude;
	}

    public override bool isAccomplished()
    {
        this.timeLeft -= Time.deltaTime;
        // The duration is checked before the altitude, so the final call completes even if the
        // aircraft is out of range.
        if (this.timeLeft < 0f)
        {
            RW_NavigationManager.instance.customAltitudeTarget = false;
            RW_NavigationManager.instance.NavigationState.targetAltitude = 0f;
            return true;
        }
        this.delta = Mathf.Abs(StateManager.ActiveStateManager.Altitude - this.targetAltitude);
        if (delta > this.maxAltitudeDelta)
        {
            // timeKO is never refilled, so out-of-range spells add up: three seconds off, back in
            // range, then just over two more seconds off ends the game.
            this.timeKO -= Time.deltaTime;
            if (this.timeKO < 0f)
            {
                Level.ActiveLevel.GameOver(Localization.Get("mission_fail_altitudeleft"));
            }
        }
        return false;
    }
}
