/*
 * Adapts the IronSource SDK to the shared ads controller. Init attaches handlers to the SDK's
 * static events and then starts the SDK for both ad units; the handlers turn SDK events into the
 * callbacks held in the base class fields. A reward show stores its success and failure callbacks,
 * the rewarded event sets a flag, and the close event uses that flag to pick which one runs.
 * Interstitials are loaded in InitInterstitialAd, and again whenever a show is asked for before
 * one is ready or a show fails. OnDestroy removes the same handlers.
 */
using UnityEngine;
using UnityEngine.Events;

// The IronSource network: interstitials are loaded on request, reward videos load themselves and
// report their availability.
public class IronSourceMediationController : AdsMediationController
{
    public string m_AppKey;

    private bool m_IsRewarded;

    public override void Init()
    {
        base.Init();
        // Subscribing before IronSource.Agent.init means any event the SDK raises from then on
        // finds a handler.
        IronSourceEvents.onRewardedVideoAvailabilityChangedEvent += OnRewardedVideoAvailabilityChanged;
        IronSourceEvents.onRewardedVideoAdRewardedEvent += OnRewardedVideoAdRewarded;
        IronSourceEvents.onRewardedVideoAdClosedEvent += OnRewardedVideoAdClosed;
        IronSourceEvents.onRewardedVideoAdShowFailedEvent += OnRewardedVideoAdShowFailed;
        IronSourceEvents.onInterstitialAdReadyEvent += OnInterstitialAdReady;
        IronSourceEvents.onInterstitialAdLoadFailedEvent += OnInterstitialAdLoadFailed;
        IronSourceEvents.onInterstitialAdClosedEvent += OnInterstitialAdClosed;
        IronSourceEvents.onInterstitialAdShowFailedEvent += OnInterstitialAdShowFailed;
        IronSource.Agent.init(m_AppKey, IronSourceAdUnits.REWARDED_VIDEO, IronSourceAdUnits.INTERSTITIAL);
        IronSource.Agent.shouldTrackNetworkState(true);
    }

    public override void InitInterstitialAd(UnityAction onClosed, UnityAction onFailedToLoad, UnityAction onLoaded)
    {
        // The callbacks go to the base first, then the first interstitial load is started.
        base.InitInterstitialAd(onClosed, onFailedToLoad, onLoaded);
        RequestInterstitialAd();
    }

    public override void RequestInterstitialAd()
    {
        IronSource.Agent.loadInterstitial();
    }

    public override bool IsInterstitialLoaded()
    {
        return IronSource.Agent.isInterstitialReady();
    }

    public override void ShowInterstitialAd()
    {
        if (IronSource.Agent.isInterstitialReady())
        {
            IronSource.Agent.showInterstitial();
        }
        else
        {
            // When nothing is ready no ad is shown and a load starts instead, so a later call can
            // succeed; no closed callback runs in this case.
            RequestInterstitialAd();
        }
    }

    // Reward videos are fetched by the network itself; nothing to request.
    public override void RequestRewardVideoAd()
    {
    }

    public override bool IsRewardVideoLoaded()
    {
        return IronSource.Agent.isRewardedVideoAvailable();
    }

    public override void ShowRewardVideoAd(UnityAction successCallback, UnityAction failedCallback)
    {
        m_OnRewardSuccess = successCallback;
        m_OnRewardFailed = failedCallback;
        // Cleared for each show, so a rewarded event from an earlier video cannot pay this one.
        m_IsRewarded = false;
        IronSource.Agent.showRewardedVideo();
    }

    void OnRewardedVideoAvailabilityChanged(bool available)
    {
        // Only a change to unavailable is reported; becoming available fires nothing here.
        if (!available && m_OnRewardVideoFailedToLoad != null)
        {
            m_OnRewardVideoFailedToLoad();
        }
    }

    void OnRewardedVideoAdRewarded(IronSourcePlacement placement)
    {
        m_IsRewarded = true;
    }

    // The reward is paid when the video closes, after the rewarded event.
    void OnRewardedVideoAdClosed()
    {
        // Rewarded then closed runs the success callback; closed without a rewarded event runs the
        // failure one. The fields are cleared before the call, so a second close pays nothing, and
        // a callback that starts a new show keeps its fresh callbacks.
        UnityAction callback = m_IsRewarded ? m_OnRewardSuccess : m_OnRewardFailed;
        m_OnRewardSuccess = null;
        m_OnRewardFailed = null;
        m_IsRewarded = false;
        if (callback != null)
        {
            callback();
        }
        if (m_OnRewardVideoClosed != null)
        {
            m_OnRewardVideoClosed();
        }
    }

    void OnRewardedVideoAdShowFailed(IronSourceError error)
    {
        Debug.Log("Reward video show failed " + error.getDescription());
        // A failed show runs only the failure callback; m_OnRewardVideoClosed is not invoked on
        // this path.
        UnityAction callback = m_OnRewardFailed;
        m_OnRewardSuccess = null;
        m_OnRewardFailed = null;
        if (callback != null)
        {
            callback();
        }
    }

    void OnInterstitialAdReady()
    {
        if (m_OnInterstitialLoaded != null)
        {
            m_OnInterstitialLoaded();
        }
    }

    void OnInterstitialAdLoadFailed(IronSourceError error)
    {
        Debug.Log("Interstitial load failed " + error.getDescription());
        if (m_OnInterstitialFailedToLoad != null)
        {
            m_OnInterstitialFailedToLoad();
        }
    }

    void OnInterstitialAdClosed()
    {
        if (m_OnInterstitialClosed != null)
        {
            m_OnInterstitialClosed();
        }
    }

    void OnInterstitialAdShowFailed(IronSourceError error)
    {
        Debug.Log("Interstitial show failed " + error.getDescription());
        // A failed show only reloads; m_OnInterstitialClosed is not called.
        RequestInterstitialAd();
    }

    void OnApplicationPause(bool isPaused)
    {
        IronSource.Agent.onApplicationPause(isPaused);
    }

    void OnDestroy()
    {
        // When IsInited is false this returns early and no handlers are removed.
        if (!IsInited)
        {
            return;
        }
        IronSourceEvents.onRewardedVideoAvailabilityChangedEvent -= OnRewardedVideoAvailabilityChanged;
        IronSourceEvents.onRewardedVideoAdRewardedEvent -= OnRewardedVideoAdRewarded;
        IronSourceEvents.onRewardedVideoAdClosedEvent -= OnRewardedVideoAdClosed;
        IronSourceEvents.onRewardedVideoAdShowFailedEvent -= OnRewardedVideoAdShowFailed;
        IronSourceEvents.onInterstitialAdReadyEvent -= OnInterstitialAdReady;
        IronSourceEvents.onInterstitialAdLoadFailedEvent -= OnInterstitialAdLoadFailed;
        IronSourceEvents.onInterstitialAdClosedEvent -= OnInterstitialAdClosed;
        IronSourceEvents.onInterstitialAdShowFailedEvent -= OnInterstitialAdShowFailed;
    }
}
