/*
 * Shows a count badge that hides itself for zero or negative counts and caps its text, so 100
 * reads "99+" and 99 reads "99".
 */
using UnityEngine;
using UnityEngine.UI;

public class Notifier : MonoBehaviour
{
    [SerializeField]
    private Text m_notificationNumber = null;

    private const string OverflowNumber = "99+";

    public void ShowNotification(int number)
    {
        gameObject.SetActive(number > 0);
        string numberString = number > 99 ? OverflowNumber : number.ToString();
        m_notificationNumber.text = numberString;
    }

    public void HideNotification()
    {
        gameObject.SetActive(false);
    }
}
