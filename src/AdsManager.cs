/*
 * Decides which ad, if any, to show between games, and routes interstitial and reward video calls
 * to one of two mediation controllers. The instance is kept in a static field and survives scene
 * loads. Awake builds one AdsConfig per ad kind, and UpdateAdsMediation activates, initializes and
 * wires the controller each config selects. ShowInterstitial asks JudgeWhatWillbeShown, which
 * checks the games played, a time gap that Update counts down, and a repeating queue of ad types
 * built from a letter string. Load failures and closed reward videos set a cooldown that Update
 * uses to request missing ads again, and a server file or remote config value can later replace
 * the timing, queue and mediation settings.
 */
using Defender;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using Firebase.RemoteConfig;

public class AdsManager : MonoBehaviour {

    /// <summary>
    /// Set by the most recent Awake; there is no check for an existing instance.
    /// </summary>
    private static AdsManager m_Instance;
    /// <summary>
    /// Seconds that Update waits after a load failure or a closed reward video before requesting
    /// any ad that is still not loaded.
    /// </summary>
    private double m_MaxLoadingCooldown = 10;
    private double m_AdsLoadingCooldown = 0;
    /// <summary>
    /// Counts down to 0 in Update; showing an ad resets it to maxAdsTime, so JudgeWhatWillbeShown
    /// can measure the time since the last show.
    /// </summary>
    private double m_AdsTime = 0;
    private int m_MaxShowOffer          = 6;
    private int m_NumberShowOffer       = 6;
    private int m_CountingShownAds      = 0;
    private int m_RemainingSkipInterstital = 1;
    private int m_SkipTime = 0;
    /// <summary>
    /// Each letter becomes one queue entry through GetAdsTypeByString; "viiviio" gives reward
    /// video, interstitial, interstitial, reward video, interstitial, interstitial, offer.
    /// </summary>
    private string m_AdsConfigString    = "viiviio";
    private string m_DefaultAdsString   = "viiviio";
    private Queue<AdsType> m_AdsQueues  = new Queue<AdsType>();
    private AdsConfig m_RewardVideoAdsConfig;
    private AdsConfig m_InterstitialAdsConfig;

    /// <summary>
    /// Both controllers must be assigned before Awake runs, because Awake calls UpdateAdsMediation,
    /// which uses them.
    /// </summary>
    public IronSourceMediationController m_IronSourceMediationController;
    public AdmobMediationController m_AdmobMediationController;
    public static AdsManager Instance
    {
        get
        {
            return m_Instance;
        }
    }

    private void Awake()
    {
        m_Instance = this;
        DontDestroyOnLoad(this.gameObject);

        // Both configs must exist before UpdateAdsMediation runs, because it reads their mediation
        // types.
        m_InterstitialAdsConfig = new AdsConfig();
        m_InterstitialAdsConfig.adsMediationType = AdsMediationType.IRONSOURCE;

        m_RewardVideoAdsConfig = new AdsConfig();
        m_RewardVideoAdsConfig.adsMediationType = AdsMediationType.IRONSOURCE;
        UpdateAdsMediation();

        // When this event fires, UpdateMaxCooldownRewardVideo replaces the ad letter sequence from
        // remote config.
        EventManager.StartListening("UpdatePvPConfigs", UpdateMaxCooldownRewardVideo);
    }

    void Start()
    {
        UpdateAdsQueue();
    }

    // Update is called once per frame
    void Update () {
        // Stops at or just below 0; JudgeWhatWillbeShown treats 0 as the full gap having passed.
        if (m_AdsTime > 0)
        {
            m_AdsTime -= Time.deltaTime;
        }

        if (m_AdsLoadingCooldown > 0)
        {
            m_AdsLoadingCooldown -= Time.deltaTime;
            // The retry runs once, on the frame the cooldown crosses 0, and requests only the ad
            // kinds whose selected controller reports not loaded.
            if (m_AdsLoadingCooldown <= 0)
            {
                if (!IsRewardVideoLoaded())
                    RequestRewardBasedVideo();
                if (!IsInterstitialAdLoaded())
                    RequestInterstitial();
            }
        }
    }

    

