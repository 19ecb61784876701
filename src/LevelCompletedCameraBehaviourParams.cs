/*
 * Parameter asset for the level-completed behaviour: a serialized duration plus runtime-only
 * references to the smoothed camera and aircraft, all read-only through properties. Init fills
 * them, and CreateInstance makes an instance and calls Init.
 */
using UnityEngine;


/**
 * Camera Behaviour parameters for the LevelCompletedCameraBehaviour
 * */
[CreateAssetMenu(fileName = "LevelCompletedCameraBehaviourParams", menuName = "Camera Behaviour Params/Level Completed", order = 2)]
public class LevelCompletedCameraBehaviourParams : CameraBehaviourParams
{
	#region Attributes

	[SerializeField]
	private float m_duration;

	/// <summary>
	/// Not serialized and without setters, so only Init assigns them.
	/// </summary>
	private CameraSmooth m_cameraSmooth; 
	private Aircraft m_aircraft;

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

	#endregion

	#region Constructors

	public void Init(string typeName, Camera camera, float duration, CameraSmooth cameraSmooth, Aircraft aircraft)
	{
		// Sets the base type name, id and camera before the fields of this class.
		Init(typeName, camera);
		m_duration = duration;
		m_cameraSmooth = cameraSmooth;
		m_aircraft = aircraft;
	}

	public static LevelCompletedCameraBehaviourParams CreateInstance(string typeName, Camera camera, float duration, CameraSmooth cameraSmooth, Aircraft aircraft)
	{
		var instance = CreateInstance<LevelCompletedCameraBehaviourParams>();
		instance.Init(typeName, camera, duration, cameraSmooth, aircraft);
		return instance;
	}

	#endregion
}
