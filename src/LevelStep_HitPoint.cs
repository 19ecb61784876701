/*
 * Challenge scoring how far the midpoint of the two wheels lies from the target object along the
 * target's own Z axis. The value keeps updating until Stato first reads ATERRA, then freezes and
 * raises OnResultSettled. The step completes at ATTERRATOFERMO.
 */
using UnityEngine;

public class LevelStep_HitPoint : LevelStep_Challenge
{
	private bool alreadyTouch;
	
	private GameObject m_targetHitPoint;
	
	public LevelStep_HitPoint()
	{
	
	}

	public override void Init()
	{
		base.Init();
		this.m_targetHitPoint = ChallengerObjectTarget.instance.gameObject;
	}

	public override void Update()
	{
		if (!this.alreadyTouch)
		{
			// Example: wheels at local z -10 and -14 give a midpoint of -12, and the absolute
			// value makes Result 12.
			Vector3 position = (this.aircraft.goWheelLeft.transform.position + this.aircraft.goWheelRight.transform.position) / 2f;
			Vector3 localPoint = this.m_targetHitPoint.transform.InverseTransformPoint(position);
			float distanceAlongZ = Mathf.Abs(localPoint.z);
			this.Result = distanceAlongZ;
			if (this.aircraft.Stato == eAereoState.ATERRA)
			{
				this.alreadyTouch = true;
				this.OnResultSettled.InvokeSafe();
			}
		}
		this.IsCompleted = (this.aircraft.Stato == eAereoState.ATTERRATOFERMO);
		base.Update();
	}
	
	public override bool isAccomplished()
	{
		return this.IsCompleted;
	}
}
