using UnityEngine;
using UnityEngine.UI;

#pragma warning disable 0649
/// <summary>
/// The replay screen after a flight: plays and pauses the recorded flight, switches between the
/// replay cameras (the camera's name shows in CameraTitle), and goes back to the debriefing. When
/// the recording reaches its end, the replay level calls RecStop and the replay waits, paused.
/// </summary>
public class ReplayContent : UIContent
{
	[SerializeField] private UIBaseButton m_playPauseButton;
	[SerializeField] private UIBaseButton m_nextCameraButton;
	[SerializeField] private UIBaseButton m_closeButton;
	[SerializeField] private GameObject m_playIcon;
	[SerializeField] private GameObject m_pauseIcon;
	[SerializeField] private GameObject m_recIndicator;
	[SerializeField] private Text m_cameraTitle;

	private const string DEBRIEFING_CONTENT = "MissionEndContent";

	/// <summary>
	/// Name of the camera the replay is seen from.
	/// </summary>
	public Text CameraTitle
	{
		get { return m_cameraTitle; }
	}

	public override void ContentDidLoad()
	{
		m_playPauseButton.Init(OnPlayPauseClick);
		m_nextCameraButton.Init(OnNextCameraClick);
		m_closeButton.Init(OnCloseClick);
	}

	protected override void ContentWillAppear()
	{
		// The replay plays from where the debriefing left it.
		if (Level.ActiveLevel != null)
		{
			Level.ActiveLevel.StartReplay();
		}
		SetPlaying(true);
	}

	/// <summary>
	/// The recording has reached its end: the replay waits, paused, at its start.
	/// </summary>
	public void RecStop()
	{
		if (Level.ActiveLevel != null)
		{
			Level.ActiveLevel.StopReplay();
		}
		SetPlaying(false);
	}

	public override bool ContentBackNavigation()
	{
		OnCloseClick();
		return true;
	}

	private void OnPlayPauseClick()
	{
		if (Level.ActiveLevel == null)
		{
			return;
		}
		Level.ActiveLevel.PlayPauseReplay();
		SetPlaying(Time.timeScale > 0f);
	}

	private void OnNextCameraClick()
	{
		if (Level.ActiveLevel != null)
		{
			Level.ActiveLevel.NextReplayCamera();
		}
	}

	private void OnCloseClick()
	{
		Hide();
		UIContent debriefing = uiManager.GetContentByName(DEBRIEFING_CONTENT);
		if (debriefing != null)
		{
			debriefing.Show();
		}
	}

	private void SetPlaying(bool playing)
	{
		m_playIcon.SetActive(!playing);
		m_pauseIcon.SetActive(playing);
		m_recIndicator.SetActive(playing);
	}
}
#pragma warning restore 0649
