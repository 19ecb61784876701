/*
 * Game-over camera: on start it records the aircraft's speed and heading and starts the game-over
 * effect. Each update glides the smoothed camera along that heading while slowing down and sets
 * Time.timeScale from a curve over the animation duration. After the duration it starts one
 * fade-out and ends when the fade reports completion; Stop disables both effects.
 */
using UnityEngine;

public class GameOverCameraBehaviour : CameraBehaviour
{
	#region Constants

	public static readonly string TypeName = "GAME_OVER";
	public static readonly int TypeNameId = TypeName.GetHashCode();

	#endregion
	#region Attributes

	private GameOverCameraBehaviourParams m_params;

	private float m_executionTime;

	private float m_startFollowSpeed;
	private Vector3 m_startFollowDirection;
	/// <summary>
	/// Keeps the fade-out and its End subscription from being started again on every update after
	/// the duration.
	/// </summary>
	private bool fadeStarted;

	#endregion

	#region Constructors

	public GameOverCameraBehaviour(string name) : base(name)
	{
		m_startAction = StartAction;
		m_updateAction = UpdateAction;
		m_stopAction = StopAction;
	}

	#endregion

	#region Public Methods

	public override string GetTypeName(){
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
		var gameOverCameraBehaviourParams = cameraBehaviourParams as GameOverCameraBehaviourParams;
		m_params = gameOverCameraBehaviourParams;
		m_state = States.READY_TO_START;
	}

	#endregion

	#region Private Methods

	private void StartAction()
	{
		m_executionTime = 0.0f;
		fadeStarted = false;

		// Speed and heading are captured once, so later aircraft motion does not steer the glide.
		m_startFollowSpeed = m_params.aircraft.Velocita;
		m_startFollowDirection = m_params.aircraft.transform.forward;

		m_params.gameOverCameraEffect.StartEffect(m_params.cameraAnimationDuration);
	}

	private void UpdateAction()
	{
		if(m_executionTime < m_params.cameraAnimationDuration)
		{
			float xzTravelDistance = 200f;

			// finalSpeed holds a time: 200 divided by the start speed, e.g. speed 50 gives 4
			// seconds over which followSpeed falls linearly from 50 to 0, staying 0 afterwards
			// since InverseLerp clamps.
			float finalSpeed = xzTravelDistance / m_startFollowSpeed;

			float followSpeed = Mathf.Lerp(m_startFollowSpeed, 0f, Mathf.InverseLerp(0f, finalSpeed, m_executionTime));
			m_params.cameraSmooth.transform.position += m_startFollowDirection * followSpeed * Time.deltaTime;

			// Adjust Y-axis movement - so camera doesn't stop too quickly and clip into terrain or object
			if (m_startFollowDirection.y < 0f)
				m_params.cameraSmooth.transform.position = new Vector3(
					m_params.cameraSmooth.transform.position.x,
					Mathf.Max (m_params.cameraSmooth.transform.position.y, 
						m_params.aircraft.transform.position.y + m_params.aircraft.HeightFromTerrainAtStart),
					m_params.cameraSmooth.transform.position.z);

			// Progress through the animation, clamped to 0 to 1, selects the curve value that
			// becomes the global time scale; halfway through reads the curve at 0.5.
			Time.timeScale = m_params.timeScaleAnimationCurve.Evaluate(Mathf.Clamp01(m_executionTime / m_params.cameraAnimationDuration));
			m_executionTime += Time.deltaTime;
		}
		else if(!fadeStarted)
		{
			// End is called by the fade effect's completion event, so the state becomes ENDED only
			// after the fade-out finishes.
			m_params.fadeCameraEffect.onFadeOutEnded += End;
			m_params.fadeCameraEffect.FadeOut(m_params.fadeDuration);
			fadeStarted = true;
		}
	}

	private void StopAction()
	{
		// Also turns the effects off when the behaviour is stopped partway through.
		m_params.gameOverCameraEffect.enabled = false;
		m_params.fadeCameraEffect.enabled = false;
	}

	#endregion
}
