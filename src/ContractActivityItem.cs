/*
 * Fills one numbered row of a contract's activity list, taking the title key from the activity
 * type for normal activities or from the challenge type for challenges.
 */
using UnityEngine;
using UnityEngine.UI;

public class ContractActivityItem : MonoBehaviour {

    [SerializeField]
    Text m_activityNumber;
    [SerializeField]
    TextLocalized m_activityTypeText;

    public void Init(int number, FlightActivity_Simple activity)
    {
        m_activityNumber.text = number.ToString();
        if(activity.IsChallenge == false)
        {
            m_activityTypeText.SetKey(LocalizationKeys.FlightList.GetFlightActivityTypeTitle(activity.Type));
        }
        else
        {
            m_activityTypeText.SetKey(LocalizationKeys.Challenge.GetKeyFromChallenge(activity.ChallengeType));
        }
    }
}
