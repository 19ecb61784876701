/*
 * Passes the current gate step when the aircraft's fuselage collider enters this trigger during
 * unpaused play.
 */
using UnityEngine;

public class Gate : MonoBehaviour
{
	void OnTriggerEnter(Collider other)
	{
		if(Master.GameState == eGameState.PLAYING && !Master.Paused && other.name == "FuseCollider" && other.gameObject.transform.parent != null && other.gameObject.transform.parent.GetComponent<Aircraft>() != null)
		{
			LevelStep_Gate gate = Level.ActiveLevel.CurrentStep as LevelStep_Gate;
			// Only this step's target gate counts; other gates are ignored.
			if(gate != null && this.gameObject == gate.TargetGO)
			{
				gate.Pass();
			}
		}
	}
}
