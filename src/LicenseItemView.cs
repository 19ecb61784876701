using UnityEngine;
using UnityEngine.U2D;
using UnityEngine.UI;

#pragma warning disable 0649
/// <summary>
/// The licence in progress as the home page shows it: the airplane, the licence name and the time
/// left to its unlock, counted down each second.
/// </summary>
public class LicenseItemView : MonoBehaviour
{
	[SerializeField]
	private Image m_airplaneImage;

	[SerializeField]
	private LicenseLetter m_licenseLetter;

	[SerializeField]
	private TextLocalized m_licenseTitleText;

	[SerializeField]
	private TextLocalized m_remainingTimeText;

	private Timer m_timer;

	public void SetData(SpriteAtlas atlas, LicenseData licenseData)
	{
		m_airplaneImage.sprite = atlas.GetSprite(StaticConf.IconName.GetImageName(licenseData.AirplaneID));
		m_licenseLetter.Init(licenseData.LicenseName, licenseData.GetLicenseStatus());

		AirplaneData airplaneData = ApplicationContext.current.serverPlayFab.datasets.GetAirplane(licenseData.AirplaneID);
		string airplaneName = airplaneData != null ? airplaneData.AirplaneName : licenseData.AirplaneID;
		m_licenseTitleText.SetText(StringExt.Format("{0} - {1} {2}", airplaneName, Localization.instance.GetText(LocalizationKeys.LicenseKeys.License), licenseData.LicenseName));

		// A new licence restarts the countdown from the time the server gives.
		if (m_timer == null)
		{
			m_timer = new Timer();
		}
		m_timer.OnTimerUpdate -= UpdateTime;
		m_timer.StopTimer(false);

		int remainingTime = ApplicationContext.current.serverPlayFab.playerData.GetRemainingTime(licenseData);
		UpdateTime(remainingTime);
		if (remainingTime > 0)
		{
			m_timer.OnTimerUpdate += UpdateTime;
			m_timer.StartTimer(remainingTime);
		}
	}

	private void OnDestroy()
	{
		if (m_timer != null)
		{
			m_timer.OnTimerUpdate -= UpdateTime;
			m_timer.StopTimer(false);
		}
	}

	private void UpdateTime(int seconds)
	{
		if (seconds > 0)
		{
			m_remainingTimeText.SetText(Localization.instance.GetText(LocalizationKeys.LicenseKeys.AvailableIn).Format(seconds.FormatPrettyTimeCeil()));
		}
		else
		{
			m_remainingTimeText.SetKey(LocalizationKeys.LicenseKeys.ExamAvailable);
		}
	}
}
#pragma warning restore 0649
