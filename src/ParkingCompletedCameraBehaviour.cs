/*
 * On start it sets view 0, disables camera smoothing and places the camera beside the door at the
 * aircraft's camera distance and the configured height, looking at the door. Each update turns
 * that offset around the vertical axis by a growing angle. End is never called, so the orbit runs
 * until the behaviour is stopped.
 */
using UnityEngine;


/**
 * Camera Behaviour used for orbiting the camera around the aircraft door after parking has been completed
 * */
public class ParkingCompletedCameraBehaviour : CameraBehaviour
{
	#region Constants

	public static readonly string TypeName = "PARKING_COMPLETED";
	public static readonly int TypeNameId = TypeName.GetHashCode();

	#endregion
	#region Attributes

	private ParkingCompletedCameraBehaviourParams m_params;

	private float m_rotation;

	private Transform m_doorTransform;

	private Vector3 m_doorForward;

	#endregion

	#region Constructors

	public ParkingCompletedCameraBehaviour(string name) : base(name)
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
		var parkingCompletedCameraBehaviourParams = cameraBehaviourParams as ParkingCompletedCameraBehaviourParams;
		m_params = parkingCompletedCameraBehaviourParams;
		m_state = States.READY_TO_START;
	}

	#endregion

	#region Private Methods

	private void StartAction()
	{
		m_rotation = 0;

		Level.ActiveLevel.SetView (0);

		m_params.cameraSmooth.enabled = false;

		m_doorTransform = m_params.doorTarget;

		// The sign of the door's local x picks the side, e.g. a door at local x -1.2 puts the
		// camera out on the aircraft's left; Mathf.Sign returns 1 for 0.
		m_doorForward = m_params.aircraft.transform.rotation * Vector3.right * Mathf.Sign (m_doorTransform.localPosition.x);

		m_params.camera.transform.position = m_doorTransform.position + m_doorForward * m_params.aircraft.CameraDistance + Vector3.up * m_params.cameraHeight;
		m_params.camera.transform.LookAt(m_doorTransform.position, Vector3.up);
	}

	private void UpdateAction()
	{
		// The angle is in degrees, e.g. a speed of 30 completes one orbit in 12 seconds.
		m_rotation += m_params.cameraRotationSpeed * Time.deltaTime;

		// Only the horizontal offset is rotated and the height is added afterwards, so the camera
		// circles at a constant height.
		m_params.camera.transform.position = m_doorTransform.position + Quaternion.Euler(0, m_rotation, 0) * m_doorForward * m_params.aircraft.CameraDistance + Vector3.up * m_params.cameraHeight;
		m_params.camera.transform.LookAt(m_doorTransform.position, Vector3.up);
	}

	#endregion
}
