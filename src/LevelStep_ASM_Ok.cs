/*
 * Step that finishes once the aircraft reports ASM on and its damage manager does not flag the ASM
 * as currently damaged.
 */
using UnityEngine;

public class LevelStep_ASM_Ok : LevelStep {

	#region Constructors
	public LevelStep_ASM_Ok(TextMessageEntity _message) : base(_message) { }
	#endregion Inits
		
	public override bool isAccomplished()
	{
		return Level.ActiveLevel.ActiveAircraft.AsmOn && !Level.ActiveLevel.ActiveAircraft.damageManager.asm.isCurrentyDamaged;
	}
}
