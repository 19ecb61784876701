/*
 * Counts down a mission time limit on a label, refreshed through the UpdateEvery base while the
 * active level's timer is enabled. Assigning missionTime restarts the countdown; when it runs out,
 * the level's MissionTimeOut is called and the timer hides itself.
 */
using UnityEngine;
using System;

public class MissionTimer : UpdateEveryBase {

	private float _missionTime;
	public float missionTime
	{
		get
		{
			return _missionTime;
		}
		set
		{
			// Re-enables the component and clears the red warning colour and sound left over from
			// a previous countdown.
			_missionTime = value;
			this.enabled=true;
			timeLabel.GetComponent<AudioSource>().Pause();
			timeLabel.color = Color.white;
			startTime = Time.time;
		}
	}

	public UILabel timeLabel;
	private float startTime;

	protected override void UpdateEvery ()
	{
		base.UpdateEvery ();
		if (Level.ActiveLevel.timerEnabled)
		{
			formatTime();
		}
	}

	int getResidualTime()
	{
		// Two seconds are taken off and the cast truncates toward zero: with 120 seconds set and
		// 30 elapsed it gives 88, shown as 01:28.
		return (int)(missionTime-(Time.time-startTime+2));
	}

	protected virtual void formatTime()
	{
		int time = getResidualTime();
		if(time<0)
		{
			time = 0;
			Level.ActiveLevel.MissionTimeOut();
			this.enabled=false;
			gameObject.SetActive(false);
		}
		int minutes = time/60;
		int seconds = (time%60);
		string sMin = string.Format("{0:00}:{1:00}", minutes, seconds);

		if (!sMin.Equals(timeLabel.text))
		{
			timeLabel.text = sMin;
			// The warning sound and red colour trigger only when the shown text changes, so about
			// once per second below 10.
			if (time < 10)
			{
				timeLabel.GetComponent<AudioSource>().Play();
				timeLabel.color = Color.red;
			}
		}
	}
}
