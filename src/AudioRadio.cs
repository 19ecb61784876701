/*
 * Plays radio voice clips from Resources "Audio/" on this object's AudioSource and lowers the
 * separate chatter source, commAudioSource, to 0.1 while a clip plays. One further message can
 * wait in SecondaryMessage. When the current clip ends, Update plays that message; with none
 * waiting, it restores the chatter volume and disables the component, so Update stops. After
 * StartRadioComm, the Master pause event pauses and resumes the chatter. All volumes are zero when
 * AudioRadioEnabled is off.
 */
using UnityEngine;
using System;

public class AudioRadio : MonoBehaviour
{
	public float commAudioSourceVolume = 0.3f;
	public AudioSource commAudioSource;

	private bool commAudioSourcePlaying;
	private AudioSource audioSource;

	private EventHandler pauseChangedHandler;

	[System.NonSerialized]
	public string SecondaryMessage = string.Empty;
	private string[] OkMessages = new string[]{"ok1", "ok2", "ok3", "ok4"};

	/// <summary>
	/// Creating the delegate once means the same instance is removed and added; Awake removes it
	/// before adding so it is never subscribed twice.
	/// </summary>
	private AudioRadio()
	{
		pauseChangedHandler = new EventHandler(OnPausedChanged);
	}

	void Awake()
	{
		Master.PausedChanged -= pauseChangedHandler;
		Master.PausedChanged += pauseChangedHandler;
	}

	void OnDestroy()
	{
		Master.PausedChanged -= pauseChangedHandler;
	}

	protected virtual void OnPausedChanged(object sender, EventArgs e)
	{
		if (!commAudioSourcePlaying)
		{
			return;
		}
		if (Master.Paused)
		{
			commAudioSource.Pause();
		}
		else
		{
			commAudioSource.UnPause();
		}
	}
	
	public void StartRadioComm()
	{
		commAudioSource.volume = BackgroundMusicManager.AudioRadioEnabled ? commAudioSourceVolume : 0f;
		// A random start point keeps the chatter from always beginning at the same place.
		commAudioSource.time = UnityEngine.Random.Range(0f, commAudioSource.clip.length);
		commAudioSource.Play();
		commAudioSourcePlaying = true;
	}

	void Start()
	{
		audioSource = GetComponent<AudioSource>();
		audioSource.volume = BackgroundMusicManager.AudioRadioEnabled ? 1f : 0f;
	}

	void Update()
	{
		if (!audioSource.isPlaying)
		{
			if (String.IsNullOrEmpty(SecondaryMessage))
			{
				commAudioSource.volume = BackgroundMusicManager.AudioRadioEnabled ? commAudioSourceVolume : 0f;
				enabled = false;
			}
			else
			{
				audioSource.clip = (AudioClip)Resources.Load("Audio/{0}".Format(SecondaryMessage));
				audioSource.Play();
				SecondaryMessage = string.Empty;
			}
		}
	}

	public void AddAudioOkMessage()
	{
		if (Master.GameState != eGameState.PLAYING)
			return;
		
		// Picks one of the four ok clips. If a clip is already playing, it is dropped, whereas
		// AddAudioMessage queues its message.
		string message = OkMessages[UnityEngine.Random.Range(0, OkMessages.Length)];
		if (!audioSource.isPlaying)
		{
			Debug.Log("Play audio:" + "Audio/{0}".Format(message));
			GetComponent<AudioSource>().clip = (AudioClip)Resources.Load("Audio/{0}".Format(message));
			GetComponent<AudioSource>().Play();
			commAudioSource.volume = BackgroundMusicManager.AudioRadioEnabled ? 0.1f : 0f;
			enabled = true;
		}
	}
	
	public void AddAudioMessage(string message)
	{
		if (audioSource.isPlaying)
		{
			// Only one message can wait; a later call replaces it.
			SecondaryMessage = message;
		}
		else
		{
			Debug.Log("Play audio:" + "Audio/{0}".Format(message));
			audioSource.clip = (AudioClip)Resources.Load("Audio/{0}".Format(message));
			audioSource.Play();
			commAudioSource.volume = BackgroundMusicManager.AudioRadioEnabled ? 0.1f : 0f;
			enabled = true;
		}
	}
}
