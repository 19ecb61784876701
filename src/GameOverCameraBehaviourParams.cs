/*
 * Parameter asset for the game-over behaviour. Animation duration, fade duration and the
 * time-scale curve are serialized and editable in the asset, while the smoothed camera, aircraft
 * and both effect components are scene references held only at runtime. CreateInstance builds an
 * instance in code and fills every field through Init, which also sets the base type name, id and
 * camera.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "GameOverCameraBehaviourParams", menuName = "Camera Behaviour Params/Game Over")]
public class GameOverCameraBehaviourParams : CameraBehaviourParams
{
	#region Attributes

	[SerializeField]
	private float m_cameraAnimationDuration;
	[SerializeField]
	private float m_fadeDuration;
	/// <summary>
	/// Sampled with progress from 0 to 1; each value read becomes Time.timeScale.
	/// </summary>
	[SerializeField]
	private AnimationCurve m_timeScaleAnimationCurve;

	/// <summary>
	/// Not serialized, so an asset loaded from disk has these unset until Init or the setters
	/// assign them.
	/// </summary>
	private CameraSmooth m_cameraSmooth; 
	private Aircraft m_aircraft;
	private FadeCameraEffect m_fadeCameraEffect;
	private GameOverCameraEffect m_gameOverCameraEffect;

	#endregion

	#region Properties

	public float cameraAnimationDuration
	{
		get { return m_cameraAnimationDuration; }
		set { m_cameraAnimationDuration = value; }
	}

	public float fadeDuration
	{
		get { return m_fadeDuration; }
		set { m_fadeDuration = value; }
	}

	public AnimationCurve timeScaleAnimationCurve
	{
		get { return m_timeScaleAnimationCurve; }
		set { m_timeScaleAnimationCurve = value; }
	}

	public CameraSmooth cameraSmooth
	{
		get{ return m_cameraSmooth; }
		set{ m_cameraSmooth = value; }
	}

	public Aircraft aircraft
	{
		get{ return m_aircraft; }
		set{ m_aircraft = value; }
	}

	public FadeCameraEffect fadeCameraEffect
	{
		get{ return m_fadeCameraEffect; }
		set{ m_fadeCameraEffect = value; }
	}

	public GameOverCameraEffect gameOverCameraEffect
	{
		get{ return m_gameOverCameraEffect; }
		set{ m_gameOverCameraEffect = value; }
	}

	#endregion

	#region Constructors

	public void Init(string typeName, Camera camera, float cameraAnimationDuration, float fadeDuration, AnimationCurve timeScaleAnimationCurve, CameraSmooth cameraSmooth, Aircraft aircraft, FadeCameraEffect fadeCameraEffect, GameOverCameraEffect gameOverCameraEffect)
	{
		// Calls the base class's two-argument Init, a different overload, to set type name, id and
		// camera first.
		Init(typeName, camera);
		m_cameraAnimationDuration = cameraAnimationDuration;
		m_fadeDuration = fadeDuration;
		m_timeScaleAnimationCurve = timeScaleAnimationCurve;
		m_cameraSmooth = cameraSmooth;
		m_aircraft = aircraft;
		m_fadeCameraEffect = fadeCameraEffect;
		m_gameOverCameraEffect = gameOverCameraEffect;
	}

	public static GameOverCameraBehaviourParams CreateInstance(string typeName, Camera camera, float cameraAnimationDuration, float fadeDuration, AnimationCurve timeScaleAnimationCurve, CameraSmooth cameraSmooth, Aircraft aircraft, FadeCameraEffect fadeCameraEffect, GameOverCameraEffect gameOverCameraEffect)
	{
		// ScriptableObjects are made with CreateInstance rather than a constructor; this calls the
		// generic ScriptableObject version, distinct from this method by its type argument and
		// parameters.
		var instance = CreateInstance<GameOverCameraBehaviourParams>();
		instance.Init(typeName, camera, cameraAnimationDuration, fadeDuration, timeScaleAnimationCurve, cameraSmooth, aircraft, fadeCameraEffect, gameOverCameraEffect);
		return instance;
	}

	#endregion
}
