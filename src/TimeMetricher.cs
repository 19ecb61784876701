/*
 * Logs real elapsed time for a named measurement: construction records and logs the start, each
 * Step logs and then resets the time since the last step, and End logs the total since
 * construction.
 */
using UnityEngine;

public class TimeMetricher
{
	#region Fields

	string name;
	float startTime;
	float lastStep;

	#endregion

	#region Constructor

	TimeMetricher(string s)
	{
		this.name = s;
		this.lastStep = this.startTime = Time.realtimeSinceStartup;

		Debug.Log(s + " - Start");
	}

	#endregion
	
	#region Methods

	void Step(string s)
	{
		Debug.Log(name + " - Step " + s + ":" + (Time.realtimeSinceStartup - this.lastStep));
		this.lastStep = Time.realtimeSinceStartup;
	}

	void End()
	{
		Debug.Log(this.name + " - End:" + (Time.realtimeSinceStartup - this.startTime));
	}

	#endregion
}