    /// <summary>
    /// Only turns controllers on, never off, so a network a config no longer selects keeps its
    /// controller active.
    /// </summary>
    public void UpdateAdsMediation()
    {
        // Update Active Mediation
        if (m_RewardVideoAdsConfig.adsMediationType == AdsMediationType.ADMOB || m_InterstitialAdsConfig.adsMediationType == AdsMediationType.ADMOB)
        {
            m_AdmobMediationController.IsActive = true;
            m_AdmobMediationController.gameObject.SetActive(true);
        }

        if (m_RewardVideoAdsConfig.adsMediationType == AdsMediationType.IRONSOURCE || m_InterstitialAdsConfig.adsMediationType == AdsMediationType.IRONSOURCE)
        {
            m_IronSourceMediationController.IsActive = true;
            m_IronSourceMediationController.gameObject.SetActive(true);
        }

        // Init runs before the setup calls, so each controller is initialized before its ad
        // callbacks are registered.
        InitAdsMediation();

        SetupInterstitial();
        SetupRewardVideo();
    }

    public void InitAdsMediation()
    {
        // Init is skipped for a controller that is already initialized, so a later call after a
        // server response does not initialize it again.
        if (!GetSelectedInterstitialMediation().IsInited)
        {
            GetSelectedInterstitialMediation().Init();
        }

        if (!GetSelectedRewardVideosMediation().IsInited)
        {
            GetSelectedRewardVideosMediation().Init();
        }
    }

    /// <summary>
    /// Besides returning the selected controller, this marks it active; any other mediation type
    /// returns null.
    /// </summary>
    public AdsMediationController GetSelectedInterstitialMediation()
    {
        switch (m_InterstitialAdsConfig.adsMediationType)
        {
            case AdsMediationType.ADMOB:
                m_AdmobMediationController.IsActive = true;
                return m_AdmobMediationController;
                
            case AdsMediationType.IRONSOURCE:
                m_IronSourceMediationController.IsActive = true;
                return m_IronSourceMediationController;
        }

        return null;
    }

    public AdsMediationController GetSelectedRewardVideosMediation()
    {
        switch (m_RewardVideoAdsConfig.adsMediationType)
        {
            case AdsMediationType.ADMOB:
                m_AdmobMediationController.IsActive = true;
                return m_AdmobMediationController;

            case AdsMediationType.IRONSOURCE:
                m_IronSourceMediationController.IsActive = true;
                return m_IronSourceMediationController;
        }
        return null;
    }
    
    // INTERSTITIAL AD
    private void SetupInterstitial()
    {
        // Closing an interstitial requests the next one, a failed load starts the retry cooldown,
        // and a successful load does nothing.
        GetSelectedInterstitialMediation().InitInterstitialAd(OnAdClosed, OnInterstitialAdFailedToLoad, OnInterstitialAdSuccessToLoad);
    }

    private void RequestInterstitial()
    {
        GetSelectedInterstitialMediation().RequestInterstitialAd();
    }

