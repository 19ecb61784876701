/*
 * Fades a UIPanel's alpha linearly over timeToFade seconds of real time, out by default or in when
 * inverse is set. StartFade resets alpha and the clock, and Update then drives the fade until it
 * ends, when it can send a message to another object.
 */
using UnityEngine;

public class PanelSimpleFade : MonoBehaviour
{
    public bool inverse = false;
    UIPanel panel;
    public bool autoStart = true;
    public float timeToFade = 1f;

	bool started;

	// Use this for initialization
	void Awake ()
	{
		panel = GetComponent<UIPanel>();
        // An inverse panel starts invisible and inactive, so it waits to be enabled before fading
        // in.
        panel.alpha = inverse?0:1;
        if (inverse)
        {
            gameObject.SetActive(false);
        }
	}

	void OnEnable ()
	{
		if (autoStart)
		    StartFade();
	}

	void Start()
	{
		if (autoStart)
			StartFade();
	}

	public void StartFade()
	{
		panel.alpha = inverse?0:1;
		started = true;
		startTime = Time.realtimeSinceStartup;
   		}

    public GameObject AtEndTargetObject;
    public string AtEndTargetMessage;

    float startTime = 0;
	// Update is called once per frame
	void Update () {

	    if (!started) return;

		// Elapsed real time over the duration, clamped to 0..1, so with timeToFade 2 and 1s
		// elapsed val is 0.5; the clamp lets val hit exactly 1 for the end check.
		float val = Mathf.Clamp01((Time.realtimeSinceStartup - startTime) / timeToFade);
	    panel.alpha = inverse?val:1f - val;
	    if (val == 1)
	    {
	        if (AtEndTargetObject != null && !string.IsNullOrEmpty(AtEndTargetMessage))
	        {
	            AtEndTargetObject.SendMessage(AtEndTargetMessage, SendMessageOptions.DontRequireReceiver);
	        }
	        started = false;
	      }
	}
}
