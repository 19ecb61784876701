using UnityEngine;

/// <summary>
/// How often the ad of one placement may be watched: after a rewarded ad of the placement, the
/// next one is offered only once Frequency seconds (real time) have passed. A frequency of 0 or
/// less leaves the placement unlimited.
/// </summary>
public class Repetitions
{
    private readonly string m_placement;
    private readonly int m_frequencySeconds;
    private float m_lastShownTime = float.MinValue;
    private bool m_shown;

    public Repetitions(string placement, int frequencySeconds)
    {
        m_placement = placement;
        m_frequencySeconds = frequencySeconds;
    }

    public string Placement { get { return m_placement; } }

    public int Frequency { get { return m_frequencySeconds; } }

    public bool CanRepeat()
    {
        if (!m_shown || m_frequencySeconds <= 0)
        {
            return true;
        }
        return Time.realtimeSinceStartup - m_lastShownTime >= m_frequencySeconds;
    }

    public void RegisterShown()
    {
        m_shown = true;
        m_lastShownTime = Time.realtimeSinceStartup;
        RConsole.Log("Ad {0} watched, next one in {1} s".Format(m_placement, m_frequencySeconds), DebugTags.DEBUG_REPETITIONS);
    }
}