    public void ShowInterstitial(UnityAction callback, bool isIngame = true)
    {
        // A call that passes the first two gates in JudgeWhatWillbeShown takes one queue entry.
        var whatWillShow = JudgeWhatWillbeShown(isIngame);
        Debug.Log("Jugde Interstitial "+ whatWillShow.ToString());
        switch (whatWillShow)
        {
            case AdsType.NOTHING:
                // Nothing is shown, but an interstitial that is not loaded is requested so one can
                // be ready for a later call.
                if(!GetSelectedInterstitialMediation().IsInterstitialLoaded()) { RequestInterstitial(); }
                callback.Invoke();
                break;
            case AdsType.INTERSTITIAL:
                // With ads removed, the show is skipped and the timer and skip count stay
                // unchanged; otherwise the callback runs right after the show call returns,
                // without waiting for the ad to close.
                if (!ProfileManager.Instance.GetMyProfile().HasRemoveAds())
                {
                    m_AdsTime = m_InterstitialAdsConfig.maxAdsTime;

                    m_RemainingSkipInterstital = m_InterstitialAdsConfig.remainingSkipAds;
                    ShowSelectedInterstitialAd();
                }
                callback.Invoke();
                break;
            case AdsType.OFFER:
                m_AdsTime = m_InterstitialAdsConfig.maxAdsTime;
                m_RemainingSkipInterstital = m_InterstitialAdsConfig.remainingSkipAds;
                // The offer counter goes back to its maximum, and the callback is handed to the
                // sale pack instead of being invoked here.
                m_NumberShowOffer = m_MaxShowOffer;
                GameManager.Instance.ShowSalePack(callback);
                break;
            case AdsType.REWARD_VIDEO:
                // Below the level gate the reward offer is dropped without resetting the timer, so
                // the next call is judged again right away.
                if (IsGoodToShowRewardVideoOffer())
                {
                    m_AdsTime = m_InterstitialAdsConfig.maxAdsTime;
                    m_RemainingSkipInterstital = m_InterstitialAdsConfig.remainingSkipAds;
                    GameManager.Instance.ShowRewardVideoOffer(callback);
                }
                else
                {
                    callback.Invoke();
                }

                break;
        }
    }

    public AdsType JudgeWhatWillbeShown(bool isIngame)
    {
        Debug.Log("Ads Time " + m_AdsTime + " remain ");
        // With 3 or fewer games played, nothing is shown and no queue entry is used.
        if (!IsPassFirstOpen())
        {
            return AdsType.NOTHING;
        }
        // Elapsed time is maxAdsTime minus m_AdsTime. With 120 and 30, m_AdsTime must fall from
        // 120 to 90, which takes 30 s. At startup m_AdsTime is 0, so 120 counts as elapsed. These
        // limits come from the interstitial config, as do shows and the server response.
        if (m_InterstitialAdsConfig.maxAdsTime - m_AdsTime < m_InterstitialAdsConfig.minAdsTime)
        {
            return AdsType.NOTHING;
        }

        var whatWillShow = GetNextAdsInQueue();

        // The entry is already taken from the queue, so a reward video that is not loaded still
        // uses its slot and becomes an interstitial.
        if (whatWillShow == AdsType.REWARD_VIDEO && !IsRewardVideoLoaded())
        {
            whatWillShow = AdsType.INTERSTITIAL;
        }
        return whatWillShow;
    }

    void UpdateAdsQueue()
    {
        m_AdsQueues.Clear();

        // A null or empty remote value falls back to the default sequence.
        if (string.IsNullOrEmpty(m_AdsConfigString))
        {
            m_AdsConfigString = m_DefaultAdsString;
        }

        for (int i = 0; i < m_AdsConfigString.Length; i++)
        {
            // Letters other than i, o, v and n become interstitials.
            AdsType adsType = GetAdsTypeByString(m_AdsConfigString[i]);
            m_AdsQueues.Enqueue(adsType);
        }
    }

    public AdsType GetNextAdsInQueue()
    {
        // Refilling when empty makes the sequence repeat: with the default string, the eighth call
        // starts again with reward video.
        if (m_AdsQueues.Count == 0)
        {
            UpdateAdsQueue();
        }

        return m_AdsQueues.Dequeue();
    }

    AdsType GetAdsTypeByString(char s)
    {
        switch (s)
        {
            case 'i':
                return AdsType.INTERSTITIAL;
            case 'o':
                return AdsType.OFFER;
            case 'v':
                return AdsType.REWARD_VIDEO;
            case 'n':
                return AdsType.NOTHING;
        }

        return AdsType.INTERSTITIAL;
    }

    void UpdateMaxCooldownRewardVideo()
    {
        // Reads the ads_config remote value as the new letter sequence; rebuilding drops the old
        // position and starts the queue from the first letter.
        ConfigValue adsConfigValue = FirebaseManager.Instance.GetConfigValue("ads_config");
        m_AdsConfigString = adsConfigValue.StringValue;
        UpdateAdsQueue();
    }

