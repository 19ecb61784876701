/*
 * Timed challenge that records the highest altitude reached before any stall and ends
 * challengeTimeLimit seconds after Init. A stall lasting past two seconds ends the game.
 */
using UnityEngine;

public class LevelStep_HighPoint : LevelStep_Challenge
{
	private float endTime;

	private float challengeTimeLimit;

	private bool stall;

	private float stallTime;

	public LevelStep_HighPoint(float _challengeTimeLimit)
	{
		this.challengeTimeLimit = _challengeTimeLimit;
	}
	
	public override void Init()
    {
		base.Init();
		this.endTime = Time.time + this.challengeTimeLimit;
	}
	
	public override void Update()
    {
		if (!this.stall && StateManager.ActiveStateManager.Altitude > this.Result)
        {
			this.Result = StateManager.ActiveStateManager.Altitude;
		}
		if (!this.stall && this.aircraft.Stallo)
        {
			this.stall = true;
			this.stallTime = Time.time;
		}
		// stall is never cleared once set, so from two seconds after the stall GameOver is called
		// on every later Update, and isAccomplished stays false.
		if (this.stall && Time.time > this.stallTime + 2f)
        {
			Level.ActiveLevel.GameOver(Localization.Get("challenge_failfor_stall"));
		}
		this.IsCompleted = (this.endTime <= Time.time);
		base.Update();
	}
	
	public override bool isAccomplished()
	{
		return this.IsCompleted && !this.stall;
	}
}
