/*
 * Completes when the navigation distance crosses meterDistanceToReach, but only while the
 * navigation target is an airport; otherwise it never completes. The direction is either given to
 * the constructor or chosen in Init from whether the current distance is below the threshold. In
 * both cases the step waits for the distance to move past the threshold.
 */
using UnityEngine;

public class LevelStep_ReachAirportRunwayDistance : LevelStep
{
	private bool increaseToReach;

	private bool initOnCtor;

	private float meterDistanceToReach = 1000f;
	
	public LevelStep_ReachAirportRunwayDistance(TextMessageEntity _message, float _meterDistanceToReach) : this(_message, _meterDistanceToReach, null, null, null)
	{
	}
	
	public LevelStep_ReachAirportRunwayDistance(TextMessageEntity _message, float _meterDistanceToReach, bool _increaseToReach) : this(_message, _meterDistanceToReach, _increaseToReach, null, null, null)
	{
	}
	
	public LevelStep_ReachAirportRunwayDistance(TextMessageEntity _message, float _meterDistanceToReach, string _tutorialControlName, string _tutorialVerb, TextMessagePool _solicit) : base(_message, _tutorialControlName, _tutorialVerb, _solicit)
	{
		this.meterDistanceToReach = _meterDistanceToReach;
	}
	
	public LevelStep_ReachAirportRunwayDistance(TextMessageEntity _message, float _meterDistanceToReach, bool _increaseToReach, string _tutorialControlName, string _tutorialVerb, TextMessagePool _solicit) : base(_message, _tutorialControlName, _tutorialVerb, _solicit)
	{
		this.meterDistanceToReach = _meterDistanceToReach;
		this.increaseToReach = _increaseToReach;
		this.initOnCtor = true;
	}
	
	public override void Init()
	{
		base.Init();
		if (!this.initOnCtor)
		{
			// Example: distance 800 with threshold 1000 sets increaseToReach, so the step waits
			// for 1000 or more. Starting at 1500, it waits for 1000 or less.
			this.increaseToReach = (RW_NavigationManager.instance.NavigationState.Distance < this.meterDistanceToReach);
		}
	}
	
	public override bool isAccomplished()
	{
		if (RW_NavigationManager.instance.NavigationState.IsAirport)
		{
			if (this.increaseToReach)
			{
				return RW_NavigationManager.instance.NavigationState.Distance >= this.meterDistanceToReach;
			}
			return RW_NavigationManager.instance.NavigationState.Distance <= this.meterDistanceToReach;
		}
		return false;
	}
}
