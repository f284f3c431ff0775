using UnityEngine;
using UnityEngine.Events;

// Base of an ad network controller. AdsManager keeps one per network and talks to the selected one
// only through these methods. The base keeps the callbacks and has no ads to show, which is what a
// network without its plugin gives.
public class AdsMediationController : MonoBehaviour
{
    public bool IsActive;
    public bool IsInited;

    protected UnityAction m_OnInterstitialClosed;
    protected UnityAction m_OnInterstitialFailedToLoad;
    protected UnityAction m_OnInterstitialLoaded;
    protected UnityAction m_OnRewardVideoClosed;
    protected UnityAction m_OnRewardVideoFailedToLoad;
    // Set for the video being shown: exactly one of them runs when it closes.
    protected UnityAction m_OnRewardSuccess;
    protected UnityAction m_OnRewardFailed;

    public virtual void Init()
    {
        IsInited = true;
    }

    public virtual void InitInterstitialAd(UnityAction onClosed, UnityAction onFailedToLoad, UnityAction onLoaded)
    {
        m_OnInterstitialClosed = onClosed;
        m_OnInterstitialFailedToLoad = onFailedToLoad;
        m_OnInterstitialLoaded = onLoaded;
    }

    public virtual void RequestInterstitialAd()
    {
    }

    public virtual bool IsInterstitialLoaded()
    {
        return false;
    }

    public virtual void ShowInterstitialAd()
    {
    }

    public virtual void InitRewardVideoAd(UnityAction onClosed, UnityAction onFailedToLoad)
    {
        m_OnRewardVideoClosed = onClosed;
        m_OnRewardVideoFailedToLoad = onFailedToLoad;
    }

    public virtual void RequestRewardVideoAd()
    {
    }

    public virtual bool IsRewardVideoLoaded()
    {
        return false;
    }

    public virtual void ShowRewardVideoAd(UnityAction successCallback, UnityAction failedCallback)
    {
        if (failedCallback != null)
        {
            failedCallback();
        }
    }
}
