/*
 * Wraps the Heyzap ad SDK in a singleton that is created on first use. Init starts the SDK once
 * and registers display listeners only for the requested ad types. Availability checks and show
 * requests are then routed by ad type. Each listener tags the SDK's state string with its own ad
 * type and passes it to AdEventChangeCallback, which raises the matching public Action.
 */
using System;
using Heyzap;
using UnityEngine;

public class HeyzapAd
{
	private static HeyzapAd instance;

	private const string PUBLISHER_ID = "YOUR_PUBLISHER_ID";

	private const string AD_STATE_SHOW = "show";

	private const string AD_STATE_HIDE = "hide";

	private const string AD_STATE_FAILED = "failed";

	private const string AD_STATE_AVAILABLE = "available";

	private const string AD_STATE_FETCH_FAILED = "fetch_failed";

	private const string AD_STATE_AUDIO_STARTING = "audio_starting";

	private const string AD_STATE_AUDIO_FINISHED = "audio_finished";

	private const string AD_STATE_REWARDED_COMPLETED = "incentivized_result_complete";

	private const string AD_STATE_REWARDED_NOT_COMPLETED = "incentivized_result_incomplete";

	private bool initialized;

	/// <summary>
	/// Holds the types accepted by the successful Init call, and stays NONE until then.
	/// </summary>
	private AdType initializedAdTypes = AdType.Types.NONE;

	public Action<AdType> OnAdShown;

	public Action<AdType> OnAdHidden;

	public Action<AdType> OnAdFailed;

	public Action<AdType> OnAdAvailable;

	public Action<AdType> OnAdFetchFailed;

	public Action<AdType> OnAdAudioStarting;

	public Action<AdType> OnAdAudioFinished;

	public Action<AdType> OnAdRewardedCompleted;

	public Action<AdType> OnAdRewardedNotCompleted;

	/// <summary>
	/// The private constructor means this getter is the only way to get an instance.
	/// </summary>
	public static HeyzapAd Instance
	{
		get
		{
			if (instance == null)
			{
				instance = new HeyzapAd();
			}
			return instance;
		}
		private set
		{
		}
	}

	public bool Initialized => initialized;

	public AdType InitializedAdTypes => initializedAdTypes;

	private HeyzapAd()
	{
	}

	/// <summary>
	/// A second call or a NONE argument only logs an error and changes nothing. Otherwise the SDK
	/// is started and listeners are hooked up, and only after that are the types recorded and the
	/// flag set.
	/// </summary>
	public void Init(AdType adTypes)
	{
		if (initialized)
		{
			Debug.LogError("HeyzapAd already initialized!");
		}
		else if (adTypes == AdType.Types.NONE)
		{
			Debug.LogError("HeyzapAd must be initialized with some types!");
		}
		else
		{
			HeyzapAds.Start(PUBLISHER_ID, 0);
			if (adTypes.Contains(AdType.Types.INTERSTITIAL))
			{
				HZInterstitialAd.AdDisplayListener listener = InterstitialEventChangeCallback;
				HZInterstitialAd.SetDisplayListener(listener);
			}
			if (adTypes.Contains(AdType.Types.REWARDED))
			{
				// Rewarded ads are fetched here during setup, while interstitials get no fetch
				// call.
				HZIncentivizedAd.Fetch();
				HZIncentivizedAd.AdDisplayListener listener2 = RewardedEventChangeCallback;
				HZIncentivizedAd.SetDisplayListener(listener2);
			}
			initializedAdTypes = adTypes;
			initialized = true;
		}
	}

	public void ShowTestSuite()
	{
		HeyzapAds.ShowMediationTestSuite();
	}

	/// <summary>
	/// Dispatches on the argument's single Type; any other type logs an error and reports the ad as
	/// unavailable.
	/// </summary>
	public bool IsAdAvailable(AdType adType)
	{
		switch (adType.Type)
		{
		case AdType.Types.INTERSTITIAL:
			return IsInterstitialAvailable();
		case AdType.Types.REWARDED:
			return IsRewardedAvailable();
		default:
			Debug.LogErrorFormat("Availibility check for ad of type {0} not implemented/supported!", adType);
			return false;
		}
	}

	public bool IsInterstitialAvailable()
	{
		return HZInterstitialAd.IsAvailable();
	}

	public bool IsRewardedAvailable()
	{
		return HZIncentivizedAd.IsAvailable();
	}

	/// <summary>
	/// Shows the ad without checking Initialized or availability; unsupported types only log an
	/// error.
	/// </summary>
	public void ShowAd(AdType adType)
	{
		switch (adType.Type)
		{
		case AdType.Types.INTERSTITIAL:
			HZInterstitialAd.Show();
			break;
		case AdType.Types.REWARDED:
			HZIncentivizedAd.Show();
			break;
		default:
			Debug.LogErrorFormat("Show for ad of type {0} not implemented/supported!", adType);
			break;
		}
	}

	/// <summary>
	/// The SDK's second argument is dropped, and only the state string and a fixed ad type are
	/// forwarded.
	/// </summary>
	private void InterstitialEventChangeCallback(string adState, string unused)
	{
		AdEventChangeCallback(AdType.Types.INTERSTITIAL, adState);
	}

	private void RewardedEventChangeCallback(string adState, string unused)
	{
		AdEventChangeCallback(AdType.Types.REWARDED, adState);
	}

	/// <summary>
	/// Every state is logged under the ads debug tag, then the one event whose string matches
	/// exactly is raised; unrecognised states are only logged. For example, a rewarded callback
	/// with incentivized_result_complete raises OnAdRewardedCompleted with the rewarded type.
	/// </summary>
	private void AdEventChangeCallback(AdType adTypes, string adState)
	{
		RConsole.Log(StringExt.Format("State of ad of type {0}: {1}", adTypes, adState), DebugTags.DEBUG_ADS);
		if (adState.Equals("show"))
		{
			OnAdShown.InvokeSafe(adTypes);
		}
		else if (adState.Equals("hide"))
		{
			OnAdHidden.InvokeSafe(adTypes);
		}
		else if (adState.Equals("failed"))
		{
			OnAdFailed.InvokeSafe(adTypes);
		}
		else if (adState.Equals("available"))
		{
			OnAdAvailable.InvokeSafe(adTypes);
		}
		else if (adState.Equals("fetch_failed"))
		{
			OnAdFetchFailed.InvokeSafe(adTypes);
		}
		else if (adState.Equals("audio_starting"))
		{
			OnAdAudioStarting.InvokeSafe(adTypes);
		}
		else if (adState.Equals("audio_finished"))
		{
			OnAdAudioFinished.InvokeSafe(adTypes);
		}
		else if (adState.Equals("incentivized_result_complete"))
		{
			OnAdRewardedCompleted.InvokeSafe(adTypes);
		}
		else if (adState.Equals("incentivized_result_incomplete"))
		{
			OnAdRewardedNotCompleted.InvokeSafe(adTypes);
		}
	}
}
