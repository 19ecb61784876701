/*
 * Base class for missions that adds a fixed 500-second limit to the live level. Update adds up
 * frame time and calls MissionTimeOut once the limit is passed. Reaching a win or game-over
 * summary sets the same flag, so no timeout follows it. Camera touch interaction is turned off at
 * start and on resume, and a game over during a license exam reports the failing step to
 * analytics.
 */
using System;

using UnityEngine;

/// <summary>
/// Classe base delle missioni.
/// </summary>
public class Level_Mission  : Level_LiveBase
{
	private const float MissionLimitTime = 500f;
	private float timer;
	/// <summary>
	/// Set once the timeout fires or a summary is shown; stops MissionTimeOut from being called a
	/// second time.
	/// </summary>
	private bool timeOutTriggered;

	public override void StartMission()
	{
		base.StartMission();

		this.timer = 0f;
		CameraTouch.instance.InteractionEnabled = false;
	}

	/// <summary>
	/// Aggiorno il timer, se minore di MissionLimitTime
	/// </summary>
	protected override void Update()
	{
		base.Update();

		this.timer += Time.deltaTime;
		if (this.timer >= MissionLimitTime && !this.timeOutTriggered)
		{
			this.timeOutTriggered = true;
			this.MissionTimeOut();
		}
	}

	public override void SetResumed()
	{
		base.SetResumed();
		CameraTouch.instance.InteractionEnabled = false;
	}

	public override void ShowWinSummary()
	{
		this.timeOutTriggered = true;
		base.ShowWinSummary();
	}

	public override void ShowGameOverSummary()
	{
		this.timeOutTriggered = true;
		base.ShowGameOverSummary();
	}

	public override void GameOver(string Message)
	{
		base.GameOver(Message);

		if (RW_Main.Activity.ExamLicense != null)
		{
			string msgkey = "NO_STEP";
			if (CurrentStep != null)
			{
				string scName = CurrentStep.GetType().ToString();
				// Example: a failing LevelStep_ReachSpeed with message m045_msg_04 is reported as
				// LS_ReachSpeed_m045_msg_04; with no current step the key stays NO_STEP.
				scName = scName.Replace("LevelStep", "LS");
				string scName2 = CurrentStep.message != null ? CurrentStep.message.key : string.Empty;
				msgkey = "{0}_{1}".Format(scName, scName2);
			}
			RAnalytics.DesignEvents("HANGARDETAIL", "LicenseStep",
					RW_Main.Activity.ExamLicense.LicenseID, msgkey, GAEvents.PlayerLevel);
		}
	}
}
