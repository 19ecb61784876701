/*
 * Timed challenge that keeps the top speed seen while the aircraft is not in Stallo and completes
 * once the time limit counted from Init has passed.
 */
using UnityEngine;

public class LevelStep_HighSpeed : LevelStep_Challenge
{
	private float challengeTimeLimit;

	private float stallTime;

	private float endTime;

	public LevelStep_HighSpeed(float _challengeTimeLimit)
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
		// Speed while in Stallo is left out of the record, but it does not fail the challenge.
		if (!this.aircraft.Stallo && StateManager.ActiveStateManager.Speed > this.Result)
        {
			this.Result = StateManager.ActiveStateManager.Speed;
		}
		this.IsCompleted = (this.endTime <= Time.time);
		base.Update();
	}
	
	public override bool isAccomplished()
	{
		return this.IsCompleted;
	}
}
