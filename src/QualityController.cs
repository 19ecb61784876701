using System;
using UnityEngine;

/// <summary>
/// Chooses the quality level the game runs at. A level and the full (native) resolution chosen in
/// the settings are kept in PlayerPrefs and applied at the next start. A level chosen but not yet
/// verified (a flight debrief reached with it) that fails to reach a debrief is dropped one step at
/// the following start.
/// </summary>
public class QualityController
{
    private const string PREFS_QUALITY_LEVEL = "QualityLevel";
    private const string PREFS_QUALITY_VERIFIED = "QualityLevelVerified";
    private const string PREFS_QUALITY_PENDING = "QualityLevelPending";
    private const string PREFS_FULL_RESOLUTION = "QualityFullResolution";

    private const int DEFAULT_LEVEL_INDEX = 1;

    /// <summary>
    /// The quality state of this run and the choices stored for the next one.
    /// </summary>
    public class QualitySettingsState
    {
        private readonly QualityLevel[] m_levels;
        private QualityLevel m_current;
        private bool m_fullResolution;

        public QualitySettingsState(QualityLevel[] levels, int currentIndex, bool fullResolution)
        {
            m_levels = levels;
            m_current = levels[Mathf.Clamp(currentIndex, 0, levels.Length - 1)];
            m_fullResolution = fullResolution;
        }

        public QualityLevel[] QualityLevels { get { return m_levels; } }

        public QualityLevel CurrentQualityLevel { get { return m_current; } }

        /// <summary>
        /// The resolution setting of this run.
        /// </summary>
        public bool FullResolution { get { return m_fullResolution; } }

        public bool CanBeChangedManually()
        {
            return m_levels.Length > 1;
        }

        public void SetQualityLevelForNextExecution(QualityLevel level)
        {
            int index = Array.IndexOf(m_levels, level);
            if (index < 0)
            {
                return;
            }
            PlayerPrefs.SetInt(PREFS_QUALITY_LEVEL, index);
            PlayerPrefs.SetInt(PREFS_QUALITY_VERIFIED, 0);
            PlayerPrefs.Save();
            RConsole.Log("Quality for next start: " + level.QualityName, DebugTags.DEBUG_QUALITY);
        }

        public void SetNativeResolutionForNextExecution(bool fullResolution)
        {
            PlayerPrefs.SetInt(PREFS_FULL_RESOLUTION, fullResolution ? 1 : 0);
            PlayerPrefs.Save();
        }

        /// <summary>
        /// The running level got through a flight: it is kept from now on.
        /// </summary>
        public void QualityLevelVerified()
        {
            if (PlayerPrefs.GetInt(PREFS_QUALITY_VERIFIED, 0) == 1)
            {
                return;
            }
            PlayerPrefs.SetInt(PREFS_QUALITY_VERIFIED, 1);
            PlayerPrefs.SetInt(PREFS_QUALITY_PENDING, 0);
            PlayerPrefs.Save();
            RConsole.Log("Quality verified: " + m_current.QualityName, DebugTags.DEBUG_QUALITY);
        }
    }

    private static QualityController m_instance;

    public static QualityController Instance
    {
        get
        {
            if (m_instance == null)
            {
                m_instance = new QualityController();
            }
            return m_instance;
        }
    }

    private static readonly QualityLevel[] LEVELS = new QualityLevel[]
    {
        new QualityLevel("Low",    0, 0.5f, false, "Clouds/CloudsLow",    true,  5000f,  1f, false),
        new QualityLevel("Medium", 2, 1f,   true,  "Clouds/CloudsMedium", false, 10000f, 2f, true),
        new QualityLevel("High",   3, 1.5f, true,  "Clouds/CloudsHigh",   false, 20000f, 3f, true),
        new QualityLevel("Ultra",  4, 2f,   true,  "Clouds/CloudsHigh",   false, 30000f, 3f, true)
    };

    private QualitySettingsState m_quality;
    private bool m_initialized;

    private QualityController()
    {
    }

    public bool Initialized { get { return m_initialized; } }

    /// <summary>
    /// Valid once Init has run; read before, it is initialized on the spot.
    /// </summary>
    public QualitySettingsState Quality
    {
        get
        {
            if (!m_initialized)
            {
                Init();
            }
            return m_quality;
        }
    }

    public void Init()
    {
        int index = PlayerPrefs.GetInt(PREFS_QUALITY_LEVEL, DEFAULT_LEVEL_INDEX);
        bool verified = PlayerPrefs.GetInt(PREFS_QUALITY_VERIFIED, 1) == 1;
        bool pending = PlayerPrefs.GetInt(PREFS_QUALITY_PENDING, 0) == 1;

        // An unverified level already tried in an earlier start did not get through a flight: one
        // step lower is tried instead.
        if (!verified && pending && index > 0)
        {
            index--;
            PlayerPrefs.SetInt(PREFS_QUALITY_LEVEL, index);
            RConsole.Log("Quality lowered to " + LEVELS[index].QualityName, DebugTags.DEBUG_QUALITY);
        }
        PlayerPrefs.SetInt(PREFS_QUALITY_PENDING, verified ? 0 : 1);
        PlayerPrefs.Save();

        bool fullResolution = PlayerPrefs.GetInt(PREFS_FULL_RESOLUTION, 0) == 1;
        m_quality = new QualitySettingsState(LEVELS, index, fullResolution);
        QualitySettings.SetQualityLevel(m_quality.CurrentQualityLevel.QualitySettingsIndex, true);
        // Without the full (native) resolution the game renders at half of it.
        if (!fullResolution)
        {
            Screen.SetResolution(Screen.width / 2, Screen.height / 2, true);
        }
        m_initialized = true;

        RConsole.Log("Quality: " + m_quality.CurrentQualityLevel.QualityName, DebugTags.DEBUG_QUALITY);
    }
}
