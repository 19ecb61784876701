/*
 * Shows the flight briefing's four warning lights, coloring each by its warning level. A
 * control-skill exam lights only the controls warning. Every other activity hides that warning and
 * shows faults, communications and weather through the three-level overload.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Component responsible to update the warnings displayed in the FlightBriefing
/// </summary>
public class WarningsView : MonoBehaviour
{
    #region Inspector

    [SerializeField]
    private TextLocalized m_controlsText = null;
    [SerializeField]
    private Image m_controlsWarning = null;
    [SerializeField]
    private TextLocalized m_faultsText = null;
    [SerializeField]
    private Image m_faultsWarning = null;
    [SerializeField]
    private TextLocalized m_communicationText = null;
    [SerializeField]
    private Image m_communicationWarning = null;
    [SerializeField]
    private TextLocalized m_weatherText = null;
    [SerializeField]
    private Image m_weatherWarning = null;

    #endregion

    /// <summary>
    /// Labels and the controls color are set only once here. Later calls change only visibility and
    /// the other three colors.
    /// </summary>
    private void Awake()
    {
        m_controlsText.SetKey("briefing_controls");
        m_controlsWarning.color = StaticConf.ConstColor.ControlColor;
        m_faultsText.SetKey("briefing_faults");
        m_communicationText.SetKey("briefing_communications");
        m_weatherText.SetKey("briefing_weather");
    }

    public void SetWarnings(RW_FlightActivity flightActivity)
    {
        // The other three images are only hidden here, so they keep the colors from the last
        // three-level call.
        if(flightActivity.isExam && flightActivity.ExamLicense.Skill.ClassEnum == SkillData.SkillClass.Control)
        {
            m_controlsWarning.gameObject.SetActive(true);
            m_faultsWarning.gameObject.SetActive(false);
            m_communicationWarning.gameObject.SetActive(false);
            m_weatherWarning.gameObject.SetActive(false);
        }
        else
        {
            // Reads the level for each of the three classes from Warnings by skill class. The
            // controls class is not read.
            SetWarnings( flightActivity.Warnings[SkillData.SkillClass.Failure],
                                 flightActivity.Warnings[SkillData.SkillClass.Communications],
                                flightActivity.Warnings[SkillData.SkillClass.Weather]);
        }
    }

    /// <summary>
    /// Can also be called directly. It always hides the controls warning and shows the other three,
    /// each colored by StaticConf.ConstColor.GetWarningColor for its level.
    /// </summary>
    public void SetWarnings(RW_FlightActivity.WarningLevel failureWarning, RW_FlightActivity.WarningLevel communicationWarning, RW_FlightActivity.WarningLevel weatherWarning )
    {
        m_controlsWarning.gameObject.SetActive(false);
        m_faultsWarning.gameObject.SetActive(true);
        m_communicationWarning.gameObject.SetActive(true);
        m_weatherWarning.gameObject.SetActive(true);

        m_faultsWarning.color = StaticConf.ConstColor.GetWarningColor(failureWarning);
        m_communicationWarning.color = StaticConf.ConstColor.GetWarningColor(communicationWarning);
        m_weatherWarning.color = StaticConf.ConstColor.GetWarningColor(weatherWarning);

    }

}
