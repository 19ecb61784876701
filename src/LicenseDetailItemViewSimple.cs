using UnityEngine;
using UnityEngine.U2D;
using UnityEngine.UI;

#pragma warning disable 0649
/// <summary>
/// A licence as the debriefing shows it after an exam: its letter and name, drawn either as passed
/// (completed) or as still waiting for its exam. No actions.
/// </summary>
public class LicenseDetailItemViewSimple : MonoBehaviour
{
	[SerializeField]
	private LicenseLetter m_licenseLetter;

	[SerializeField]
	private TextLocalized m_licenseTitleText;

	[SerializeField]
	private TextLocalized m_licenseInfoText;

	[SerializeField]
	private Image m_background;

	[SerializeField]
	private GameObject m_completedIcon;

	/// <param name="completed">True draws the licence as passed, false as waiting for its exam.</param>
	public void SetData(SpriteAtlas atlas, LicenseData licenseData, bool completed)
	{
		LicenseData.LicenseStatus status = completed ? LicenseData.LicenseStatus.COMPLETED : LicenseData.LicenseStatus.EXAM;

		m_licenseLetter.Init(licenseData.LicenseName, status);
		m_licenseTitleText.SetText(StringExt.Format("{0} {1}", Localization.instance.GetText(LocalizationKeys.LicenseKeys.License), licenseData.LicenseName));
		m_background.color = StaticConf.ConstColor.GetLicenseStatusColor(status);
		m_completedIcon.SetActive(completed);

		if (completed)
		{
			m_licenseInfoText.SetText(StringExt.Format("{0} {1}", Localization.instance.GetText(LocalizationKeys.LicenseKeys.CertificateNumber), licenseData.CertificateNumber));
		}
		else
		{
			m_licenseInfoText.SetKey(LocalizationKeys.LicenseKeys.ExamAvailable);
		}
	}

	public void Disable()
	{
		gameObject.SetActive(false);
	}

	public void Enable()
	{
		gameObject.SetActive(true);
	}
}
#pragma warning restore 0649
