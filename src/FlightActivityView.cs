using System;
using EnhancedUI.EnhancedScroller;
using UnityEngine;
using UnityEngine.U2D;
using UnityEngine.UI;

#pragma warning disable 0649
/// <summary>
/// Collapsed scroller cell of one flight activity in the map's activity list: airplane, activity
/// type, destination, flight, state and reward. A tap selects the cell (the list then shows its
/// detail view). While the activity's slot recharges, the cell shows the time left and offers to
/// refresh the slot with premium or to shorten the wait with an ad. Cells are reused, so SetData
/// resets everything an earlier activity may have changed.
/// </summary>
public class FlightActivityView : EnhancedScrollerCellView
{
	[SerializeField]
	private UIIndexedButton m_selectButton;

	[SerializeField]
	private Image m_background;

	[SerializeField]
	private Image m_airplaneImage;

	[SerializeField]
	private Image m_activityTypeIcon;

	[SerializeField]
	private TextLocalized m_targetAirport;

	[SerializeField]
	private TextLocalized m_flightID;

	[SerializeField]
	private Image m_stateBackground;

	[SerializeField]
	private TextLocalized m_stateText;

	[SerializeField]
	private GameObject m_softIcon;

	[SerializeField]
	private GameObject m_fpIcon;

	[SerializeField]
	private Text m_earn;

	[SerializeField]
	private GameObject m_bottomBorder;

	[Header("Recharging slot")]

	[SerializeField]
	private GameObject m_rechargingGroup;

	[SerializeField]
	private Text m_rechargeTime;

	[SerializeField]
	private UIBaseButton m_forceRefreshButton;

	[SerializeField]
	private UIBaseButton m_reduceTimeButton;

	private RW_FlightActivity m_flightActivity;

	private SpriteAtlas m_atlas;

	private bool m_isLastData;

	private Timer m_timer;

	private Action<int> OnSelect;

	private Action<RW_FlightActivity> OnForceRefreshSlot;

	private Action<RW_FlightActivity> OnReduceTimeSlot;

	private void Awake()
	{
		m_timer = new Timer();
	}

	public void SetCallbacks(Action<int> onSelect, Action<RW_FlightActivity> onForceRefreshSlot, Action<RW_FlightActivity> onReduceTimeSlot)
	{
		OnSelect = onSelect;
		OnForceRefreshSlot = onForceRefreshSlot;
		OnReduceTimeSlot = onReduceTimeSlot;
	}

	public void SetData(SpriteAtlas atlas, RW_FlightActivity flightActivity, bool isLastData)
	{
		m_atlas = atlas;
		m_flightActivity = flightActivity;
		m_isLastData = isLastData;
		m_selectButton.name = StringExt.Format("FlightActivityView_{0}", m_flightActivity.Flight.flightID);

		// The previous activity's countdown must not keep writing into this recycled cell.
		m_timer.OnTimerUpdate -= OnRechargeTimerUpdate;
		m_timer.StopTimer(false);
		CancelInvoke();

		RefreshCellView();
	}

	public override void RefreshCellView()
	{
		if (m_flightActivity == null || !ApplicationContext.current.isServerPlayfabInitialized)
		{
			return;
		}

		m_selectButton.Init(HandleSelectClick, dataIndex);
		m_forceRefreshButton.Init(HandleForceRefreshClick);
		m_reduceTimeButton.Init(HandleReduceTimeClick);
		m_bottomBorder.SetActive(m_isLastData);

		// An owned airport's placeholder (NO_ACTIVITY) has a flight with no airports to show.
		if (m_flightActivity.State == RW_FlightActivityState.NO_ACTIVITY)
		{
			return;
		}

		if (m_flightActivity.isGrindActivity)
		{
			m_background.color = m_flightActivity.IsRewardInSoft ? StaticConf.ConstColor.BackgroundGrindSoft : StaticConf.ConstColor.BackgroundGrindPP;
		}
		else
		{
			m_background.color = StaticConf.ConstColor.BackgroundNormal;
		}

		m_airplaneImage.sprite = m_atlas.GetSprite(StaticConf.IconName.GetImageName(m_flightActivity.Flight.AircraftID));
		m_activityTypeIcon.sprite = m_atlas.GetSprite(StaticConf.IconName.GetFlightActivityTypeIcon(m_flightActivity.Type));
		m_targetAirport.text = StringExt.Format("<b>{0}</b> {1}", m_flightActivity.ActivtyAirport.IataCode, m_flightActivity.ActivtyAirport.City);
		string flightDesc = Localization.instance.GetText(LocalizationKeys.Briefing.GetFlightDescKey(m_flightActivity));
		m_flightID.text = StringExt.Format("{0} <b>{1}</b>", flightDesc, m_flightActivity.Flight.CarrierAndNumber);

		Color stateColor = StaticConf.ConstColor.GetColorFromState(m_flightActivity.State);
		m_stateBackground.color = stateColor;
		m_stateText.SetKey(LocalizationKeys.FlightList.GetKeyFromState(m_flightActivity.State, m_flightActivity.Type, true));

		if (m_flightActivity.IsRewardInSoft)
		{
			m_earn.text = StringExt.Format("+{0}", AppUtils.FormatPrettyCurrencies(m_flightActivity.SimulationSoftMaxReward + m_flightActivity.CurrFlightTimeSoftReward));
		}
		else
		{
			m_earn.text = StringExt.Format("+{0}", AppUtils.FormatPrettyCurrencies(m_flightActivity.SimulationPPMaxReward));
		}
		m_softIcon.SetActive(m_flightActivity.IsRewardInSoft);
		m_fpIcon.SetActive(!m_flightActivity.IsRewardInSoft);

		bool recharging = m_flightActivity.UserSlot != null && m_flightActivity.UserSlot.isRecharging;
		m_rechargingGroup.SetActive(recharging);
		if (recharging)
		{
			int seconds = Mathf.Max(0, m_flightActivity.UserSlot.RefreshFinishDate - ApplicationContext.current.serverPlayFab.ServerTimeStamp);
			OnRechargeTimerUpdate(seconds);
			if (seconds > 0 && !m_timer.isRunning)
			{
				m_timer.OnTimerUpdate -= OnRechargeTimerUpdate;
				m_timer.OnTimerUpdate += OnRechargeTimerUpdate;
				m_timer.StartTimer(seconds);
			}
			CheckAdAvailable();
		}
	}

	private void OnDisable()
	{
		CancelInvoke();
	}

	private void OnRechargeTimerUpdate(int seconds)
	{
		m_rechargeTime.text = seconds.FormatPrettyTimeCeil();
	}

	/// <summary>
	/// Polls once a second while the slot recharges: the ad offer shows only while a rewarded ad
	/// can be shown.
	/// </summary>
	private void CheckAdAvailable()
	{
		m_reduceTimeButton.gameObject.SetActive(AdController.Instance.CanShowAd(AdType.Types.REWARDED, "TimeAd"));
		Invoke("CheckAdAvailable", 1);
	}

	private void HandleSelectClick(int dataIdx)
	{
		OnSelect.InvokeSafe(dataIdx);
	}

	private void HandleForceRefreshClick()
	{
		OnForceRefreshSlot.InvokeSafe(m_flightActivity);
	}

	private void HandleReduceTimeClick()
	{
		OnReduceTimeSlot.InvokeSafe(m_flightActivity);
	}
}
#pragma warning restore 0649
