using UnityEngine;

public class fps : MonoBehaviour
{
	#region Attributes

	private float updateInterval = 0.5f;
	
	private float accum = 0f; // FPS accumulated over the interval
	private float frames = 0f; // Frames drawn over the interval
	private float timeleft; // Left time for current interval
	private UILabel guiText;
	

	#endregion

	#region Initialization methods

	void Awake() 
	{
		// Only debug builds keep this object. Other builds destroy it on Awake.
		if(!Debug.isDebugBuild)
			Destroy(gameObject);

	}

	void Start()
	{
		guiText = GetComponent<UILabel>();
		// Disables itself when there is no UILabel, so Update never writes to a missing label.
		if (!guiText)
		{
			print("FramesPerSecond needs a UILabel component!");
			enabled = false;
			return;
		}
		timeleft = updateInterval;

	}

	#endregion
	
	#region Loop methods

	void Update()
	{

		timeleft -= Time.deltaTime;
		// Sums per-frame rates scaled by timeScale; the label shows their mean. For example, 30
		// frames of 0.0167 seconds show about 60.
		accum += Time.timeScale/Time.deltaTime;
		++frames;
		 
		// Interval ended - update GUI text and start new interval
		if( timeleft <= 0.0 )
		{								
			guiText.text = (accum / frames).ToString("f0") + "\n" + Screen.width + "x" + Screen.height;
			timeleft = updateInterval;
			accum = 0.0f;
			frames = 0f;
		}
	}
	#endregion

}
