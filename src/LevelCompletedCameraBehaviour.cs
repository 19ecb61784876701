/*
 * On start it switches to the main view, disables camera smoothing and records the aircraft's
 * speed and heading; if the camera faces against that heading it is placed behind and above the
 * aircraft, looking at it. Each update moves the smoothing object along the recorded heading with
 * speed falling linearly to zero over the duration, then calls End.
 */
using UnityEngine;


/**
 * Camera Behaviour used for controlling the camera's behaviour after the level has been completed
 * */
public class LevelCompletedCameraBehaviour : CameraBehaviour
{
	#region Constants

	public static readonly string TypeName = "LEVEL_COMPLETED";
	public static readonly int TypeNameId = TypeName.GetHashCode();

	#endregion
	#region Attributes

	private LevelCompletedCameraBehaviourParams m_params;

	private float m_executionTime;

	private float m_startFollowSpeed;
	private Vector3 m_startFollowDirection;

	#endregion

	#region Constructors

	public LevelCompletedCameraBehaviour(string name) : base(name)
	{
		m_startAction = StartAction;
		m_updateAction = UpdateAction;
	}

	#endregion

	#region Public Methods

	public override string GetTypeName()
	{
		return TypeName;
	}

	public override int GetTypeId()
	{
		return TypeNameId;
	}

	public override CameraBehaviourParams GetParams()
	{
		return m_params;
	}

	public override void SetParams(CameraBehaviourParams cameraBehaviourParams)
	{
		var levelCompletedCameraBehaviourParams = cameraBehaviourParams as LevelCompletedCameraBehaviourParams;
		m_params = levelCompletedCameraBehaviourParams;
		m_state = States.READY_TO_START;
	}

	#endregion

	#region Private Methods

	private void StartAction()
	{
		m_executionTime = 0.0f;

		// Set Player to main view - in case it's not
		Master.CameraView = 0;

		m_params.cameraSmooth.enabled = false;

		m_startFollowSpeed = m_params.aircraft.Velocita;
		m_startFollowDirection = m_params.aircraft.transform.forward;

		// Make sure camera moves forward - not towards aircraft
		if (Vector3.Dot(m_startFollowDirection, m_params.camera.transform.forward) < 0.0f)
		{
			// The offset is built in the aircraft's own frame, CameraDistance back and
			// CameraHeight up, then rotated by the aircraft's rotation.
			m_params.camera.transform.position = m_params.        aircraft.transform.position         +
													m_params.aircraft.transform.rotation * (Vector3.back * m_params.aircraft.CameraDistance + Vector3.up * m_params.aircraft.CameraHeight);
			m_params.camera.transform.LookAt(m_params.aircraft.transform.position, m_params.aircraft.transform.up);
		}
	}

	private void UpdateAction()
	{
		if(m_executionTime < m_params.duration)
		{
			// E.g. start speed 40 and duration 2: at 1 second the speed is 20.
			float followSpeed = Mathf.Lerp(m_startFollowSpeed, 0f, Mathf.InverseLerp(0f, m_params.duration, m_executionTime));
			m_params.cameraSmooth.transform.position += m_startFollowDirection * followSpeed * Time.deltaTime;

			m_executionTime += Time.deltaTime;
		}
		else
		{
			// Called on the first update after the duration; with no stop action set, a later Stop
			// only changes the state and raises OnStop.
			End();
		}
	}

	#endregion
}