    // Ads Config
    bool IsGoodToShowOffer()
    {
        // Returns true only when the counter is exactly 0. A positive counter is decremented and
        // returns false, so from 6 the first six calls return false and the seventh returns true;
        // a negative counter always returns false.
        if (m_NumberShowOffer == 0)  // infinity | 0 = infinity
        {
            return true;
        }
        else if (m_NumberShowOffer > 0)
        {
            ConsumeNumberShowOffer();
        }
        return false;
    }

    bool IsGoodToShowRewardVideoOffer()
    {
        // At least 3 levels must be passed: 2 returns false and 3 returns true.
        if(ProfileManager.Instance.GetLevelPass() < 3)
        {
            return false;
        }
        return true;
    }

    void ShowSelectedInterstitialAd()
    {
        
        GetSelectedInterstitialMediation().ShowInterstitialAd();
    }

    public bool IsInterstitialAdLoaded()
    {
        return GetSelectedInterstitialMediation().IsInterstitialLoaded();
    }
    void OnInterstitialAdFailedToLoad()
    {
        // Once this many seconds pass, Update requests again any ads that are still missing.
        m_AdsLoadingCooldown = m_MaxLoadingCooldown;
    }

    public void OnInterstitialAdSuccessToLoad()
    {

    }

    void OnAdClosed()
    {
        // A new interstitial starts loading as soon as the current one closes.
        RequestInterstitial();
    }
    // REWARD VIDEO
    private void SetupRewardVideo()
    {
        // Only the closed and load-failed handlers are passed here; the outcome of a show goes
        // through the callbacks given to ShowRewardVideo.
        GetSelectedRewardVideosMediation().InitRewardVideoAd(HandleRewardBasedVideoClosed, HandleRewardBasedVideoFailedToLoad);
    }

    void RequestRewardBasedVideo()
    {
        GetSelectedRewardVideosMediation().RequestRewardVideoAd();
    }

    public void ShowRewardVideo(UnityAction successCallback, UnityAction failedCallback = null)
    {
        // When no video is loaded, neither callback runs; a new load starts and the player sees an
        // error popup built from game texts 83 and 138.
        if (IsReadyToShowRewardVideo())
        {
            GetSelectedRewardVideosMediation().ShowRewardVideoAd(successCallback, failedCallback);
        }
        else
        {
            if(!IsRewardVideoLoaded()) { RequestRewardBasedVideo(); }
            var popup = GUIManager.Instance.GetUICanvasByID(UIID.MESSAGE) as PopupMessage;
            string title = GameManager.Instance.GetGameTextByID(83);
            string content = GameManager.Instance.GetGameTextByID(138);
            popup.SetupOKState(title, content, null);
            popup.SetImage(GameManager.Instance.m_ErrorIcon);
            GUIManager.Instance.ShowUIPopup(popup);
        }
    }

    private void ShowSelectedRewardVideo(UnityAction successCallback, UnityAction failedCallback = null)
    {
        // Passes the call straight to the controller without checking that a video is loaded.
        GetSelectedRewardVideosMediation().ShowRewardVideoAd(successCallback, failedCallback);
    }

    public bool IsRewardVideoLoaded()
    {
        return GetSelectedRewardVideosMediation().IsRewardVideoLoaded();
    }

    void HandleRewardBasedVideoClosed()
    {
        // Requests a new video at once and also sets the cooldown, so if none has loaded after 10
        // s, Update asks again.
        m_AdsLoadingCooldown = m_MaxLoadingCooldown;
        RequestRewardBasedVideo();
    }

    void HandleRewardBasedVideoFailedToLoad()
    {
        m_AdsLoadingCooldown = m_MaxLoadingCooldown;
    }

    public void ConsumeNumberShowInterstitial(int amount = 1)
    {
        // There is no lower bound, so repeated calls can push the count below 0.
        m_RemainingSkipInterstital -= amount;
    }

