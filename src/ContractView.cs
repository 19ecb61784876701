/*
 * Scroller cell that shows one offered contract: route cities, activity count, duration, route
 * reward, cost and a soft or premium reward. SetCallbacks binds the main and locked buttons to the
 * cell's data index. SetData stores the contract and renders it through RefreshCellView, which
 * draws only while the cell is active and the server context is initialised. A locked overlay
 * covers the cell when the player already holds a user contract or cannot open an air route.
 */
using System.Linq;
using System;
using EnhancedUI.EnhancedScroller;
using UnityEngine;
using UnityEngine.UI;

public class ContractView : EnhancedScrollerCellView
{
	[SerializeField]
	private UIIndexedButton m_button;

	[SerializeField]
	private Image m_background;

	[SerializeField]
	private GameObject m_buttonWhenLockedObj;

	[SerializeField]
	private UIIndexedButton m_buttonWhenLocked;

	[SerializeField]
	private TextLocalized m_lockedText;

	[SerializeField]
	private GameObject m_contractObj;

	[SerializeField]
	private TextLocalized m_contractRouteText;

	[SerializeField]
	private TextLocalized m_contractRouteCities;

	[SerializeField]
	private TextLocalized m_contractActivitiesNumber;

	[SerializeField]
	private TextLocalized m_contractDuration;

	[SerializeField]
	private TextLocalized m_contractRouteReward;

	[SerializeField]
	private TextLocalized m_contractRouteRewardTime;

	[SerializeField]
	private TextLocalized m_contractCost;

	[SerializeField]
	private Image m_contractRewardBg;

	[SerializeField]
	private TextLocalized m_contractReward;

	[SerializeField]
	private GameObject m_rewardSoft;

	[SerializeField]
	private GameObject m_rewardPremium;

	private const string BTN_NAME_FORMAT = "ContractView_{0}";

	private RW_Contract m_contract;

    private void Awake()
	{
		m_contractRouteRewardTime.SetKey("route_reward_time");
	}

	public void SetCallbacks(Action<int> onClick, Action<int> onLockedClick)
	{
		// Both buttons receive the current dataIndex value, so a cell reused for another row needs
		// this call again to report the right index.
		m_button.Init(onClick, dataIndex);
		m_buttonWhenLocked.Init(onLockedClick, dataIndex);
	}

	public void SetData(RW_Contract contract)
	{
		m_contract = contract;
		// Names the button after the contract, e.g. ContractID 12 gives "ContractView_12"; the
		// literal matches BTN_NAME_FORMAT.
		m_button.name = StringExt.Format("ContractView_{0}", m_contract.ContractID);
		InternalSetData();
	}

	private void InternalSetData()
	{
		// The normal background colour applies when RefreshContract is skipped; when it runs,
		// RefreshContract replaces it with white.
		m_background.color = StaticConf.ConstColor.BackgroundNormal;
		RefreshCellView();
	}

	public override void RefreshCellView()
	{
		// Skipped while the cell is inactive or before the server context is initialised, leaving
		// the previous content in place.
		if (base.active && ApplicationContext.current.isServerPlayfabInitialized)
		{
			RefreshContract();
		}
	}

	private void RefreshContract()
	{
		m_contractObj.SetActive(true);
		m_button.enabled = true;
		m_background.color = Color.white;
		m_contractRouteText.SetKey("flightlist_contract_route");
		RW_Airport hubAirport = RW_Main.GetAirport(m_contract.AirportHubID);
		// Only the first entry of AirportOthersID is shown; First() throws on an empty list.
		RW_Airport otherAirport = RW_Main.GetAirport(m_contract.AirportOthersID.First());
		m_contractRouteCities.SetText(StringExt.Format("{0} - {1}", hubAirport.City, otherAirport.City));
		string activitiesText = Localization.Get("flightlist_contract_activities");
		// The activity count fills the localized format string, e.g. 3 activities becomes that
		// key's text with 3 inserted.
		activitiesText = StringExt.Format(activitiesText, m_contract.Activities.Count);
		m_contractActivitiesNumber.SetText(activitiesText);
		m_contractDuration.SetText(AppUtils.FormatPrettyTime(m_contract.Duration));
		m_contractRouteReward.SetText(StringExt.Format("{0}", AppUtils.FormatPrettyCurrencies(m_contract.RouteReward)));
		// Cost is shown with a leading minus and the reward with a plus, so the two read as
		// outflow and gain.
		m_contractCost.SetText(StringExt.Format("-{0}", AppUtils.FormatPrettyCurrencies(m_contract.Cost)));
		string rewardString = string.Empty;
		// Soft reward takes precedence over premium. The colours are set only inside these
		// branches, so when neither reward is positive the text and its background keep the
		// colours from the cell's previous contract.
		if (m_contract.Reward > 0)
		{
			rewardString = StringExt.Format("+{0}", AppUtils.FormatPrettyCurrencies(m_contract.Reward));
			m_contractReward.textComponent.color = StaticConf.ConstColor.ContractSoftReward;
			m_contractRewardBg.color = StaticConf.ConstColor.ContractSoftRewardBg;
		}
		else if (m_contract.RewardVCP > 0)
		{
			rewardString = StringExt.Format("+{0}", AppUtils.FormatPrettyCurrencies(m_contract.RewardVCP));
			m_contractReward.textComponent.color = StaticConf.ConstColor.ContractPremiumReward;
			m_contractRewardBg.color = StaticConf.ConstColor.ContractPremiumRewardBg;
		}
		m_rewardSoft.SetActive(m_contract.Reward > 0);
		m_rewardPremium.SetActive(m_contract.RewardVCP > 0);
		m_contractReward.SetText(rewardString);
		// An existing user contract takes precedence. The lock message names the airplane of the
		// first user contract, looked up in the datasets by its AirplaneID.
		if (ApplicationContext.current.serverPlayFab.playerData.userContracts.Count > 0)
		{
			string airplaneName = ApplicationContext.current.serverPlayFab.datasets.GetAirplane(ApplicationContext.current.serverPlayFab.playerData.userContracts.First().AirplaneID).AirplaneName;
			m_lockedText.SetText(StringExt.Format(Localization.Get("flightlist_contract_lockedbyothercontract"), airplaneName));
			m_buttonWhenLockedObj.SetActive(true);
		}
		else if (!ApplicationContext.current.serverPlayFab.playerData.CanOpenAirRoute())
		{
			// Reached only when the player has no user contract but CanOpenAirRoute returns false.
			m_lockedText.SetKey("flightlist_contract_lockedbynoroutes");
			m_buttonWhenLockedObj.SetActive(true);
		}
		else
		{
			// No lock applies, so the overlay is hidden and the main button stays reachable.
			m_buttonWhenLockedObj.SetActive(false);
		}
	}
}
