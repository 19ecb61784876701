/*
 * Parameter asset for the parking-completed behaviour: a serialized duration plus runtime-only
 * references to the smoothed camera, aircraft and door transform, along with the orbit height and
 * rotation speed. Init fills them after setting the base type name, id and camera, and
 * CreateInstance makes an instance and calls Init.
 */
using UnityEngine;


/**
 * Camera Behaviour parameters for the ParkingCompletedCameraBehaviour
 * */
[CreateAssetMenu(fileName = "ParkingCompletedCameraBehaviourParams", menuName = "Camera Behaviour Params/Parking Completed", order = 1)]
public class ParkingCompletedCameraBehaviourParams : CameraBehaviourParams
{
	#region Attributes

	[SerializeField]
	private float m_duration;

	private CameraSmooth m_cameraSmooth; 
	private Aircraft m_aircraft;
	/// <summary>
	/// Transform the camera orbits and looks at; its local x decides which side the orbit starts
	/// on.
	/// </summary>
	private Transform m_doorTarget;
	/// <summary>
	/// Added straight up in world space above the door, independent of the aircraft's tilt.
	/// </summary>
	private float m_cameraHeight;
	/// <summary>
	/// Degrees per second added to the orbit angle on each update.
	/// </summary>
	private float m_cameraRotationSpeed;

	#endregion

	#region Properties

	public float duration
	{
		get{ return m_duration; }
	}

	public CameraSmooth cameraSmooth
	{
		get{ return m_cameraSmooth; }
	}

	public Aircraft aircraft
	{
		get{ return m_aircraft; }
	}

	public Transform doorTarget
	{
		get{ return m_doorTarget; }
	}

	public float cameraHeight
	{
		get{ return m_cameraHeight; }
	}

	public float cameraRotationSpeed
	{
		get{ return m_cameraRotationSpeed; }
	}

	#endregion

	#region Constructors

	public void Init(string typeName, Camera camera, float duration, CameraSmooth cameraSmooth, Aircraft aircraft, Transform doorTarget, float cameraHeight, float cameraRotationSpeed)
	{
		Init(typeName, camera);
		m_duration = duration;
		m_cameraSmooth = cameraSmooth;
		m_aircraft = aircraft;
		m_doorTarget = doorTarget;
		m_cameraHeight = cameraHeight;
		m_cameraRotationSpeed = cameraRotationSpeed;
	}

	public static ParkingCompletedCameraBehaviourParams CreateInstance(string typeName, Camera camera, float duration, CameraSmooth cameraSmooth, Aircraft aircraft, Transform doorTarget, float cameraHeight, float cameraRotationSpeed)
	{
		var instance = CreateInstance<ParkingCompletedCameraBehaviourParams>();
		instance.Init(typeName, camera, duration, cameraSmooth, aircraft, doorTarget, cameraHeight, cameraRotationSpeed);
		return instance;
	}

	#endregion
}
