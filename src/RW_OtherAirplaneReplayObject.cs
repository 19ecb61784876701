/*
 * Records and replays another airplane's position, model attitude and gear state, turning off its
 * live movement and collisions during playback.
 */
using UnityEngine;

public class RW_OtherAirplaneReplayObject : ReplayObject
{
	private GameObject airplaneModel;
	private GameObject airplaneGears;
	private GameObject airplaneShadow;

	/// <summary>
	/// Caches the model, gear and shadow objects from the RW_OtherAirplane on the same GameObject.
	/// </summary>
	protected override void Start()
	{
		base.Start();

		RW_OtherAirplane airplaneScript = GetComponent<RW_OtherAirplane>();
		airplaneModel = airplaneScript.AirplaneModel;
		airplaneShadow = airplaneScript.AirplaneShadow;
		airplaneGears = airplaneScript.AirplaneGears;
	}

	public override void SetReplayFrame(ObjectFrame Frame)
	{
		RW_OtherAirplaneObjectFrame flightFrame = Frame as RW_OtherAirplaneObjectFrame;

		if (!gameObject.activeSelf)
			gameObject.SetActive(true);

		// The root faces opposite the stored model yaw, since the model sits turned 180 degrees
		// inside it; the gear flag also drives the shadow.
		transform.eulerAngles = new Vector3(0f, flightFrame.EulerAngles.y + 180f, 0f);
		transform.position = flightFrame.Position;

		airplaneModel.transform.eulerAngles = flightFrame.EulerAngles;
		airplaneGears.SetActive(flightFrame.gear);
		airplaneShadow.SetActive(flightFrame.gear);
	}

	/// <summary>
	/// Disables the simulation script, agent and colliders so only replay frames move the airplane,
	/// then applies this first frame.
	/// </summary>
	public override void InitReplay(ObjectFrame Frame)
	{
		RW_OtherAirplane airplaneScript = GetComponent<RW_OtherAirplane>();
		if (airplaneScript != null)
			airplaneScript.enabled = false;

		AircraftAgent aircraftAgent = GetComponent<AircraftAgent>();
		aircraftAgent.BkCollider.SetActive(false);
		aircraftAgent.FwCollider.SetActive(false);
		aircraftAgent.enabled = false;

		GetComponent<BoxCollider>().enabled = false;

		airplaneModel.SetActive(true);

		RW_OtherAirplaneObjectFrame flightFrame = Frame as RW_OtherAirplaneObjectFrame;

		transform.eulerAngles = new Vector3(0f, flightFrame.EulerAngles.y + 180f, 0f);
		transform.position = flightFrame.Position;

		airplaneModel.transform.eulerAngles = flightFrame.EulerAngles;
		airplaneGears.SetActive(flightFrame.gear);
		airplaneShadow.SetActive(flightFrame.gear);
	}

	public override ObjectFrame RecordReplayFrame()
	{
		RW_OtherAirplaneObjectFrame RecordedFrame = new RW_OtherAirplaneObjectFrame();

		// Gear state is read from the gear object's own active flag.
		RecordedFrame.gear = airplaneGears.activeSelf;
		RecordedFrame.Position = transform.position;
		RecordedFrame.EulerAngles = airplaneModel.transform.eulerAngles;
		RecordedFrame.Events = PendingReplayEvents;
		// Clear events after recording them, so they aren't recorded twice
		PendingReplayEvents = string.Empty;

		return RecordedFrame;
	}
}
