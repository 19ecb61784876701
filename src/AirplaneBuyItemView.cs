/*
 * Shows one airplane-license card whose two action buttons depend on the license status. Init must
 * run first: it stores the shared timer, caches the ad time reduction and builds the
 * status-to-setup table that Refresh indexes. SetData then stores the license. If the airplane has
 * no completed license, it also fills the title, text and click callbacks and calls Refresh. The
 * in-progress setup subscribes to the timer and starts a check that reschedules itself every
 * second, and OnDisable cancels both.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.U2D;
using UnityEngine.Events;


#pragma warning disable 0649
public class AirplaneBuyItemView : BaseItemView
{
	#region PRIVATE_FIELDS

	[SerializeField]
	private TextLocalized m_aircraftTitleText;

	[SerializeField]
	private TextLocalized m_aircraftInfoText;

	[Header("Left Action Button")]

	[SerializeField]
	private GameObject m_leftActionGameObject;

	[SerializeField]
	private UIBaseButton m_leftActionButton;

	[SerializeField]
	private Image m_leftActionIcon;

	[SerializeField]
	private TextLocalized m_leftActionText;

	[SerializeField]
	private TextLocalized m_leftActionNumber;

	[Header("Right Action Button")]
	
	[SerializeField]
	private GameObject m_rightActionGameObject;

	[SerializeField]
	private UIBaseButton m_rightActionButton;

	[SerializeField]
	private Image m_rightActionIcon;

	[SerializeField]
	private TextLocalized m_rightActionText1;
	
	[SerializeField]
	private GameObject m_rightActionMoneyIcon;

	[SerializeField]
	private TextLocalized m_rightActionText2;

	[SerializeField]
	private GameObject m_rightActionTimeIcon;

	private const string LEFT_BTN_NAME_FORMAT = "LEFT_{0}";

	private const string RIGHT_BTN_NAME_FORMAT = "RIGHT_{0}";

	private SpriteAtlas m_atlas;

	private Timer m_timer;

	private int m_cachedTimeReduction;

	#endregion

	#region PUBLIC_METHODS

	public void Init(Timer timer)
	{
		m_timer = timer;

		// CheckAdAvailable compares remaining time against this cached value, while InitInProgress
		// reads the config again for its label.
		m_cachedTimeReduction = ApplicationContext.current.serverPlayFab.datasets.configData.AdsToTime;
		
		// COMPLETED has a null entry and LOCKED and EXAM point to empty methods, so only AVAILABLE
		// and IN_PROGRESS change the buttons. Refresh indexes this table directly, so Init has to
		// build it before SetData runs.
		m_inits = new System.Collections.Generic.Dictionary<LicenseData.LicenseStatus, System.Action>()
		{
			{ LicenseData.LicenseStatus.LOCKED, InitLocked },
			{ LicenseData.LicenseStatus.AVAILABLE, InitAvailable },
			{ LicenseData.LicenseStatus.IN_PROGRESS, InitInProgress },
			{ LicenseData.LicenseStatus.EXAM, InitExam },
			{ LicenseData.LicenseStatus.COMPLETED, null }
		};
	}

	public void SetData(SpriteAtlas atlas, LicenseData licenseData, UnityAction<BaseItemView> onButtonLeftClicked, UnityAction<BaseItemView> onButtonRightClicked)
	{
		m_license = licenseData;
		
		// A negative last-completed index means no license of this airplane is completed yet. Only
		// then is the card filled; otherwise only the stored license changes.
		var isFirstLicense = ApplicationContext.current.serverPlayFab.playerData.GetLastLicenseCompletedIndex(m_license.AirplaneID) < 0;
		if (isFirstLicense)
		{
			m_atlas = atlas;

			m_aircraftTitleText.SetKey("flightlist_obtain_airplane");
			var airplaneData = ApplicationContext.current.serverPlayFab.datasets.GetAirplane(m_license.AirplaneID);
			m_aircraftTitleText.text += " " + airplaneData.AirplaneName;

			string text = m_license.AirplaneID + "_SUBDESCRIPTION";
			m_aircraftInfoText.SetKey(text);

			OnButtonLeftClicked = onButtonLeftClicked;
			OnButtonRightClicked = onButtonRightClicked;
			
			Refresh();
		}

		CancelInvoke();
	}

	private void OnDisable()
	{
		CancelInvoke();
		// The null check covers a disable that happens before Init has stored a timer.
		if (m_timer != null)
		{
			m_timer.OnTimerUpdate -= UpdateTime;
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

	private void Refresh()
	{
		if (m_license != null)
		{
			// The license's current status selects the setup method from the table built in Init.
			LicenseData.LicenseStatus licenseStatus = m_license.GetLicenseStatus();
			m_inits[licenseStatus].InvokeSafe();
		}
	}

	#endregion

	#region PRIVATE_METHODS
	
	private void InitLocked()
	{

	}

	private void InitAvailable()
	{
		// A nonzero VCPUnlock gives a single left button priced in VCPUnlock. Otherwise the left
		// button shows VCS converted to VCP, and the right button shows the VCS price together
		// with the license time.
		if (m_license.VCPUnlock != 0)
		{
			m_leftActionButton.image.color = StaticConf.ConstColor.LicensesAvailable;
			m_leftActionIcon.color         = StaticConf.ConstColor.LicensesAvailable;
			m_leftActionButton.Init(HandleButtonLeftClicked);
			m_leftActionNumber.text = m_license.VCPUnlock.FormatPrettyCurrencies();

			m_leftActionGameObject.SetActive(true);
			m_rightActionGameObject.SetActive(false);
		}
		else
		{
			m_leftActionButton.image.color = StaticConf.ConstColor.LicensesAvailable;
			m_leftActionIcon.color = StaticConf.ConstColor.LicensesAvailable;
			m_leftActionButton.Init(HandleButtonLeftClicked);
			m_leftActionNumber.text = PurchasingUtils.ConvertVcsToVcp(m_license.VCS).FormatPrettyCurrencies();

			m_leftActionGameObject.SetActive(true);

			m_rightActionButton.image.color = StaticConf.ConstColor.LicensesAvailableLight;
			m_rightActionIcon.color = StaticConf.ConstColor.LicensesAvailableLight;
			m_rightActionButton.Init(HandleButtonRightClicked);
			m_rightActionText1.text = m_license.VCS.FormatPrettyCurrencies();
			m_rightActionMoneyIcon.SetActive(true);
			m_rightActionText2.text = m_license.Time.FormatPrettyTimeCeil();
			// m_atlas is only assigned in SetData's first-license branch, which is the only path
			// that reaches this setup.
			m_rightActionIcon.sprite = m_atlas.GetSprite("icon_timer");
			m_rightActionGameObject.SetActive(true);
		}
	}

	private void InitExam()
	{
		
	}

	private void InitInProgress()
	{
		m_leftActionButton.image.color = StaticConf.ConstColor.LicensesInProgress;
		m_leftActionIcon.color         = StaticConf.ConstColor.LicensesInProgress;
		m_leftActionIcon.sprite        = m_atlas.GetSprite("icon_upgrade");
		m_leftActionGameObject.SetActive(true);

		m_rightActionButton.image.color = StaticConf.ConstColor.LicensesInProgressLight;
		m_rightActionIcon.color         = StaticConf.ConstColor.LicensesInProgressLight;
		m_rightActionIcon.sprite        = m_atlas.GetSprite("icon_video");
		int timeReduction = ApplicationContext.current.serverPlayFab.datasets.configData.AdsToTime;
		string timeString = Localization.instance.GetText("hangar_time_reduction").Format(timeReduction.FormatPrettyTime());
		m_rightActionButton.Init(HandleButtonRightClicked);
		m_rightActionText1.text = string.Empty;
		m_rightActionText2.SetText(timeString);
		m_rightActionTimeIcon.SetActive(true);
		m_rightActionMoneyIcon.SetActive(true);
		// Starts the per-second check that decides whether the ad button and the instant label are
		// shown.
		CheckAdAvailable();


		// Shows the remaining time at once instead of waiting for the first timer tick.
		UpdateTime(ApplicationContext.current.serverPlayFab.playerData.GetRemainingTime(m_license));
		m_timer.OnTimerUpdate += UpdateTime;
		m_leftActionButton.Init(HandleButtonLeftClicked);
	}

	private void CheckAdAvailable()
	{
		// The right button stays visible only while a rewarded ad with this placement can be
		// shown.
		if (AdController.Instance.CanShowAd(AdType.Types.REWARDED, "TimeAd"))
		{
			m_rightActionGameObject.SetActive(true);
		}
		else
		{
			m_rightActionGameObject.SetActive(false);
		}
		if (ApplicationContext.current.isServerPlayfabInitialized)
		{
			int remainingTime = ApplicationContext.current.serverPlayFab.playerData.GetRemainingTime(m_license);
			// For example, with 300 s remaining and a 600 s reduction the result is -300, so the
			// label switches to instant and both icons hide.
			if ((remainingTime - m_cachedTimeReduction) <= 0)
			{
				m_rightActionText2.SetKey("hangar_instant");
				m_rightActionMoneyIcon.SetActive(false);
				m_rightActionTimeIcon.SetActive(false);
			}
		}
		// Schedules itself again one second later, so the check repeats until CancelInvoke runs in
		// SetData or OnDisable.
		Invoke("CheckAdAvailable", 1);
	}
	
	private void HandleButtonLeftClicked()
	{
		OnButtonLeftClicked.InvokeSafe(this);
	}

	private void HandleButtonRightClicked()
	{
		OnButtonRightClicked.InvokeSafe(this);
	}
	
	private void UpdateTime(int seconds)
	{
		string landingIn = Localization.instance.GetText("hangar_available_in");
		string landingInReplaced = landingIn.Format(seconds.FormatPrettyTimeCeil());
		m_aircraftInfoText.SetText(landingInReplaced);
		
		// For example, with VCPToTime 60, 125 s gives ceil(2.08) = 3. A result of 0 s is raised to
		// 1, so the skip price is never shown as zero.
		int vcpToSkip = Mathf.CeilToInt((float)seconds / (float)ApplicationContext.current.serverPlayFab.datasets.configData.VCPToTime);
		vcpToSkip = Mathf.Max(vcpToSkip, 1);
		m_leftActionNumber.text = vcpToSkip.FormatPrettyCurrencies();
	}
	#endregion
}
#pragma warning restore 0649
