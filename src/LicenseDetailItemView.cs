using UnityEngine;
using UnityEngine.Events;
using UnityEngine.U2D;
using UnityEngine.UI;

#pragma warning disable 0649
/// <summary>
/// One licence of the hangar's licence list: its letter, its state and two action buttons chosen by
/// the licence status (unlock with premium or start the timed unlock; finish the wait with premium
/// or shorten it with an ad; skip the exam with premium or take it; practice once completed). The
/// buttons report back with this view. Init must run before SetData.
/// </summary>
public class LicenseDetailItemView : BaseItemView
{
	#region PRIVATE_FIELDS

	[SerializeField]
	private LicenseLetter m_licenseLetter;

	[SerializeField]
	private TextLocalized m_licenseTitleText;

	[SerializeField]
	private TextLocalized m_licenseInfoText;

	[SerializeField]
	private Image m_background;

	[Header("Left Action Button")]

	[SerializeField]
	private GameObject m_leftActionGameObject;

	[SerializeField]
	private UIBaseButton m_leftActionButton;

	[SerializeField]
	private TextLocalized m_leftActionText;

	[Header("Right Action Button")]

	[SerializeField]
	private GameObject m_rightActionGameObject;

	[SerializeField]
	private UIBaseButton m_rightActionButton;

	[SerializeField]
	private TextLocalized m_rightActionText;

	private SpriteAtlas m_atlas;

	private Timer m_timer;

	#endregion

	#region PUBLIC_METHODS

	/// <summary>
	/// The timer is the page's licence countdown; an in-progress licence follows it.
	/// </summary>
	public void Init(Timer timer)
	{
		m_timer = timer;

		m_inits = new System.Collections.Generic.Dictionary<LicenseData.LicenseStatus, System.Action>()
		{
			{ LicenseData.LicenseStatus.LOCKED, InitLocked },
			{ LicenseData.LicenseStatus.AVAILABLE, InitAvailable },
			{ LicenseData.LicenseStatus.IN_PROGRESS, InitInProgress },
			{ LicenseData.LicenseStatus.EXAM, InitExam },
			{ LicenseData.LicenseStatus.COMPLETED, InitCompleted }
		};
	}

	public void SetData(SpriteAtlas atlas, LicenseData licenseData, UnityAction<BaseItemView> onButtonLeftClicked, UnityAction<BaseItemView> onButtonRightClicked)
	{
		m_atlas = atlas;
		m_license = licenseData;
		OnButtonLeftClicked = onButtonLeftClicked;
		OnButtonRightClicked = onButtonRightClicked;

		// A view is reused for another licence, so the previous countdown and ad polling stop.
		CancelInvoke();
		if (m_timer != null)
		{
			m_timer.OnTimerUpdate -= UpdateTime;
		}

		Refresh();
	}

	public void Disable()
	{
		gameObject.SetActive(false);
	}

	public void Enable()
	{
		gameObject.SetActive(true);
	}

	#endregion

	#region PRIVATE_METHODS

	private void OnDisable()
	{
		CancelInvoke();
		if (m_timer != null)
		{
			m_timer.OnTimerUpdate -= UpdateTime;
		}
	}

	private void Refresh()
	{
		if (m_license == null)
		{
			return;
		}

		LicenseData.LicenseStatus licenseStatus = m_license.GetLicenseStatus();

		m_licenseLetter.Init(m_license.LicenseName, licenseStatus);
		m_licenseTitleText.SetText(StringExt.Format("{0} {1}", Localization.instance.GetText(LocalizationKeys.LicenseKeys.License), m_license.LicenseName));
		m_background.color = StaticConf.ConstColor.GetLicenseStatusColor(licenseStatus);

		m_leftActionGameObject.SetActive(false);
		m_rightActionGameObject.SetActive(false);
		m_leftActionButton.Init(HandleButtonLeftClicked);
		m_rightActionButton.Init(HandleButtonRightClicked);

		m_inits[licenseStatus].InvokeSafe();
	}

