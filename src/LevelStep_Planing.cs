/*
 * Timed challenge whose result is the distance flown since its first Update, and it ends once the
 * time limit counted from Init has passed.
 */
using UnityEngine;

public class LevelStep_Planing : LevelStep_Challenge
{
	private float endTime;

	private float challengeTimeLimit;
	
	private bool started;

	public LevelStep_Planing(float _challengeTimeLimit)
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
		if (!this.started)
        {
			// The shared distance counter is zeroed on the first Update rather than in Init, so
			// distance flown before that update is not counted.
			StateManager.ActiveStateManager.distanceFlied = 0f;
			this.Result = -1f;
			this.started = true;
		}
		if (this.started)
        {
			this.Result = StateManager.ActiveStateManager.distanceFlied;
		}
		this.IsCompleted = (this.endTime <= Time.time);
		base.Update();
	}
	
	public override bool isAccomplished()
	{
		return this.started && this.IsCompleted;
	}
}
