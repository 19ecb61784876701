/*
 * A step that never reports completion and carries no message.
 */
using UnityEngine;

public class LevelStep_NeverEnd : LevelStep
{
    public LevelStep_NeverEnd()
        : base(null)
    {
    }
	
	public override bool isAccomplished()
	{
		return false;
	}
}
