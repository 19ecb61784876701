/*
 * Models one timed step of a level script. Init stamps the start time and works out when the
 * step's delays and message should be over. Update is then polled until isAccomplished holds,
 * after which Stop runs and the active level moves to its next step. Subclasses override
 * isAccomplished with their own completion test and checkForOtherSolicitMessage to add reminders;
 * the base test just waits for the computed finish time. Stop undoes the time-scale pause that
 * Init may set, so it must run after Init.
 */
using UnityEngine;

public class LevelStep
{
	public int levelPhaseID;

	#region STEP CONTENT INFO
	public float delayFromStart;

	public string audioClipName;
	public float delayFromAudioClip;

	public TextMessageEntity message;
	public TextMessagePool solicitMessagesPool;

	public bool pauseWithDarkBGOnExecute;

	public string tutorialControlName = string.Empty;
	public string tutorialVerb = string.Empty;
	#endregion

	#region STEP RUNTIME INFO
	//set by manager on init (when step is forwarded)
	public float initTime = float.MaxValue;
	public float soundAndTextFinishTime;
	private bool messageDisplayed;
	private SingleControlManager tutorialControl;
	#endregion

	#region Constructors
	/// <summary>
	/// Leaves tutorialControlName and tutorialVerb as empty strings; the other constructors set
	/// them to null, and the IsNullOrEmpty checks below treat both the same.
	/// </summary>
	public LevelStep() { }

	public LevelStep(TextMessageEntity _message)
	{
		message = _message;
		tutorialControlName = null;
		tutorialVerb = null;
		solicitMessagesPool = null;
	}

	public LevelStep(TextMessageEntity _message, string _tutorialControlName, string _tutorialVerb)
	{
		message = _message;
		tutorialControlName = _tutorialControlName;
		tutorialVerb = _tutorialVerb;
		solicitMessagesPool = null;
	}

	public LevelStep(TextMessageEntity _message, string _tutorialControlName, string _tutorialVerb, TextMessagePool _solicitMessagesPool)
	{
		message = _message;
		tutorialControlName = _tutorialControlName;
		tutorialVerb = _tutorialVerb;
		solicitMessagesPool = _solicitMessagesPool;
	}

	/// <summary>
	/// Same as the previous constructor, with the pool given before the tutorial names.
	/// </summary>
	public LevelStep(TextMessageEntity _message, TextMessagePool _solicitMessagesPool, string _tutorialControlName, string _tutorialVerb)
	{
		message = _message;
		tutorialControlName = _tutorialControlName;
		tutorialVerb = _tutorialVerb;
		solicitMessagesPool = _solicitMessagesPool;
	}
	#endregion

	#region Inits
	public virtual void Init()
	{
		initTime = Time.time;
		// Example: initTime 10, delayFromStart 1, delayFromAudioClip 2 and a 4.8-second message
		// give a finish time of 17.8.
		soundAndTextFinishTime = this.initTime + this.delayFromStart + this.delayFromAudioClip;
		if(message != null)
			soundAndTextFinishTime = soundAndTextFinishTime + message.duration;

		Manager.instance.ShowDarkBGPause(pauseWithDarkBGOnExecute);
		if (pauseWithDarkBGOnExecute)
		{
			// Saves the current scale so Stop restores it rather than assuming 1.
			timescaleBeforePause = Time.timeScale;
			Time.timeScale = 0;
		}
	}

	private float timescaleBeforePause = 1f;
	#endregion

	public virtual void Update()
	{
		if (isAccomplished())
		{
			this.Stop();
			Level.ActiveLevel.NextStep();
		}
		else
		{
			if (Time.time > soundAndTextFinishTime)
			{
				// The first reminder waits an extra minSecondsBetweenMessage past the finish time;
				// the pool spaces the later ones itself.
				if (solicitMessagesPool != null &&
				    Time.time > soundAndTextFinishTime + solicitMessagesPool.minSecondsBetweenMessage)
				{
					solicitMessagesPool.ShowIfCan();
				}
				checkForOtherSolicitMessage();
			}
		}
	}

	public virtual void checkForOtherSolicitMessage() { }

	public virtual void Stop()
	{
		// Restore timescale
		if (pauseWithDarkBGOnExecute)
		{
			Time.timeScale = timescaleBeforePause;
		}
		StopTutorial();
	}

	protected virtual void StopTutorial()
	{
		if (!string.IsNullOrEmpty(tutorialVerb))
			getTutorialControl().StopEvidence();
	}

	public virtual void DisplayStartMessage()
	{
		Level.ActiveLevel.StartDisplayCurrentstepMessage(delayFromStart, audioClipName, delayFromAudioClip, message, getTutorialControl(), tutorialVerb);
	}
	
	public virtual void skipIfCan()
	{
		// Drops the message duration from the finish time, so the base completion test passes half
		// a second after the two delays.
		this.soundAndTextFinishTime = this.initTime + this.delayFromStart + this.delayFromAudioClip + .5f;	//do not close instantaneously
	}
	
	public virtual bool isAccomplished()
	{
		return Time.time > this.soundAndTextFinishTime;
	}
	
	protected SingleControlManager getTutorialControl()
	{
		// Cached once found; when no control name is set the lookup returns null and is repeated
		// on each call.
		if (this.tutorialControl == null)
		{
			this.tutorialControl = retriveTutorialControl();
		}
		
		return this.tutorialControl;
	}
	
	public virtual SingleControlManager retriveTutorialControl()
	{
		if (!string.IsNullOrEmpty(this.tutorialControlName))
		{
			return Manager.instance.getControl(this.tutorialControlName);
		}
		
		return null;
	}
}
