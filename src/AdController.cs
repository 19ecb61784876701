using System;
using System.Collections.Generic;

/// <summary>
/// The game's gate in front of the ad network (HeyzapAd): an ad of a placement ("TimeAd",
/// "PrizeAd") is offered only when the network has one ready and the placement's Repetitions allow
/// it. The reward events come only from the network: OnAdRewardedCompleted is raised only when the
/// network says the rewarded ad was watched to the end.
/// </summary>
public class AdController
{
    private static AdController m_instance;

    public static AdController Instance
    {
        get
        {
            if (m_instance == null)
            {
                m_instance = new AdController();
            }
            return m_instance;
        }
    }

    public event Action<AdType> OnAdRewardedCompleted;
    public event Action<AdType> OnAdRewardedNotCompleted;
    public event Action<AdType> OnAdFailed;

    private readonly Dictionary<string, Repetitions> m_repetitions = new Dictionary<string, Repetitions>();
    private string m_pendingPlacement;

    private AdController()
    {
    }

    public bool Initialized { get { return HeyzapAd.Instance.Initialized; } }

    public void Init(AdType adTypes)
    {
        HeyzapAd ads = HeyzapAd.Instance;
        ads.Init(adTypes);
        if (ads.Initialized)
        {
            ads.OnAdRewardedCompleted -= HandleRewardedCompleted;
            ads.OnAdRewardedCompleted += HandleRewardedCompleted;
            ads.OnAdRewardedNotCompleted -= HandleRewardedNotCompleted;
            ads.OnAdRewardedNotCompleted += HandleRewardedNotCompleted;
            ads.OnAdFailed -= HandleFailed;
            ads.OnAdFailed += HandleFailed;
        }
    }

    /// <summary>
    /// Replaces the rule of the placement.
    /// </summary>
    public void SetAdRepetitions(string placement, Repetitions repetitions)
    {
        m_repetitions[placement] = repetitions;
    }

    public bool CanShowAd(AdType adType, string placement)
    {
        HeyzapAd ads = HeyzapAd.Instance;
        if (!ads.Initialized || !ads.InitializedAdTypes.Contains(adType.Type))
        {
            return false;
        }

        Repetitions repetitions;
        if (placement != null && m_repetitions.TryGetValue(placement, out repetitions) && !repetitions.CanRepeat())
        {
            return false;
        }

        return ads.IsAdAvailable(adType);
    }

    /// <summary>
    /// When no ad can be shown, OnAdFailed is raised at once so the caller can restore its screen.
    /// </summary>
    public void ShowAd(AdType adType, string placement)
    {
        if (!CanShowAd(adType, placement))
        {
            RConsole.Log("No ad of type {0} available for {1}".Format(adType, placement), DebugTags.DEBUG_ADS);
            OnAdFailed.InvokeSafe(adType);
            return;
        }

        m_pendingPlacement = placement;
        HeyzapAd.Instance.ShowAd(adType);
    }

    private void HandleRewardedCompleted(AdType adType)
    {
        Repetitions repetitions;
        if (m_pendingPlacement != null && m_repetitions.TryGetValue(m_pendingPlacement, out repetitions))
        {
            repetitions.RegisterShown();
        }
        m_pendingPlacement = null;
        OnAdRewardedCompleted.InvokeSafe(adType);
    }

    private void HandleRewardedNotCompleted(AdType adType)
    {
        m_pendingPlacement = null;
        OnAdRewardedNotCompleted.InvokeSafe(adType);
    }

    private void HandleFailed(AdType adType)
    {
        m_pendingPlacement = null;
        OnAdFailed.InvokeSafe(adType);
    }
}
