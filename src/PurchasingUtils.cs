/*
 * Checks the player's soft, pilot-point and premium balances against a price and reports any
 * shortfall. StatusInfo converts a shortfall into premium currency using the config rates. Each
 * check returns a StatusInfo whose status names the shortfall, and LaunchGAEvent reports the
 * resulting conversion to analytics. Before the server data is initialized, every check reports OK
 * or 0.
 */
using System;
using UnityEngine;

public class PurchasingUtils
{
	public enum Status
	{
		OK,
		NEED_SOFT_CURRENCY,
		NEED_PILOT_POINTS,
		LICENSE_IN_PROGRESS
	}

	public class StatusInfo
	{
		public Status status
		{
			get;
			set;
		}

		public int softCurrencyNeeded
		{
			get;
			set;
		}

		public int pilotPointsNeeded
		{
			get;
			set;
		}

		public int VCPCostToCompleteInProgressLicense
		{
			get;
			set;
		}

		/// <summary>
		/// Sum of both conversions. For example, with VCPToVCS 100 and 250 soft missing, the soft
		/// part is ceil(2.5) = 3.
		/// </summary>
		public int premiumNeeded
		{
			get
			{
				return premiumForBuySoftCurrencyNeeded + premiumForBuyPilotPointsNeeded;
			}
		}

		public int premiumForBuySoftCurrencyNeeded
		{
			get
			{
				return ConvertVcsToVcp(softCurrencyNeeded);
			}
		}

		public int premiumForBuyPilotPointsNeeded
		{
			get
			{
				return ConvertPPToVcp(pilotPointsNeeded);
			}
		}

		/// <summary>
		/// Only non-OK statuses are reported. The premium sink adds the in-progress license cost.
		/// The source is soft currency when some is missing, otherwise pilot points. An error is
		/// logged when neither is missing and the premium total is 0.
		/// </summary>
		public void LaunchGAEvent()
		{
			if (status != Status.OK)
			{
				string currentMainView = GAEvents.GetCurrentMainView();
				RAnalytics.DesignEvents("MONEYCONVERSION", "Confirm", GAEvents.PlayerLevel);
				RAnalytics.DesignEvents("MONEYCONVERSION", "ConfirmFrom", currentMainView, GAEvents.PlayerLevel);
				int num = premiumNeeded;
				if (status == Status.LICENSE_IN_PROGRESS)
				{
					num += VCPCostToCompleteInProgressLicense;
				}
				RAnalytics.SinkResource(RAnalytics.Currencies.Hard, num, RAnalytics.ItemTypes.MoneyConv, currentMainView);
				if (softCurrencyNeeded > 0)
				{
					RAnalytics.SourceResource(RAnalytics.Currencies.Soft, softCurrencyNeeded, RAnalytics.ItemTypes.MoneyConv, currentMainView);
				}
				else if (pilotPointsNeeded > 0)
				{
					RAnalytics.SourceResource(RAnalytics.Currencies.FP, pilotPointsNeeded, RAnalytics.ItemTypes.MoneyConv, currentMainView);
				}
				else if (num == 0)
				{
					Debug.LogError("Analytics MoneyConv Error: no source soft or pp - sink hard " + num + " from " + currentMainView);
				}
			}
		}
	}

	public static StatusInfo CheckSoftCurrency(int value)
	{
		return CheckSoftCurrency(value, checkInProgressLicense: false);
	}

	public static StatusInfo CheckSoftCurrencyForLicense(int value)
	{
		return CheckSoftCurrency(value, checkInProgressLicense: true);
	}

	private static StatusInfo CheckSoftCurrency(int value, bool checkInProgressLicense)
	{
		StatusInfo statusInfo = new StatusInfo();
		statusInfo.status = Status.OK;
		if (ApplicationContext.current.serverPlayFab.isInitialized)
		{
			if (value > ApplicationContext.current.serverPlayFab.playerData.userCurrency.SoftCurrency)
			{
				statusInfo.softCurrencyNeeded = value - ApplicationContext.current.serverPlayFab.playerData.userCurrency.SoftCurrency;
				statusInfo.status = Status.NEED_SOFT_CURRENCY;
			}
			// The license check runs after the soft check. A positive license cost replaces
			// NEED_SOFT_CURRENCY with LICENSE_IN_PROGRESS, while softCurrencyNeeded stays filled.
			if (checkInProgressLicense)
			{
				statusInfo.VCPCostToCompleteInProgressLicense = GetVCPCostToCompleteInProgressLicense();
				if (statusInfo.VCPCostToCompleteInProgressLicense > 0)
				{
					statusInfo.status = Status.LICENSE_IN_PROGRESS;
				}
			}
		}
		return statusInfo;
	}

	public static StatusInfo CheckPilotPointsCurrency(int value)
	{
		StatusInfo statusInfo = new StatusInfo();
		statusInfo.status = Status.OK;
		if (ApplicationContext.current.serverPlayFab.isInitialized && value > ApplicationContext.current.serverPlayFab.playerData.userCurrency.PilotPointCurrency)
		{
			statusInfo.pilotPointsNeeded = value - ApplicationContext.current.serverPlayFab.playerData.userCurrency.PilotPointCurrency;
			statusInfo.status = Status.NEED_PILOT_POINTS;
		}
		return statusInfo;
	}

	/// <summary>
	/// Returns the missing premium amount, or 0 when the balance covers it or the server is not
	/// initialized.
	/// </summary>
	public static int CheckPremiumCurrency(int value)
	{
		int result = 0;
		ApplicationContext current = ApplicationContext.current;
		if (current.isServerPlayfabInitialized)
		{
			PlayerData playerData = current.serverPlayFab.playerData;
			if (value > playerData.userCurrency.PremiumCurrency)
			{
				result = value - playerData.userCurrency.PremiumCurrency;
			}
		}
		return result;
	}

	private static int GetVCPCostToCompleteInProgressLicense()
	{
		int num = 0;
		LicenseData inProgressLicense = ApplicationContext.current.serverPlayFab.playerData.GetInProgressLicense();
		if (inProgressLicense != null)
		{
			// The cost is the instant finish cost plus the license's exam-skip cost.
			num = ApplicationContext.current.serverPlayFab.playerData.GetFinishLicenseInstantCost(inProgressLicense);
			num += inProgressLicense.VCPSkipExam;
		}
		return num;
	}

	public static int ConvertVcsToVcp(int VCS)
	{
		// Float division followed by a ceiling means any remainder rounds up. For example, 25 at a
		// rate of 10 gives 3.
		return (int)Math.Ceiling((float)VCS / (float)ApplicationContext.current.serverPlayFab.datasets.configData.VCPToVCS);
	}

	public static int ConvertPPToVcp(int PP)
	{
		return (int)Math.Ceiling((float)PP / (float)ApplicationContext.current.serverPlayFab.datasets.configData.VCPToPP);
	}
}
