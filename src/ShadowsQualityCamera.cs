/*
 * Sets the global shadow distance to value before this camera culls.
 */
using UnityEngine;

public class ShadowsQualityCamera : MonoBehaviour 
{
	public float value = 60.0f;

	void OnPreCull()
	{
		if(!Master.Replay)
		{
			QualitySettings.shadowDistance = value;
		}	
		else
		{
			if(QualitySettings.shadowDistance != value)
				QualitySettings.shadowDistance = value;
		}
	}
}
