using UnityEngine;

/// <summary>
/// Background music of menus and flights, heard across scene loads. One track plays at a time;
/// FadeToMusic crossfades to another track by number (0 menu, 1 success, 2 failure, 3-5
/// emergencies by level, 6 flight). The music is heard only while both the master sound and the
/// music are on; turned off, it fades to mute and comes back with the last requested track.
/// The states follow BackgroundMusicManagerState.
/// </summary>
public static class BackgroundMusicManager
{
	/// <summary>
	/// Resources path of a track, filled with the track number.
	/// </summary>
	private const string TRACK_PATH_FORMAT = "Audio/Music/music_{0}";

	/// <summary>
	/// Seconds a fade in or out takes, in real time so that it runs while the game is paused.
	/// </summary>
	private const float FADE_SECS = 1f;

	/// <summary>
	/// PlayerPrefs key of the radio switch ("1" on, "0" off); Master writes "1" on first start.
	/// </summary>
	private const string AUDIO_RADIO_KEY = "AudioRadioEnabled";

	private static BackgroundMusicManagerState m_state = BackgroundMusicManagerState.Stopped;

	private static bool m_musicEnabled = RPlayerSettings.MusicEnabled;

	private static bool m_soundOn = RPlayerSettings.MasterAudioEnabled;

	/// <summary>
	/// Track asked for last, or -1 before any.
	/// </summary>
	private static int m_requestedTrack = -1;

	/// <summary>
	/// Track whose clip is in the source, or -1.
	/// </summary>
	private static int m_loadedTrack = -1;

	private static Fader m_fader;

	public static BackgroundMusicManagerState State
	{
		get { return m_state; }
	}

	public static bool MusicEnabled
	{
		get { return m_musicEnabled; }
		set
		{
			m_musicEnabled = value;
			ApplyAudible();
		}
	}

	/// <summary>
	/// The master sound switch, as set by the settings page.
	/// </summary>
	public static bool SoundOn
	{
		get { return m_soundOn; }
		set
		{
			m_soundOn = value;
			ApplyAudible();
		}
	}

	/// <summary>
	/// Music volume 0..1, kept in the player settings.
	/// </summary>
	public static float MusicVolume
	{
		get { return RPlayerSettings.MusicVolume; }
		set
		{
			RPlayerSettings.MusicVolume = Mathf.Clamp01(value);
			if (m_state == BackgroundMusicManagerState.Playing)
			{
				GetFader().source.volume = RPlayerSettings.MusicVolume;
			}
		}
	}

	/// <summary>
	/// Whether the radio communications are heard in flight (AudioRadio reads it).
	/// </summary>
	public static bool AudioRadioEnabled
	{
		get { return PlayerPrefs.GetString(AUDIO_RADIO_KEY, "1") == "1"; }
		set { PlayerPrefs.SetString(AUDIO_RADIO_KEY, value ? "1" : "0"); }
	}

	private static bool IsAudible
	{
		get { return m_musicEnabled && m_soundOn; }
	}

	/// <summary>
	/// Fades the current track out and the given one in. The same track already playing goes on.
	/// While the music is off the track is only remembered.
	/// </summary>
	public static void FadeToMusic(int track)
	{
		m_requestedTrack = track;

		if (!IsAudible)
		{
			m_state = BackgroundMusicManagerState.Muted;
			return;
		}

		Fader fader = GetFader();
		if (fader.source.isPlaying || m_state == BackgroundMusicManagerState.FadeIn)
		{
			if (m_loadedTrack != track || m_state == BackgroundMusicManagerState.FadeToStop || m_state == BackgroundMusicManagerState.FadeToMute)
			{
				m_state = BackgroundMusicManagerState.FadeToOtherClip;
			}
		}
		else
		{
			StartTrack(track);
		}
	}

	/// <summary>
	/// Fades the music out and stops it.
	/// </summary>
	public static void Stop()
	{
		m_requestedTrack = -1;
		if (m_fader != null && m_state != BackgroundMusicManagerState.Stopped && m_state != BackgroundMusicManagerState.Muted)
		{
			m_state = BackgroundMusicManagerState.FadeToStop;
		}
		else
		{
			m_state = BackgroundMusicManagerState.Stopped;
		}
	}

	/// <summary>
	/// Holds the music where it is (the game is paused).
	/// </summary>
	public static void Pause()
	{
		if (m_fader != null)
		{
			m_fader.source.Pause();
		}
	}

	public static void Resume()
	{
		if (m_fader != null)
		{
			m_fader.source.UnPause();
		}
	}

	private static void ApplyAudible()
	{
		if (IsAudible)
		{
			// Back from mute: the last requested track starts again.
			if ((m_state == BackgroundMusicManagerState.Muted || m_state == BackgroundMusicManagerState.FadeToMute) && m_requestedTrack >= 0)
			{
				StartTrack(m_requestedTrack);
			}
		}
		else if (m_state == BackgroundMusicManagerState.Playing || m_state == BackgroundMusicManagerState.FadeIn || m_state == BackgroundMusicManagerState.FadeToOtherClip)
		{
			m_state = BackgroundMusicManagerState.FadeToMute;
		}
	}

	private static void StartTrack(int track)
	{
		Fader fader = GetFader();
		fader.source.clip = Resources.Load<AudioClip>(StringExt.Format(TRACK_PATH_FORMAT, track));
		fader.source.loop = true;
		fader.source.volume = 0f;
		fader.source.Play();
		m_loadedTrack = track;
		m_state = BackgroundMusicManagerState.FadeIn;
	}

	private static Fader GetFader()
	{
		if (m_fader == null)
		{
			GameObject host = new GameObject("BackgroundMusicManager");
			Object.DontDestroyOnLoad(host);
			m_fader = host.AddComponent<Fader>();
			m_fader.source = host.AddComponent<AudioSource>();
		}
		return m_fader;
	}

	/// <summary>
	/// Steps the fades once a frame, in real time.
	/// </summary>
	private static void Step(AudioSource source, float deltaTime)
	{
		float step = deltaTime / FADE_SECS * MusicVolume;
		switch (m_state)
		{
			case BackgroundMusicManagerState.FadeIn:
				source.volume = Mathf.Min(source.volume + step, MusicVolume);
				if (source.volume >= MusicVolume)
				{
					m_state = BackgroundMusicManagerState.Playing;
				}
				break;

			case BackgroundMusicManagerState.FadeToOtherClip:
			case BackgroundMusicManagerState.FadeToMute:
			case BackgroundMusicManagerState.FadeToStop:
				source.volume = Mathf.Max(source.volume - step, 0f);
				if (source.volume <= 0f)
				{
					source.Stop();
					m_loadedTrack = -1;
					if (m_state == BackgroundMusicManagerState.FadeToOtherClip && m_requestedTrack >= 0)
					{
						StartTrack(m_requestedTrack);
					}
					else
					{
						m_state = m_state == BackgroundMusicManagerState.FadeToMute ? BackgroundMusicManagerState.Muted : BackgroundMusicManagerState.Stopped;
					}
				}
				break;
		}
	}

	/// <summary>
	/// Carries the music's AudioSource and drives the fades.
	/// </summary>
	private class Fader : MonoBehaviour
	{
		public AudioSource source;

		private void Update()
		{
			Step(source, Time.unscaledDeltaTime);
		}
	}
}
