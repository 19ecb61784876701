/*
 * Keeps this trigger collider, a child of an AircraftAgent, turned toward the agent's targetDir
 * each frame, and calls StopTaxi on the agent when something enters it ahead. Awake finds the
 * parent agent and sets targetDir to the agent's forward direction, so Update has a direction from
 * the first frame. OnTriggerEnter runs its checks in order, and the first match returns: another
 * agent, a Collisione, another collider of this type, an object named BkCollider, or an object
 * tagged Radar.
 */
using UnityEngine;

public class AircraftAgentFwCollider : MonoBehaviour
{
	[System.NonSerialized]
	public AircraftAgent agent;
	
	void Awake()
	{
		this.agent = GetComponentInParent<AircraftAgent> ();
		this.agent.targetDir = this.agent.transform.forward;
	}
	
	void Update()
	{
		transform.rotation = Quaternion.LookRotation (this.agent.targetDir);
	}
	
	void OnTriggerEnter(Collider other)
	{
		AircraftAgent other_agent = other.gameObject.GetComponent<AircraftAgent> ();
		if (other_agent != null && other_agent != agent) {
			agent.StopTaxi ();
			return;
		}
	
		Collisione otherCollision = other.GetComponent<Collisione> ();
		if (otherCollision != null) {
			agent.StopTaxi ();
			return;
		}

		AircraftAgentFwCollider other_fw_collider_agent = other.gameObject.GetComponent<AircraftAgentFwCollider> ();
		if (other_fw_collider_agent != null) {
			//Solo uno stoppa lo Stop è una condizione di agent NON agent collider, ed all'interno l'agent1 ferma se stesso e l'agent2 continua
			if (agent.gameObject.GetInstanceID () < other_fw_collider_agent.agent.gameObject.GetInstanceID ()) {
				agent.StopTaxi ();
			}
			return;
		}
	
		if (other.name == "BkCollider") {
			agent.StopTaxi ();
			return;
		}
	
		if (other.tag == "Radar") {
			Aircraft a = other.GetComponentInParent<Aircraft> ();
			if (a != null) {
				// A Radar FwCollider whose aircraft lies behind this agent gives a negative dot
				// product with the agent's forward, so it is ignored. Every other Radar contact
				// stops the agent.
				if (other.name == "FwCollider") {
					Vector3 otherRelativePos = a.transform.position - agent.transform.position;
					float outPut = Vector3.Dot (otherRelativePos, agent.transform.forward);
					if (outPut < 0f) {
						return;
					}
				}
			}

			agent.StopTaxi ();
			return;
		}
	}
}
