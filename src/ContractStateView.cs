/*
 * Shows one user contract as completed, expired or in progress. Each Refresh method first fills
 * the shared route, activity-count and reward fields through InitContractInfo, then sets the
 * title, rebinds the action button and makes the object visible. The in-progress path starts a
 * Timer that rewrites the remaining-time label each tick and raises the caller's expiry callback
 * at the end; Dispose stops that timer. The completed path also starts a once-a-second check of
 * rewarded-ad availability, which decides whether the bonus button shows and runs until the
 * component is disabled.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class ContractStateView : MonoBehaviour
{
	[SerializeField]
	private TextLocalized m_titleText;

	[SerializeField]
	private TextLocalized m_routeText;

	[SerializeField]
	private TextLocalized m_expirationText;

	[SerializeField]
	private TextLocalized m_contractTime;

	[SerializeField]
	private TextLocalized m_activitiesProgressText;

	[SerializeField]
	private TextLocalized m_rewardHText;

	[SerializeField]
	private TextLocalized m_rewardTimeText;

	[SerializeField]
	private TextLocalized m_rewardText;

	[SerializeField]
	private HorizontalLayoutGroup m_buttonsLayout;

	[SerializeField]
	private UIBaseButton m_actionButton;

	[SerializeField]
	private UIBaseButton m_rewardButton;

	[SerializeField]
	private UIBaseButton m_winButton;

	[SerializeField]
	private GameObject m_rewardSoft;

	[SerializeField]
	private GameObject m_rewardPremium;

	private const string ROUTE_FORMAT = "{0} - {1}";

	private Timer m_contractTimer = new Timer();

    private void Awake()
	{
		// These two labels get their keys once here; no Refresh method changes them afterwards.
		m_expirationText.SetKey("flightlist_expiration");
		m_rewardTimeText.SetKey("route_reward_time");
	}

	public void RefreshCompleted(UserContractData contract, UnityAction onContractCollect, UnityAction onCollectWithBonus)
	{
		InitContractInfo(contract);
		m_titleText.SetKey("flightlist_contract_completed_title");
		m_actionButton.SetLabelKey("flightlist_collect");
		m_actionButton.Init(onContractCollect);
		// The bonus label comes from a localized format string, with the configured contract ad
		// bonus inserted as its first argument.
		m_rewardButton.SetLabelKey(StringExt.Format(Localization.Get("flightlist_collect_adbonus"), ApplicationContext.current.serverPlayFab.datasets.configData.AdsRewardBonusContract));
		m_rewardButton.Init(onCollectWithBonus);
		// CheckAdAvailable schedules itself again, so this call starts a repeating check that only
		// OnDisable cancels.
		CheckAdAvailable();
		Show();
	}

	public void RefreshExpired(UserContractData contract, UnityAction onContractRemove)
	{
		InitContractInfo(contract);
		m_titleText.SetKey("flightlist_contract_expired_title");
		m_actionButton.SetLabelKey("flightlist_remove_contract");
		m_actionButton.Init(onContractRemove);
		Show();
	}

	public void RefreshInProgress(UserContractData contract, Action onContractExpired, UnityAction onContractCancel)
	{
		InitContractInfo(contract);
		m_titleText.SetKey("flightlist_contract_in_progress_title");
		m_actionButton.SetLabelKey("flightlist_cancel_contract");
		m_actionButton.Init(onContractCancel);
		// Remaining whole seconds until the contract's end timestamp, e.g. EndTS 1000 with the
		// current stamp at 940 gives 60. At zero or below, no timer starts and the time label
		// keeps whatever text it had.
		int remainingSeconds = contract.EndTS - RW_Main.TimeUtc.ToTimeStamp();
		if (remainingSeconds > 0)
		{
			// Writes the label at once so it does not stay stale until the first timer tick.
			UpdateContractTime(remainingSeconds);
			// Removing each handler before adding it stops repeated refreshes from subscribing the
			// same delegate twice, which would otherwise run it twice per tick.
			m_contractTimer.OnTimerUpdate -= UpdateContractTime;
			m_contractTimer.OnTimerUpdate += UpdateContractTime;
			m_contractTimer.OnTimerEndOneShot -= onContractExpired;
			m_contractTimer.OnTimerEndOneShot += onContractExpired;
			m_contractTimer.StartTimer(remainingSeconds);
		}
		Show();
	}

	private void InitContractInfo(UserContractData contract)
	{
		// The hub city is always listed first, e.g. "CityA - CityB".
		m_routeText.SetText(StringExt.Format("{0} - {1}", contract.AirportHub.City, contract.AirportOther.City));
		m_activitiesProgressText.SetText(StringExt.Format(Localization.Get("flightlist_contract_activities_progress"), contract.GetActivitiesCompletedCount(), contract.SlotActivities.Count));
		m_rewardHText.SetText(StringExt.Format("{0}", AppUtils.FormatPrettyCurrencies(contract.Revenue)));
		string rewardString = string.Empty;
		// The soft reward wins for the text when both are positive, yet the two lines after this
		// block can activate both icons. When neither is positive, the text is empty and both
		// icons are hidden.
		if (contract.Reward > 0)
		{
			rewardString = StringExt.Format("+{0}", AppUtils.FormatPrettyCurrencies(contract.Reward));
		}
		else if (contract.RewardVCP > 0)
		{
			rewardString = StringExt.Format("+{0}", AppUtils.FormatPrettyCurrencies(contract.RewardVCP));
		}
		m_rewardSoft.SetActive(contract.Reward > 0);
		m_rewardPremium.SetActive(contract.RewardVCP > 0);
		m_rewardText.SetText(rewardString);
	}

	private void UpdateContractTime(int seconds)
	{
		m_contractTime.SetText(AppUtils.FormatPrettyTimeCeil(seconds));
	}

	public void Show()
	{
		base.gameObject.SetActive(true);
	}

	public void Hide()
	{
		base.gameObject.SetActive(false);
	}

	public void Dispose()
	{
		// Only stops the countdown; the handlers added in RefreshInProgress stay subscribed to the
		// timer.
		m_contractTimer.StopTimer(false);
	}

	private void CheckAdAvailable()
	{
		// Availability is checked for a rewarded ad under the "PrizeAd" placement name.
		if (AdController.Instance.CanShowAd(AdType.Types.REWARDED, "PrizeAd"))
		{
			if (m_buttonsLayout != null)
			{
				m_buttonsLayout.padding.left = 0;
			}
			m_rewardButton.gameObject.SetActive(true);
		}
		else
		{
			if (m_buttonsLayout != null)
			{
				// With the bonus button hidden, the layout gets 35 units of left padding; with it
				// shown, the padding is 0.
				m_buttonsLayout.padding.left = 35;
			}
			m_rewardButton.gameObject.SetActive(false);
		}
		// Runs this method again after one second, which keeps the button in step with ad
		// availability while the panel is open.
		base.Invoke("CheckAdAvailable", 1f);
	}

	private void OnDisable()
	{
		// Cancels every pending Invoke on this component, ending the ad check loop.
		CancelInvoke();
	}
}
