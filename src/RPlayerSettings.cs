/*
 * Caches player settings from PlayerPrefs in static fields, loaded by the static constructor on
 * first use of the class. Each setter writes to PlayerPrefs only when the value changes, storing
 * booleans as 1 or 0. The defaults are airplane index 0, music volume 0.5 and every toggle on.
 * Clear deletes the keys listed in StaticConf and reloads, so the deleted keys return to their
 * defaults.
 */
using System;
using UnityEngine;

public class RPlayerSettings
{

	#region Constructor
		/// <summary>
		/// Runs before any member is first accessed, so the fields are always loaded.
		/// </summary>
		static RPlayerSettings()
		{
		Init();
		}
	#endregion

	#region Methods

	private static void Init()
	{
		m_selectedAirplaneIndex = PlayerPrefs.GetInt("s_airplane", 0);
		// Any stored value other than 1 reads as false.
		m_audioEnabled = PlayerPrefs.GetInt("audio_master", 1) == 1;
		m_musicEnabled = PlayerPrefs.GetInt("music", 1) == 1;
		m_musicVolume = PlayerPrefs.GetFloat("music_volume", 0.5f);
		m_sfx = PlayerPrefs.GetInt("sfx", 1) == 1;
		m_radio = PlayerPrefs.GetInt("radio", 1) == 1;
		m_subtitle = PlayerPrefs.GetInt("subtitle", 1) == 1;
		m_assistedPath = PlayerPrefs.GetInt("assisted_path", 1) == 1;
		m_flightMode = PlayerPrefs.GetInt("flight_mode", 1) == 1;
	}

	public static void Clear()
	{
		// Only the keys in this list are deleted. A settings key not listed here keeps its stored
		// value after Init.
		for (int i = 0; i < StaticConf.PlayerPrefsKey.userPrefsKeys.Length; i++)
		{
			PlayerPrefs.DeleteKey(StaticConf.PlayerPrefsKey.userPrefsKeys[i]);
		}
		Init();
	}

	#region Audio Category
	private static bool m_audioEnabled;
	public static bool MasterAudioEnabled
	{
		get { return m_audioEnabled; }
		set
		{
			if(value != m_audioEnabled)
			{
				m_audioEnabled = value;
				// Convert.ToInt32 turns true into 1 and false into 0, matching the == 1 test in
				// Init.
				PlayerPrefs.SetInt("audio_master", Convert.ToInt32(m_audioEnabled));
			}
		}
	}
	#endregion

	private static int m_selectedAirplaneIndex;
	public static int SelectedAirplaneIndex
	{
		get { return m_selectedAirplaneIndex; }
		set
		{
			if(value != m_selectedAirplaneIndex)
			{
				m_selectedAirplaneIndex = value;
				PlayerPrefs.SetInt("s_airplane", value);
			}
		}
	}

	private static bool m_musicEnabled;
	public static bool MusicEnabled
	{
		get { return m_musicEnabled; }
		set
		{
			if(value != m_musicEnabled)
			{
				m_musicEnabled = value;
				PlayerPrefs.SetInt("music", Convert.ToInt32(m_musicEnabled));
			}
		}
	}

	private static float m_musicVolume;
	public static float MusicVolume
	{
		get { return m_musicVolume; }
		set
		{
			// Exact float comparison, so any change, however small, is written.
			if(value != m_musicVolume)
			{
				m_musicVolume = value;
				PlayerPrefs.SetFloat("music_volume", m_musicVolume);
			}
		}
	}

	private static bool m_sfx;
	public static bool Sfx
	{
		get { return m_sfx; }
		set
		{
			if(value != m_sfx)
			{
				m_sfx = value;
				PlayerPrefs.SetInt("sfx", Convert.ToInt32(m_sfx));
			}
		}
	}

	private static bool m_radio;
	public static bool RadioEnabled
	{
		get { return m_radio; }
		set
		{
			if(value != m_radio)
			{
				m_radio = value;
				PlayerPrefs.SetInt("radio", Convert.ToInt32(m_radio));
			}
		}
	}

	private static bool m_subtitle;
	public static bool Subtitle
	{
		get { return m_subtitle; }
		set
		{
			if(value != m_subtitle)
			{
				m_subtitle = value;
				PlayerPrefs.SetInt("subtitle", Convert.ToInt32(m_subtitle));
			}
		}
	}

	private static bool m_assistedPath;
	public static bool AssistedPath
	{
		get { return m_assistedPath; }
		set
		{
			if(value != m_assistedPath)
			{
				m_assistedPath = value;
				PlayerPrefs.SetInt("assisted_path", Convert.ToInt32(m_assistedPath));
			}
		}
	}

	private static bool m_flightMode;
	public static bool FlightMode
	{
		get { return m_flightMode; }
		set
		{
			if(value != m_flightMode)
			{
				m_flightMode = value;
				PlayerPrefs.SetInt("flight_mode", Convert.ToInt32(m_flightMode));
			}
		}
	}
	#endregion
}