    public void ConsumeNumberShowOffer(int amount = 1)
    {
        m_NumberShowOffer -= amount;
    }

    public void SetSkipTime(int amount)
    {
        m_SkipTime = amount;
    }

    public bool IsReadyToShowInterstitial()
    {
        // All three must hold: an interstitial is loaded, ads are not removed on the profile, and
        // more than 3 games have been played.
        if(IsInterstitialAdLoaded() && !ProfileManager.Instance.GetMyProfile().HasRemoveAds() && IsPassFirstOpen()) {
            return true;
        }
        return false;
    }

    public bool IsReadyToShowRewardVideo()
    {
        if (IsRewardVideoLoaded())
        {
            return true;
        }
        return false;
    }

    public bool IsPassFirstOpen()
    {
        int totalGamePlayed = ProfileManager.Instance.GetMyProfile().GetTotalPlayedGame();
        // Example: 3 games played returns false, and 4 returns true.
        if (totalGamePlayed <= 3)
        {
            return false;
        }
        return true;
    }

    public void GetConfigFromServer()
    {
        string url = "http://ads-config.example/CrossAdsConfigAndroid_infinity_v1.1.19.txt";
        // Platforms other than Android and iOS keep the initial Android address.
        if (Application.platform == RuntimePlatform.Android)
        {
            url = "http://ads-config.example/CrossAdsConfigAndroid_infinity_v1.1.19.txt";
        } else if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            url = "http://ads-config.example/CrossAdsConfigIOS_infinity_v1.0.4.txt";
        }
        WWW www = new WWW(url);
        StartCoroutine(OnWaitingForServerResponse(www, null));
    }

    IEnumerator OnWaitingForServerResponse(WWW www, OnServerCallback callback)
    {
        double timeOut = 0;
        double maxTimeOut = 10;

        bool isNotResponse = false;
        while (!www.isDone)
        {
            // Time.deltaTime is scaled by Time.timeScale, so the 10 s limit counts game time and
            // does not advance while timeScale is 0.
            timeOut += Time.deltaTime;
            if (timeOut >= maxTimeOut)
            {
                isNotResponse = true;
                break;
            }

            yield return null;
        }

        if (isNotResponse)
        {
            // Timeout and error both fall back to IRONSOURCE for interstitials only; the reward
            // video config keeps its type.
            m_InterstitialAdsConfig.adsMediationType = AdsMediationType.IRONSOURCE;
            UpdateAdsMediation();
        }
        else if (www.error == null)
        {
            string json        = www.text;
            var parsedNode     = SimpleJSON.JSONNode.Parse(json);
            // int.Parse throws on a non-numeric field, which ends the coroutine before any config
            // value is assigned.
            int numPerShowInter = int.Parse(parsedNode["numPerShowInter"]);
            int adsTime          = int.Parse(parsedNode["adsTime"]);
            int minAdsTime      = int.Parse(parsedNode["minAdsTime"]);
            int ironSource      = int.Parse(parsedNode["ironVideoShowPercentNew"]);

            Debug.Log("Ads " + numPerShowInter + " ads Time "+adsTime+" min ads Time " + minAdsTime + " iron "+ ironSource);

            m_InterstitialAdsConfig.maxAdsTime  = adsTime;
            m_InterstitialAdsConfig.minAdsTime  = minAdsTime;
            // Each shown ad copies this value into m_RemainingSkipInterstital; ironsourcePercent
            // changes nothing until DiceMediationType is called, because UpdateAdsMediation reuses
            // the current type.
            m_InterstitialAdsConfig.remainingSkipAds = numPerShowInter;
            m_InterstitialAdsConfig.ironsourcePercent = ironSource;
            UpdateAdsMediation();
        }
        else
        {
            Debug.Log("Error " + www.ToString() + " " + www.text + " " +  www.error.ToString());
            m_InterstitialAdsConfig.adsMediationType = AdsMediationType.IRONSOURCE;
            UpdateAdsMediation();
        }
    }
}