	private void InitLocked()
	{
		// Names what still holds the licence back: the required licence, else the level.
		if (!m_license.IsLicenseUnlockedByLicense() && !string.IsNullOrEmpty(m_license.Required))
		{
			LicenseData required = ApplicationContext.current.serverPlayFab.datasets.GetLicenseData(m_license.Required);
			string text = Localization.instance.GetText(LocalizationKeys.LicenseKeys.LicenseRequired);
			m_licenseInfoText.SetText(StringExt.Format(text, required != null ? required.LicenseName : m_license.Required, m_license.AirplaneID));
		}
		else if (!m_license.IsLicenseUnlockedByLevel())
		{
			m_licenseInfoText.SetText(StringExt.Format(Localization.instance.GetText(LocalizationKeys.LicenseKeys.LevelRequired), m_license.Level));
		}
		else
		{
			m_licenseInfoText.SetKey(LocalizationKeys.LicenseKeys.LicenseLocked);
		}
	}

	private void InitAvailable()
	{
		m_licenseInfoText.SetKey(LocalizationKeys.LicenseKeys.Available);

		// Left: the whole licence at once for premium.
		m_leftActionText.SetText(m_license.VCPUnlock.FormatPrettyCurrencies());
		m_leftActionGameObject.SetActive(m_license.VCPUnlock > 0);

		// Right: soft currency and the licence time.
		m_rightActionText.SetText(StringExt.Format("{0} - {1}", m_license.VCS.FormatPrettyCurrencies(), m_license.Time.FormatPrettyTimeCeil()));
		m_rightActionGameObject.SetActive(true);
	}

	private void InitInProgress()
	{
		// Left: the rest of the wait for premium; right: an ad takes AdsToTime seconds off.
		m_leftActionGameObject.SetActive(true);
		int timeReduction = ApplicationContext.current.serverPlayFab.datasets.configData.AdsToTime;
		m_rightActionText.SetText(Localization.instance.GetText(LocalizationKeys.LicenseKeys.TimeReduction).Format(timeReduction.FormatPrettyTime()));
		CheckAdAvailable();

		UpdateTime(ApplicationContext.current.serverPlayFab.playerData.GetRemainingTime(m_license));
		if (m_timer != null)
		{
			m_timer.OnTimerUpdate -= UpdateTime;
			m_timer.OnTimerUpdate += UpdateTime;
		}
	}

	private void InitExam()
	{
		m_licenseInfoText.SetKey(LocalizationKeys.LicenseKeys.ExamAvailable);

		// Left: skip the exam for premium; right: take it.
		m_leftActionText.SetText(m_license.VCPSkipExam.FormatPrettyCurrencies());
		m_leftActionGameObject.SetActive(m_license.VCPSkipExam > 0);

		m_rightActionText.SetKey(LocalizationKeys.LicenseKeys.Exam);
		m_rightActionGameObject.SetActive(true);
	}

	private void InitCompleted()
	{
		m_licenseInfoText.SetText(StringExt.Format("{0} {1}", Localization.instance.GetText(LocalizationKeys.LicenseKeys.CertificateNumber), m_license.CertificateNumber));

		// Both buttons practise the exam again; one is enough.
		m_rightActionText.SetKey(LocalizationKeys.LicenseKeys.Practice);
		m_rightActionGameObject.SetActive(true);
	}

	/// <summary>
	/// Polls once a second while in progress: the ad button shows only while a rewarded ad can be
	/// shown.
	/// </summary>
	private void CheckAdAvailable()
	{
		m_rightActionGameObject.SetActive(AdController.Instance.CanShowAd(AdType.Types.REWARDED, "TimeAd"));
		Invoke("CheckAdAvailable", 1);
	}

	private void UpdateTime(int seconds)
	{
		string availableIn = Localization.instance.GetText(LocalizationKeys.LicenseKeys.AvailableIn);
		m_licenseInfoText.SetText(availableIn.Format(seconds.FormatPrettyTimeCeil()));
		m_leftActionText.SetText(ApplicationContext.current.serverPlayFab.playerData.GetFinishLicenseInstantCost(m_license).FormatPrettyCurrencies());
	}

	private void HandleButtonLeftClicked()
	{
		OnButtonLeftClicked.InvokeSafe(this);
	}

	private void HandleButtonRightClicked()
	{
		OnButtonRightClicked.InvokeSafe(this);
	}

	#endregion
}
#pragma warning restore 0649
