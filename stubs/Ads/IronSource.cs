// Stand-in for the ad mediation SDK (IronSource, IronSourceEvents, ...): ads are always available; a shown ad opens and closes on the next frame, a rewarded one pays first.
using System;
using UnityEngine;

public static class IronSourceAdUnits
{
    public const string REWARDED_VIDEO = "rewardedvideo";
    public const string INTERSTITIAL = "interstitial";
}

public class IronSourceError
{
    readonly int code;
    readonly string description;

    public IronSourceError(int errorCode, string errorDescription)
    {
        code = errorCode;
        description = errorDescription;
    }

    public int getCode()
    {
        return code;
    }

    public string getDescription()
    {
        return description;
    }
}

public class IronSourcePlacement
{
    readonly string placementName;
    readonly string rewardName;
    readonly int rewardAmount;

    public IronSourcePlacement(string placementName, string rewardName, int rewardAmount)
    {
        this.placementName = placementName;
        this.rewardName = rewardName;
        this.rewardAmount = rewardAmount;
    }

    public string getPlacementName()
    {
        return placementName;
    }

    public string getRewardName()
    {
        return rewardName;
    }

    public int getRewardAmount()
    {
        return rewardAmount;
    }
}

public static class IronSourceEvents
{
    public static event Action<bool> onRewardedVideoAvailabilityChangedEvent;
    public static event Action onRewardedVideoAdOpenedEvent;
    public static event Action<IronSourcePlacement> onRewardedVideoAdRewardedEvent;
    public static event Action onRewardedVideoAdClosedEvent;
    public static event Action<IronSourceError> onRewardedVideoAdShowFailedEvent;
    public static event Action onInterstitialAdReadyEvent;
    public static event Action<IronSourceError> onInterstitialAdLoadFailedEvent;
    public static event Action onInterstitialAdOpenedEvent;
    public static event Action onInterstitialAdClosedEvent;
    public static event Action<IronSourceError> onInterstitialAdShowFailedEvent;

    internal static void RaiseRewardedAvailable()
    {
        onRewardedVideoAvailabilityChangedEvent?.Invoke(true);
    }

    internal static void RaiseRewardedShown(string placement)
    {
        onRewardedVideoAdOpenedEvent?.Invoke();
        // The reward is always one unit named Reward; in the real SDK the reward name and amount
        // come from the placement's settings on the server.
        onRewardedVideoAdRewardedEvent?.Invoke(new IronSourcePlacement(placement ?? "DefaultRewardedVideo", "Reward", 1));
        onRewardedVideoAdClosedEvent?.Invoke();
    }

    internal static void RaiseInterstitialReady()
    {
        onInterstitialAdReadyEvent?.Invoke();
    }

    internal static void RaiseInterstitialShown()
    {
        onInterstitialAdOpenedEvent?.Invoke();
        onInterstitialAdClosedEvent?.Invoke();
    }
}

public class IronSource
{
    static readonly IronSource agent = new IronSource();

    public static IronSource Agent
    {
        get { return agent; }
    }

    public void init(string appKey, params string[] adUnits)
    {
        Debug.Log("[Ads] mediation init");
        // Only rewarded availability is raised after init, and only as true; the real SDK raises
        // it whenever availability changes and never promises it.
        NextFrame(IronSourceEvents.RaiseRewardedAvailable);
    }

    /// <summary>
    /// Does nothing here; the real call writes an integration report to the log.
    /// </summary>
    public void validateIntegration()
    {
    }

    public void shouldTrackNetworkState(bool track)
    {
    }

    public void onApplicationPause(bool isPaused)
    {
    }

    public bool isRewardedVideoAvailable()
    {
        return true;
    }

    public void showRewardedVideo(string placementName = null)
    {
        NextFrame(() => IronSourceEvents.RaiseRewardedShown(placementName));
    }

    public void loadInterstitial()
    {
        NextFrame(IronSourceEvents.RaiseInterstitialReady);
    }

    public bool isInterstitialReady()
    {
        return true;
    }

    /// <summary>
    /// The placement name is ignored in this stub, while the real SDK shows the ad set up for that
    /// placement.
    /// </summary>
    public void showInterstitial(string placementName = null)
    {
        NextFrame(IronSourceEvents.RaiseInterstitialShown);
    }

    static void NextFrame(Action action)
    {
        Action step = null;
        step = () =>
        {
            EngineLoop.OnFrame -= step;
            action();
        };
        EngineLoop.OnFrame += step;
    }
}
