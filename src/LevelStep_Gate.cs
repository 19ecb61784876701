/*
 * A step that finishes only after something calls Pass, and nothing here ever resets it.
 */
using UnityEngine;

public class LevelStep_Gate : LevelStep
{
	public GameObject TargetGO;
	private bool Accomplished;

	public LevelStep_Gate()
	{
	}
	
	public void Pass()
	{
		this.Accomplished = true;
	}
	
	public override bool isAccomplished()
	{
		return this.Accomplished;
	}
}
