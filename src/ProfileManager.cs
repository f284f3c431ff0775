/*
 * Keeps one player profile loaded for the app's lifetime and routes profile changes, purchases and
 * Facebook state through it. Awake sets the static instance, builds the achievement and quest
 * managers and loads the profile from the cache file. If that file is empty it falls back to a
 * PlayerPrefs copy, and failing that it creates a fresh player; it then copies the PvP fields into
 * playerData. Start creates the cache folder and begins Facebook init, and a confirmed login runs
 * through Authenticate and GetMyInfo to SynchronizeUserData, which picks between the local and
 * cloud profiles and saves the result back. Purchases, item packs and the three-slot device piece
 * shop change m_LocalProfile, raise EventManager events for the UI and save locally or to the
 * cloud.
 */
using LitJson;
using SimpleJSON;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// Lives on a GameObject kept across scene loads; the members that read m_LocalProfile assume Awake
/// has already loaded it.
/// </summary>
public class ProfileManager : MonoBehaviour
{
    /// <summary>
    /// Shape of the callback passed to LoginFacebook. It runs straight away when a session already
    /// exists, or from FBLoginCallback once a login is confirmed.
    /// </summary>
    public delegate void OnFaceBookLogined();

    /// <summary>
    /// Shop slots for device pieces: index 0 is main, 1 is sub and 2 is core. The Generate, Load
    /// and Save methods mirror them into three PlayerPrefs keys, and SaveDevicePiecePackage reads
    /// all three indices, so the list must be filled first.
    /// </summary>
    public List<DevicePiecePackage> m_CurrentSellingDevicePiecePackage = new List<DevicePiecePackage>();
    /// <summary>
    /// Snapshot of PvP values built by InitialPhotonData from the local profile;
    /// SynchronizeUserData does not rebuild it when it replaces the profile.
    /// </summary>
    public PhotonPlayerData playerData;
    /// <summary>
    /// Assigned in Awake without checking for an earlier instance, so the last object to wake
    /// becomes Instance.
    /// </summary>
    private static ProfileManager m_Instance;
    /// <summary>
    /// The profile that the wrapper methods below delegate to. SynchronizeUserData can replace it
    /// with the cloud copy or with a brand-new player.
    /// </summary>
    private PlayerProfile m_LocalProfile;
    /// <summary>
    /// Stored by LoginFacebook and invoked by FBLoginCallback after a successful login.
    /// </summary>
    private ProfileManager.OnFaceBookLogined m_LoginCallback;
    /// <summary>
    /// Facebook user id taken from the current access token in Authenticate. SynchronizeUserData
    /// compares it with the profile's linked id and then links the profile to it.
    /// </summary>
    private string m_FacebookID;
    private bool IsLoggedIn;
    private bool m_Authenticated;
    private AchievementManager m_AchievementManager;
    private DailyQuestManager m_DailyQuestManager;
    private MainQuestManager m_MainQuestManager;
    /// <summary>
    /// Tracks quests inside a level and is fed by NotifIngameQuest. It is separate from the daily
    /// and main quest managers, which NotifOutsideQuest feeds.
    /// </summary>
    public QuestManager questManager = new QuestManager();

    /// <summary>
    /// Returns null until some ProfileManager has run Awake.
    /// </summary>
    public static ProfileManager Instance
    {
        get
        {
            return ProfileManager.m_Instance;
        }
    }

    public DailyQuestManager DailyQuestManager
    {
        get
        {
            return m_DailyQuestManager;
        }
        set
        {
            m_DailyQuestManager = value;
        }
    }

    public AchievementManager AchievementManager
    {
        get
        {
            return m_AchievementManager;
        }
        set
        {
            m_AchievementManager = value;
        }
    }

    public MainQuestManager MainQuestManager
    {
        get
        {
            return m_MainQuestManager;
        }
        set
        {
            m_MainQuestManager = value;
        }
    }

    /// <summary>
    /// The managers are created before InitProfile. InitProfile ends in InitialPhotonData, so both
    /// the profile and playerData are ready when Awake returns.
    /// </summary>
    private void Awake()
    {
        ProfileManager.m_Instance = this;
        UnityEngine.Object.DontDestroyOnLoad(base.gameObject);

        m_AchievementManager = new AchievementManager();
        m_DailyQuestManager = new DailyQuestManager();
        m_MainQuestManager = new MainQuestManager();
        this.InitProfile();

        Debug.Log(DateTime.Now.ToString());
    }
    /// <summary>
    /// Only writes two PlayerPrefs flags with value 1; the profile itself is not touched.
    /// </summary>
    public void SetGodMode()
    {
        PlayerPrefs.SetInt("key_open_all_level", 1);
        PlayerPrefs.SetInt("key_god_mode", 1);
    }
    /// <summary>
    /// Runs after Awake, so the profile exists before achievements load and before a Facebook init
    /// can start a cloud sync. The cache folder has to exist before LoadMyAvatar writes
    /// myAvatar.png into it.
    /// </summary>
    private void Start()
    {
        if (!Directory.Exists(this.GetCacheFolderPath()))
        {
            Directory.CreateDirectory(this.GetCacheFolderPath());
        }
        this.AchievementManager.Load();
        this.InitFacebook();
        Singleton<FlagManager>.Instance.LoadData(string.Empty);
    }

    /// <summary>
    /// Forwards every frame to the profile's own Update, skipping frames while no profile is set.
    /// </summary>
    private void Update()
    {
        if (this.m_LocalProfile != null)
        {
            this.m_LocalProfile.Update();
        }
    }

    public void InitProfile()
    {
        this.CreateOrLoadLocalProfile();
    }

    /// <summary>
    /// Three-way fallback. With no cache file a new player is created. With an empty file the JSON
    /// copy kept under the SuperFetch PlayerPrefs key is used, or a new player if that is empty
    /// too. Otherwise the file's JSON is deserialised. Malformed JSON is not caught here, so a
    /// parse exception propagates out of Awake.
    /// </summary>
    private void CreateOrLoadLocalProfile()
    {
        if (!File.Exists(this.GetPlayerCacheFile()))
        {
            this.CreateNewPlayer();
        }
        else
        {
            string profileJson = File.ReadAllText(this.GetPlayerCacheFile());
            if (string.IsNullOrEmpty(profileJson))
            {
                string fetchedJson = PlayerPrefs.GetString("SuperFetch", string.Empty);
                if (string.IsNullOrEmpty(fetchedJson))
                {
                    this.CreateNewPlayer();
                }
                else
                {
                    // LoadLocalProfile is called on every deserialised profile, both here and in
                    // SynchronizeUserData, but never after CreateNewPlayer.
                    this.m_LocalProfile = JsonMapper.ToObject<PlayerProfile>(fetchedJson);
                    this.m_LocalProfile.LoadLocalProfile();
                }
            }
            else
            {
                this.m_LocalProfile = JsonMapper.ToObject<PlayerProfile>(profileJson);
                this.m_LocalProfile.LoadLocalProfile();
            }
        }
        // Runs on every branch, so playerData always reflects whichever profile was chosen.
        this.InitialPhotonData();
    }

    /// <summary>
    /// Copies name, level, points, win rate and rank icon from the profile. It then resets the
    /// match fields to their start values: one life, zero match points, not ready, ship level 0 and
    /// ship type 1.
    /// </summary>
    public void InitialPhotonData()
    {
        Application.targetFrameRate = 60;
        this.playerData = new PhotonPlayerData();
        this.playerData.pvp_name = this.m_LocalProfile.m_pvp_name;
        // An empty or missing PvP name is shown as Unnamed.
        if (string.IsNullOrEmpty(this.playerData.pvp_name))
        {
            this.playerData.pvp_name = "Unnamed";
        }
        this.playerData.isDead = false;
        this.playerData.pvp_level = this.m_LocalProfile.m_pvp_level;
        this.playerData.pvp_point = this.m_LocalProfile.m_pvp_point;
        // Asks the profile to recompute its PvP level from the points; this is called after
        // pvp_level has already been copied from the profile.
        this.GetMyProfile().UpPvPLevelByPvPPoint(this.playerData.pvp_point);
        // The win rate is stored as a string. It is parsed as a float and truncated, so "67.9"
        // becomes 67. float.Parse uses the current culture and throws on an empty or non-numeric
        // string.
        this.playerData.win_rate = (int)float.Parse(this.m_LocalProfile.m_win_rate_string);
        this.playerData.rank_icon_id = this.m_LocalProfile.m_rank_icon_id;
        this.playerData.pvp_life = 1;
        this.playerData.match_point = 0;
        this.playerData.ready = false;
        this.playerData.shipLevel = 0;
        this.playerData.shipType = 1;
    }

    /// <summary>
    /// Saves immediately so that a later launch can load this player instead of creating another.
    /// </summary>
    private void CreateNewPlayer()
    {
        this.m_LocalProfile = new PlayerProfile();
        this.m_LocalProfile.CreateNewPlayer();
        this.m_LocalProfile.SaveDataToLocal(true);
    }

    /// <summary>
    /// When the SDK is already initialised the callback is invoked directly, so either way
    /// InitCallback runs once for each call to this method.
    /// </summary>
    public void InitFacebook()
    {
        if (!Facebook.Unity.FB.IsInitialized)
        {
            Facebook.Unity.FB.Init(new Facebook.Unity.InitDelegate(this.InitCallback), new Facebook.Unity.HideUnityDelegate(this.OnHideUnity), null);
        }
        else
        {
            this.InitCallback();
        }
    }

    /// <summary>
    /// Reuses a session from an earlier run. Authenticate is called without the loading display,
    /// which leads on to GetMyInfo and a cloud sync at startup. ActivateApp reports an app
    /// activation to Facebook analytics.
    /// </summary>
    public void InitCallback()
    {
        if (Facebook.Unity.FB.IsInitialized)
        {
            if (Facebook.Unity.FB.IsLoggedIn)
            {
                this.Authenticate(false);
            }
            Facebook.Unity.FB.ActivateApp();
        }
        else
        {
            Debug.Log("Failed to Initialize the Facebook SDK");
        }
    }

    /// <summary>
    /// Reads the user id from the current access token, which needs a logged-in session; both
    /// callers check FB.IsLoggedIn first. The id is stored before GetMyInfo because
    /// SynchronizeUserData later compares against m_FacebookID.
    /// </summary>
    private void Authenticate(bool showLoading = true)
    {
        if (showLoading)
        {
            this.ShowFBLoading();
        }
        this.m_FacebookID = Facebook.Unity.AccessToken.CurrentAccessToken.UserId;
        // The id is kept in PlayerPrefs as well as in the profile, so it survives even if the
        // profile is later replaced.
        PlayerPrefs.SetString("FacebookID", this.m_FacebookID);
        this.m_LocalProfile.m_FacebookID = this.m_FacebookID;
        this.GetMyInfo();
    }

    public void OnAuthenticated()
    {
        this.m_Authenticated = true;
    }

    private void ShowFBLoading()
    {
    }

    /// <summary>
    /// The SDK calls this when its overlay hides or shows the game. Time.timeScale is set to 0
    /// while the game is hidden and to 1 when it returns, overriding whatever value was there
    /// before.
    /// </summary>
    private void OnHideUnity(bool isGameShown)
    {
        if (!isGameShown)
        {
            Time.timeScale = 0f;
        }
        else
        {
            Time.timeScale = 1f;
        }
    }

    /// <summary>
    /// If a session already exists, the callback fires synchronously and no Authenticate or sync
    /// happens. Otherwise the callback is stored and runs only once FBLoginCallback confirms a
    /// login.
    /// </summary>
    public void LoginFacebook(ProfileManager.OnFaceBookLogined callback)
    {
        this.m_LoginCallback = callback;
        if (!Facebook.Unity.FB.IsLoggedIn)
        {
            this.FBLogin();
        }
        else if (callback != null)
        {
            callback();
        }
    }

    /// <summary>
    /// Requests the profile, email and friends read permissions. The friends permission backs the
    /// friends field that GetMyInfo asks for.
    /// </summary>
    private void FBLogin()
    {
        List<string> permissions = new List<string>();
        permissions.Add("public_profile");
        permissions.Add("email");
        permissions.Add("user_friends");
        Facebook.Unity.FB.LogInWithReadPermissions(permissions, new Facebook.Unity.FacebookDelegate<Facebook.Unity.ILoginResult>(this.FBLoginCallback));
    }

    /// <summary>
    /// Success is judged by FB.IsLoggedIn, not by the result object. Authenticate starts an
    /// asynchronous Graph request, so m_LoginCallback runs before the cloud sync finishes. Without
    /// a callback the loading overlay is dismissed here, and a failure refreshes the login button
    /// and dismisses loading.
    /// </summary>
    private void FBLoginCallback(Facebook.Unity.ILoginResult result)
    {
        if (Facebook.Unity.FB.IsLoggedIn)
        {
            this.Authenticate(true);
            if (this.m_LoginCallback != null)
            {
                UnityEngine.Debug.Log("LOGGED IN CALLBACK");
                this.m_LoginCallback();
            }
            else
            {
                EventManager.TriggerEvent("TurnOffLoading");
            }
        }
        else
        {
            Debug.Log("FB LOGIN FAILED");
            EventManager.TriggerEvent("UpdateLoginButton");
            EventManager.TriggerEvent("TurnOffLoading");
        }
    }

    public bool IsLoggedInFB()
    {
        return Facebook.Unity.FB.IsLoggedIn;
    }

    public void FBLogout()
    {
        Facebook.Unity.FB.LogOut();
    }

    /// <summary>
    /// Sends the purchase to Facebook analytics with the package name stored under the ProductID
    /// parameter.
    /// </summary>
    public void LogFBPurchaseEvent(float amount, string currency, string packageName)
    {
        Dictionary<string, object> parameters = new Dictionary<string, object>();
        parameters["ProductID"] = packageName;
        Facebook.Unity.FB.LogPurchase(amount, currency, parameters);
    }
    /// <summary>
    /// When the profile reports the daily premium reward as due, it adds the daily amount
    /// configured on that subscription's IAP package as diamonds and shows the daily-benefit popup.
    /// The diamonds go through the profile's AddDiamond rather than AddGem, so no UpdateDiamond
    /// event, analytics log or cloud save is triggered here.
    /// </summary>
    public void CheckingSubscriptionNewDay() {
        if (Instance.GetMyProfile().IsGoodToGetDailyPremiumSub1()) {
            int amount = GameManager.Instance.GetGameData().GetIAPPackageByProductID("com.infinite.shooting.galaxy.attack.iap.premium1").GetDailySubRewards().GetAmount();
            Instance.GetMyProfile().AddDiamond(amount);

            PopupDailyBenefit pdb = GUIManager.Instance.GetUICanvasByID(UIID.DAILY_BENEFIT) as PopupDailyBenefit;
            pdb.Setup(null);
            GUIManager.Instance.ShowUIPopup(pdb, true);
        } else {
            Debug.Log("Not good to receive");
        }
    }
    /// <summary>
    /// Graph request for the user's id and names plus up to 100 friends with 256x256 pictures; the
    /// reply is handled by GetInfoCallback.
    /// </summary>
    public void GetMyInfo()
    {
        Facebook.Unity.FB.API("/me?fields=id,first_name,last_name,friends.limit(100).fields(name,id,picture.width(256).height(256))", Facebook.Unity.HttpMethod.GET, new Facebook.Unity.FacebookDelegate<Facebook.Unity.IGraphResult>(this.GetInfoCallback), null);
    }

    /// <summary>
    /// Stores the first and last name joined without a space (First + Last gives FirstLast) and
    /// sets the logged-in flag. It then announces the status change before reading the friend list.
    /// </summary>
    public void GetInfoCallback(Facebook.Unity.IGraphResult result)
    {
        JSONNode jSONNode = JSON.Parse(result.RawResult);
        PlayerPrefs.SetString("PlayerName", jSONNode["first_name"] + jSONNode["last_name"]);
        PlayerPrefs.SetInt("FacebookLogined", 1);

        EventManager.TriggerEvent("FacebookStatusChanged");

        // Each entry is cast to a dictionary and must contain name, id and picture.data.url. A
        // missing key throws, which stops the sync and the avatar download that follow.
        List<object> friends = Utilss.DeserializeJSONFriends(result.RawResult);
        for (int i = 0; i < friends.Count; i++)
        {
            Dictionary<string, object> friendData = (Dictionary<string, object>)friends[i];
            Friend friend = new Friend();
            friend.name = (string)friendData["name"];
            friend.id = (string)friendData["id"];
            friend.level = -1;
            Dictionary<string, object> picture = (Dictionary<string, object>)friendData["picture"];
            Dictionary<string, object> pictureData = (Dictionary<string, object>)picture["data"];
            friend.pic_url = (string)pictureData["url"];
            Debug.Log("Friend: " + friend.name + " " + friend.id);
        }
        EventManager.TriggerEvent("IngameFriendLoaded");
        // The cloud sync and avatar download start only after the Graph reply, so m_FacebookID has
        // already been set by Authenticate.
        this.SynchronizeUserData();
        base.StartCoroutine(this.LoadMyAvatar());
    }

    /// <summary>
    /// Downloads the large profile picture, re-encodes it as PNG and writes it into the cache
    /// folder created in Start. On a download error it ends without writing a file or raising
    /// MyAvatarLoaded.
    /// </summary>
    private IEnumerator LoadMyAvatar()
    {
        WWW url = new WWW("https://graph.facebook.com/" + Facebook.Unity.AccessToken.CurrentAccessToken.UserId + "/picture?type=large");
        yield return url;
        if (!string.IsNullOrEmpty(url.error))
            yield break;

        byte[] bytes = url.texture.EncodeToPNG();
        File.WriteAllBytes(this.GetMyAvatarFilePath(), bytes);
        EventManager.TriggerEvent("MyAvatarLoaded");

        yield break;
    }

    /// <summary>
    /// The result of the delete is only logged; callers get no notification.
    /// </summary>
    public void DeleteUserData(string uid)
    {
        FirebaseDB.Instance.DeleteUserData(uid, delegate(bool success)
        {
            Debug.Log("Delete result " + success);
        });
    }
    /// <summary>
    /// Merges local and cloud data when the cloud read returns. With no cloud record the local
    /// profile is kept, unless it was already saved to the cloud under a different Facebook id, in
    /// which case a new player replaces it. With a cloud record whose linked id matches the local
    /// one, the copy with more total play time wins; in any other case the cloud copy is taken. The
    /// result is then relinked, flagged as saved, announced to the UI and written back.
    /// </summary>
    public void SynchronizeUserData()
    {
        FirebaseDB.Instance.GetUserData(delegate(PlayerProfile cloudUserData)
        {
            if (cloudUserData == null)
            {
                // Example: a profile linked to id A and saved before, now logged in as B with no
                // cloud record. B starts from a new player and does not inherit A's progress.
                if (!string.IsNullOrEmpty(this.m_LocalProfile.m_LinkedFacebook) && this.m_LocalProfile.IsSavedDataToCloud && this.m_LocalProfile.m_LinkedFacebook != this.m_FacebookID)
                {
                    this.m_LocalProfile = new PlayerProfile();
                    this.m_LocalProfile.CreateNewPlayer();
                    this.AchievementManager.Load();
                }
            }
            else
            {
                // Play time is loaded on the cloud copy before its total is compared below.
                cloudUserData.LoadTotalPlayTime();
                    if (!String.IsNullOrEmpty(this.m_LocalProfile.m_LinkedFacebook) && this.m_LocalProfile.m_LinkedFacebook == cloudUserData.m_LinkedFacebook)   {
                        // Example: a local total of 3600 against a cloud total of 5400 means the
                        // cloud copy wins. An equal or larger local total keeps the local profile.
                        if (this.m_LocalProfile.GetTotalPlayTime() < cloudUserData.GetTotalPlayTime())
                        {
                        // The refill timers are taken from this device, so the cloud copy adopts
                        // them before it replaces the local profile.
                        cloudUserData.m_LifeRefill = this.m_LocalProfile.m_LifeRefill;
                        cloudUserData.m_FreeSpinRefill = this.m_LocalProfile.m_FreeSpinRefill;
                        cloudUserData.m_AdsSpinRefill = this.m_LocalProfile.m_AdsSpinRefill;
                        cloudUserData.m_FreeNormalBoxRefill = this.m_LocalProfile.m_FreeNormalBoxRefill;
                        cloudUserData.m_AdsNormalBoxRefill = this.m_LocalProfile.m_AdsNormalBoxRefill;
                        this.m_LocalProfile = cloudUserData;
                        this.m_LocalProfile.LoadLocalProfile();
                        this.AchievementManager.Load();
                        }
                    } else {
                        this.m_LocalProfile = cloudUserData;
                        this.m_LocalProfile.LoadLocalProfile();
                        this.AchievementManager.Load();
                    }
            }
            if (!string.IsNullOrEmpty(this.m_LocalProfile.m_pvp_name))
            {
                // A profile that already has a PvP name sets the CreatePvPName key to 2.
                PlayerPrefs.SetInt("CreatePvPName", 2);
            }
            // Linking after the merge means the next sync compares against this login's id.
            this.m_LocalProfile.m_LinkedFacebook = this.m_FacebookID;
            this.m_LocalProfile.IsSavedDataToCloud = true;
            EventManager.TriggerEvent("TurnOffLoading");
            EventManager.TriggerEvent("Synchronize done");
            EventManager.TriggerEvent("UpdateGold");
            EventManager.TriggerEvent("UpdateDiamond");
            EventManager.TriggerEvent("UpdateLevel");
            EventManager.TriggerEvent("UpdateStar");
            EventManager.TriggerEvent("UpdateLife");
            EventManager.TriggerEvent("UpdateShopInfo");
            // Writes the merged profile back to the cloud. SaveUserDataToCloud returns without
            // saving if the session has ended in the meantime.
            this.SaveUserDataToCloud();
        });
    }

    /// <summary>
    /// Cloud saves need a Facebook session; without one this does nothing, and offline progress
    /// reaches the cloud only at the next save made while logged in.
    /// </summary>
    public void SaveUserDataToCloud()
    {
        if (!this.IsLoggedInFB())
        {
            return;
        }
        FirebaseDB.Instance.SaveUserDataToCloud(this.m_LocalProfile);
    }

    /// <summary>
    /// Replaces all three slots with newly created packs and stores each as JSON, in the main, sub,
    /// core order that the slot indices rely on.
    /// </summary>
    public void GenerateDevicePieceToSell()
    {
        this.m_CurrentSellingDevicePiecePackage.Clear();
        DevicePiecePackage mainPack = GameManager.Instance.GetGameData().CreateNewMainDevicePack();
        PlayerPrefs.SetString(GameData.key_main_selling, mainPack.ToJsonString());
        this.m_CurrentSellingDevicePiecePackage.Add(mainPack);
        DevicePiecePackage subPack = GameManager.Instance.GetGameData().CreateNewSubDevivePack();
        PlayerPrefs.SetString(GameData.key_sub_selling, subPack.ToJsonString());
        this.m_CurrentSellingDevicePiecePackage.Add(subPack);
        DevicePiecePackage corePack = GameManager.Instance.GetGameData().CreateNewCoreDevivePack();
        PlayerPrefs.SetString(GameData.key_core_selling, corePack.ToJsonString());
        this.m_CurrentSellingDevicePiecePackage.Add(corePack);
    }

    /// <summary>
    /// Restores each slot from PlayerPrefs independently. A missing or empty key gets a new pack
    /// that is stored at once, so the list ends with exactly three entries in main, sub, core
    /// order.
    /// </summary>
    public void LoadDeviePieceToSell()
    {
        this.m_CurrentSellingDevicePiecePackage.Clear();
        string mainJson = PlayerPrefs.GetString(GameData.key_main_selling, string.Empty);
        DevicePiecePackage mainPack;
        if (string.IsNullOrEmpty(mainJson))
        {
            mainPack = GameManager.Instance.GetGameData().CreateNewMainDevicePack();
            PlayerPrefs.SetString(GameData.key_main_selling, mainPack.ToJsonString());
        }
        else
        {
            mainPack = DevicePiecePackage.FromJsonString(mainJson);
        }
        this.m_CurrentSellingDevicePiecePackage.Add(mainPack);
        string subJson = PlayerPrefs.GetString(GameData.key_sub_selling, string.Empty);
        DevicePiecePackage subPack;
        if (string.IsNullOrEmpty(subJson))
        {
            subPack = GameManager.Instance.GetGameData().CreateNewSubDevivePack();
            PlayerPrefs.SetString(GameData.key_sub_selling, subPack.ToJsonString());
        }
        else
        {
            subPack = DevicePiecePackage.FromJsonString(subJson);
        }
        this.m_CurrentSellingDevicePiecePackage.Add(subPack);
        string coreJson = PlayerPrefs.GetString(GameData.key_core_selling, string.Empty);
        DevicePiecePackage corePack;
        if (string.IsNullOrEmpty(coreJson))
        {
            corePack = GameManager.Instance.GetGameData().CreateNewCoreDevivePack();
            PlayerPrefs.SetString(GameData.key_core_selling, corePack.ToJsonString());
        }
        else
        {
            corePack = DevicePiecePackage.FromJsonString(coreJson);
        }
        this.m_CurrentSellingDevicePiecePackage.Add(corePack);
    }

    /// <summary>
    /// Writes slots 0 to 2 back under their keys. It throws ArgumentOutOfRangeException if the list
    /// holds fewer than three entries, so Generate or Load must have run first.
    /// </summary>
    public void SaveDevicePiecePackage()
    {
        DevicePiecePackage mainPack = this.m_CurrentSellingDevicePiecePackage[0];
        PlayerPrefs.SetString(GameData.key_main_selling, mainPack.ToJsonString());
        DevicePiecePackage subPack = this.m_CurrentSellingDevicePiecePackage[1];
        PlayerPrefs.SetString(GameData.key_sub_selling, subPack.ToJsonString());
        DevicePiecePackage corePack = this.m_CurrentSellingDevicePiecePackage[2];
        PlayerPrefs.SetString(GameData.key_core_selling, corePack.ToJsonString());
    }

    public List<DevicePiecePackage> GetSellingDevicePiecePack()
    {
        return this.m_CurrentSellingDevicePiecePackage;
    }

    /// <summary>
    /// Only starts the store flow; rewards are granted in OnBuyIAPSuccess once the purchaser
    /// reports success.
    /// </summary>
    public void BuyIAPItem(string productID)
    {
        Purchaser.Instance.BuyProductID(productID);
    }

    /// <summary>
    /// Grants the reward that matches the product id. It then records analytics (skipped on test
    /// devices), adds the pack to the bought list, adds its VIP points, saves locally and to the
    /// cloud, and raises the UI events.
    /// </summary>
    public void OnBuyIAPSuccess(string productID)
    {
        IAPPackage package = GameManager.Instance.GetGameData().GetIAPPackageByProductID(productID);
        switch (productID)
        {
            case "com.infinite.shooting.galaxy.attack.iap.doublegold":
                this.m_LocalProfile.SetDoubleGoldEver(1);
                break;
            case "com.infinite.shooting.galaxy.attack.iap.pack1":
            case "com.infinite.shooting.galaxy.attack.iap.pack2":
            case "com.infinite.shooting.galaxy.attack.iap.pack3":
            case "com.infinite.shooting.galaxy.attack.iap.pack4":
            case "com.infinite.shooting.galaxy.attack.iap.pack5":
            case "com.infinite.shooting.galaxy.attack.iap.pack6":
                // Gem packs pass the IAP channel, so AddGem also logs analytics and makes a cloud
                // save before the save at the end of this method.
                this.AddGem(package.GetCurrentGemEarn(), CURRENCY_CHANNEL.IAP, true);
                break;
            case "com.infinite.shooting.galaxy.attack.iap.starterpack2":
            case "com.infinite.shooting.galaxy.attack.iap.starterpack1":
            case "com.infinite.shooting.galaxy.attack.iap.starterpack":
                {
                    // Starter packs grant their items only the first time. IsBoughtPack is checked
                    // before AddIAPBought runs below, so a repeat purchase grants nothing but is
                    // still recorded, logged and credited with VIP points.
                    if (!this.m_LocalProfile.IsBoughtPack(package.packID))
                    {
                        List<ItemPackage> starterItems = package.GetItemPacks();
                        for (int i = 0; i < starterItems.Count; i++)
                        {
                            this.ProcessItemPack(starterItems[i], PACK_SOURCE.IAP_PACKAGE, true, 0);
                        }
                    }
                    break;
                }
            case "com.infinite.shooting.galaxy.attack.iap.starterpack3":
                {
                    if (!this.m_LocalProfile.IsBoughtPack(package.packID))
                    {
                        List<ItemPackage> starterItems = package.GetItemPacks();
                        for (int i = 0; i < starterItems.Count; i++)
                        {
                            this.ProcessItemPack(starterItems[i], PACK_SOURCE.IAP_PACKAGE, true, 0);
                        }
                    }
                    else
                    {
                        // A repeat purchase of this pack sets the remove-ads flag instead of
                        // granting its items.
                        this.GetMyProfile().m_HasRemoveAds = 1;
                    }
                    break;
                }
            case "com.infinite.shooting.galaxy.attack.iap.normalbox1":
            case "com.infinite.shooting.galaxy.attack.iap.epicbox1":
            case "com.infinite.shooting.galaxy.attack.iap.spinticket1":
            case "com.infinite.shooting.galaxy.attack.iap.normalbox2":
            case "com.infinite.shooting.galaxy.attack.iap.spinticket2":
            case "com.infinite.shooting.galaxy.attack.iap.epicbox2":
            case "com.infinite.shooting.galaxy.attack.iap.gunpack1":
                {
                    List<ItemPackage> boxItems = package.GetItemPacks();
                    for (int i = 0; i < boxItems.Count; i++)
                    {
                        this.ProcessItemPack(boxItems[i], PACK_SOURCE.IAP_PACKAGE, true, 0);
                    }
                    break;
                }
            case "com.infinite.shooting.galaxy.attack.iap.normalbox2sale":
            case "com.infinite.shooting.galaxy.attack.iap.spinticket2sale":
            case "com.infinite.shooting.galaxy.attack.iap.epicbox2sale":
            case "com.infinite.shooting.galaxy.attack.iap.epicbox1sale":
                {
                    package = GameManager.Instance.GetGameData().GetSaleIAPPackageByProductID(productID);
                    // Sale products come from the sale table. package was reassigned just above,
                    // so the analytics, VIP points and bought-list entry at the end use the sale
                    // package.
                    List<ItemPackage> saleItems = package.GetItemPacks();
                    for (int i = 0; i < saleItems.Count; i++)
                    {
                        this.ProcessItemPack(saleItems[i], PACK_SOURCE.IAP_PACKAGE, true, 0);
                    }
                    break;
                }
            case "com.infinite.shooting.galaxy.attack.iap.pack4sale":
            case "com.infinite.shooting.galaxy.attack.iap.pack5sale":
            case "com.infinite.shooting.galaxy.attack.iap.pack6sale":
                package = GameManager.Instance.GetGameData().GetSaleIAPPackageByProductID(productID);
                // As with the sale boxes, package now refers to the sale entry, and its gem amount
                // is what gets credited.
                this.AddGem(package.GetCurrentGemEarn(), CURRENCY_CHANNEL.IAP, true);
                break;
            case "com.infinite.shooting.galaxy.attack.iap.premium1":
                {
                    // Sets the default parts with 1, 1, 1, grants the package items and then
                    // activates the subscription. The daily diamonds are granted later by
                    // CheckingSubscriptionNewDay.
                    this.m_LocalProfile.SetDefaultParts(1, 1, 1);
                    List<ItemPackage> premiumItems = package.GetItemPacks();
                    for (int i = 0; i < premiumItems.Count; i++)
                    {
                        this.ProcessItemPack(premiumItems[i], PACK_SOURCE.IAP_PACKAGE, true, 0);
                    }
                    this.m_LocalProfile.ActivePremiumSub1(true);
                    break;
                }
        }
        // The first-purchase check runs before AddIAPBought records this purchase.
        if (!GameManager.Instance.IsTestDevice())
        {
            if (this.m_LocalProfile.IsFirstBuy())
            {
                GameManager.Instance.m_AnalyticsManager.LogFirstInappPurchase(package.packID, ProfileManager.Instance.GetMyProfile().GetLevelPass(), this.m_LocalProfile.GetTotalPlayedGame(), this.m_LocalProfile.GetPartLevelByID(1, PartType.MAIN));
            }
            GameManager.Instance.m_AnalyticsManager.LogBuyIAPSuccess(package.packID.ToString(), package.iapType);
            GameManager.Instance.m_AppsFlyerManager.TrackEvent(package.defaultPrice, package.currencyCode);
        }
        this.m_LocalProfile.AddIAPBought(package.packID);
        this.m_LocalProfile.AddVipPoint(package.vipPoint);
        this.m_LocalProfile.SaveDataToLocal(false);
        this.SaveUserDataToCloud();
        EventManager.TriggerEvent("TurnOffLoading");
        EventManager.TriggerEvent("BuyIAPSuccessPack");
        EventManager.TriggerEvent("BuyIAPSuccess");
        EventManager.TriggerEvent("UpdateBox");
        EventManager.TriggerEvent("UpdateTickets");
        Debug.Log("Buy Success");
    }

    /// <summary>
    /// Looks in the regular table first and falls back to the sale table, so failed purchases of
    /// sale products are logged too.
    /// </summary>
    public void OnBuyIAPFail(string productID)
    {
        IAPPackage iAPPackageByProductID = GameManager.Instance.GetGameData().GetIAPPackageByProductID(productID) ?? GameManager.Instance.GetGameData().GetSaleIAPPackageByProductID(productID);
        GameManager.Instance.m_AnalyticsManager.LogBuyIAPFail(iAPPackageByProductID.packID.ToString(), iAPPackageByProductID.iapType);
        EventManager.TriggerEvent("BuyIAPFail");
        EventManager.TriggerEvent("TurnOffLoading");
    }

    /// <summary>
    /// Applies one item of a pack. Counted items get a bonus of amount * bonusPercent / 100 using
    /// integer division: 150 at 10 percent gives 165, while 7 at 10 percent gives 7. Flag items and
    /// part unlocks ignore the amount, and stars ignore the bonus.
    /// </summary>
    public void ProcessItemPack(ItemPackage ip, PACK_SOURCE ps, bool isUpdate = true, int bonusPercent = 0)
    {
        switch (ip.item)
        {
            case Item.GEM:
                {
                    CURRENCY_CHANNEL channel = GameData.GetCurrencyChannelFromPackageSource(ps);
                    int amount = ip.GetAmount() + ip.GetAmount() * bonusPercent / 100;
                    this.AddGem(amount, channel, isUpdate);
                    break;
                }
            case Item.GOLD:
                {
                    // Gold always passes true for isUpdate, whereas gems pass along the caller's
                    // isUpdate.
                    CURRENCY_CHANNEL channel = GameData.GetCurrencyChannelFromPackageSource(ps);
                    int amount = ip.GetAmount() + ip.GetAmount() * bonusPercent / 100;
                    this.AddGold(amount, channel, true);
                    break;
                }
            case Item.BOOSTER_B:
                {
                    int amount = ip.GetAmount() + ip.GetAmount() * bonusPercent / 100;
                    this.AddPreBooster(PreBoosterType.B_BOOSTER, amount);
                    break;
                }
            case Item.BOOSTER_DOUBLEGOLD:
                {
                    int amount = ip.GetAmount() + ip.GetAmount() * bonusPercent / 100;
                    this.AddPreBooster(PreBoosterType.DOUBLE_COIN, amount);
                    break;
                }
            case Item.BOOSTER_HP:
                {
                    int amount = ip.GetAmount() + ip.GetAmount() * bonusPercent / 100;
                    this.AddPreBooster(PreBoosterType.MAX_HP, amount);
                    break;
                }
            case Item.BOOSTER_MAGNET:
                {
                    int amount = ip.GetAmount() + ip.GetAmount() * bonusPercent / 100;
                    this.AddPreBooster(PreBoosterType.MAGNET, amount);
                    break;
                }
            case Item.FREE_RESELECT:
                {
                    int amount = ip.GetAmount() + ip.GetAmount() * bonusPercent / 100;
                    this.GetMyProfile().AddFreeReselectTime(amount);
                    break;
                }
            case Item.PERMANENT_RESELECT:
                this.GetMyProfile().m_PermanentReselect = 1;
                break;
            case Item.REMOVE_ADS:
                this.GetMyProfile().m_HasRemoveAds = 1;
                break;
            case Item.PERMANENT_DOUBLE_GOLD:
                this.GetMyProfile().SetDoubleGoldEver(1);
                break;
            // The full bonus-adjusted amount is added to each of the four booster types.
            case Item.ALL_BOOSTER:
                {
                    int amount = ip.GetAmount() + ip.GetAmount() * bonusPercent / 100;
                    this.AddPreBooster(PreBoosterType.B_BOOSTER, amount);
                    this.AddPreBooster(PreBoosterType.DOUBLE_COIN, amount);
                    this.AddPreBooster(PreBoosterType.MAX_HP, amount);
                    this.AddPreBooster(PreBoosterType.MAGNET, amount);
                    break;
                }
            case Item.SUPER_SHIELD:
                {
                    int amount = ip.GetAmount() + ip.GetAmount() * bonusPercent / 100;
                    this.AddSuperPreBooster(SuperPreBoosterType.SUPER_SHIELD, amount);
                    break;
                }
            case Item.SUPER_BOOM:
                {
                    int amount = ip.GetAmount() + ip.GetAmount() * bonusPercent / 100;
                    this.AddSuperPreBooster(SuperPreBoosterType.SUPER_BOOM, amount);
                    break;
                }
            case Item.EPIC_BOX:
                {
                    int amount = ip.GetAmount() + ip.GetAmount() * bonusPercent / 100;
                    this.GetMyProfile().AddStorageEpicBox(amount);
                    break;
                }
            case Item.NORMAL_BOX:
                {
                    int amount = ip.GetAmount() + ip.GetAmount() * bonusPercent / 100;
                    this.GetMyProfile().AddStorageNormalBox(amount);
                    break;
                }
            case Item.SPIN_TICKET:
                {
                    int amount = ip.GetAmount() + ip.GetAmount() * bonusPercent / 100;
                    this.GetMyProfile().AddRemainingSpinTime(amount);
                    break;
                }
            // Part items unlock the part whose id is held in id2.
            case Item.MAIN_PART:
                this.GetMyProfile().UnlockMainShip(ip.id2);
                break;
            case Item.SUB_PART:
                this.GetMyProfile().UnlockSubShip(ip.id2);
                break;
            case Item.CORE_PART:
                this.GetMyProfile().UnlockCorePower(ip.id2);
                break;
            case Item.STAR:
                // Stars use the raw amount, without bonusPercent.
                this.GetMyProfile().AddOffsetStar(ip.GetAmount());
                break;
        }
    }

    /// <summary>
    /// Adds pieces of one part type by id. Any other item adds nothing, but the shop update event
    /// still fires.
    /// </summary>
    public void ProcessDeviceItemPack(int id, int amount, Item it)
    {
        switch (it)
        {
            case Item.MAIN_PIECE:
                this.m_LocalProfile.AddPiece(id, amount, PartType.MAIN);
                break;
            case Item.SUB_PIECE:
                this.m_LocalProfile.AddPiece(id, amount, PartType.SUB);
                break;
            case Item.CORE_PIECE:
                this.m_LocalProfile.AddPiece(id, amount, PartType.COREPOWER);
                break;
        }
        EventManager.TriggerEvent("UpdateShopInfo");
    }

    /// <summary>
    /// Charges first. If the player lacks the currency, the matching shop prompt opens and the
    /// method returns before any piece is granted or the slot is marked as bought.
    /// </summary>
    public void BuyDevicePiecePack(DevicePiecePackage dpp)
    {
        int price = dpp.price;
        switch (dpp.currency)
        {
            case CURRENCY_UNIT.GEM:
                if (this.IsEnoughDiamond(price))
                {
                    this.ConsumeGem(price, CONSUME_CHANNEL.BUY_PIECE, true);
                }
                else
                {
                    GUIManager.Instance.ShowAskOpenGemShop();
                    return;
                }
                break;
            case CURRENCY_UNIT.GOLD:
                if (this.IsEnoughGold(price))
                {
                    this.ConsumeGold(price, CONSUME_CHANNEL.BUY_PIECE, true);
                }
                else
                {
                    GUIManager.Instance.ShowAskOpenGoldShop();
                    return;
                }
                break;
        }
        switch (dpp.partType)
        {
            case PartType.MAIN:
                this.m_LocalProfile.AddMainShipPiece(dpp.id, dpp.amount);
                break;
            case PartType.SUB:
                this.m_LocalProfile.AddSubShipPiece(dpp.id, dpp.amount);
                break;
            case PartType.COREPOWER:
                this.m_LocalProfile.AddCorePowerPiece(dpp.id, dpp.amount);
                break;
        }
        // Marks the slot as bought and stores all three slots, so the purchase survives a restart.
        dpp.isBought = true;
        this.SaveDevicePiecePackage();
        EventManager.TriggerEvent("UpdateShopInfo");
    }

    /// <summary>
    /// Start creates this folder; the avatar and list cache paths below all point inside it.
    /// </summary>
    private string GetCacheFolderPath()
    {
        return Application.persistentDataPath + "/cache";
    }

    public string GetMyAvatarFilePath()
    {
        return Application.persistentDataPath + "/cache/myAvatar.png";
    }

    /// <summary>
    /// Example: id 123 maps to the file 123.png inside the cache folder.
    /// </summary>
    public string GetAvatarFilePathFromFacebookID(string id)
    {
        return Application.persistentDataPath + "/cache/" + id + ".png";
    }

    public string GetFriendListCacheFile()
    {
        return Application.persistentDataPath + "/cache/friendlist.txt";
    }

    public string GetRequestListCacheFile()
    {
        return Application.persistentDataPath + "/cache/requestlist.txt";
    }

    public string GetInviteAbleFriendListCacheFile()
    {
        return Application.persistentDataPath + "/cache/inviteablefriendlist.txt";
    }

    /// <summary>
    /// The profile file sits directly under the persistent data path, outside the cache folder.
    /// </summary>
    public string GetPlayerCacheFile()
    {
        return Application.persistentDataPath + "/pi.txt";
    }

    public PlayerProfile GetMyProfile()
    {
        return this.m_LocalProfile;
    }

    public string GetFacebookID()
    {
        return this.m_FacebookID;
    }

    /// <summary>
    /// The returned order is main, core power, sub.
    /// </summary>
    public List<int> GetUsingPart()
    {
        return new List<int>
        {
            this.m_LocalProfile.GetUsingPartID(PartType.MAIN),
            this.m_LocalProfile.GetUsingPartID(PartType.COREPOWER),
            this.m_LocalProfile.GetUsingPartID(PartType.SUB)
        };
    }

    public int GetUsingPartByPartType(PartType pt)
    {
        return this.m_LocalProfile.GetUsingPartID(pt);
    }

    /// <summary>
    /// Resets all three selections to id 1 without saving.
    /// </summary>
    public void ClearSelection()
    {
        this.SelectMainPart(1);
        this.SelectShieldPart(1);
        this.SelectSubPart(1);
    }

    public void SelectMainPart(int id)
    {
        this.m_LocalProfile.SetMainPart(id);
    }

    public void SelectShieldPart(int id)
    {
        this.m_LocalProfile.SetShieldPart(id);
    }

    public void SelectSubPart(int id)
    {
        this.m_LocalProfile.SetSubPart(id);
    }

    /// <summary>
    /// Upgrades the part, then saves locally and to the cloud straight away.
    /// </summary>
    public void UpgradePart(int id, PartType pt)
    {
        this.m_LocalProfile.UpgradePart(id, pt);
        this.m_LocalProfile.SaveDataToLocal(true);
        this.SaveUserDataToCloud();
    }

    /// <summary>
    /// Returns the profile's result. A NONE channel skips analytics and false for isUpdate skips
    /// the UI event, so callers can update the UI once after several changes. Gold gains never
    /// trigger a cloud save here.
    /// </summary>
    public int AddGold(int amount, CURRENCY_CHANNEL channel = CURRENCY_CHANNEL.NONE, bool isUpdate = true)
    {
        int result = this.m_LocalProfile.AddGold(amount);
        if (isUpdate)
        {
            EventManager.TriggerEvent("UpdateGold");
        }
        if (channel != CURRENCY_CHANNEL.NONE)
        {
            GameManager.Instance.m_AnalyticsManager.LogGoldChannel(channel, amount);
        }
        return result;
    }

    public int ConsumeGold(int amount, CONSUME_CHANNEL channel, bool isUpdate = true)
    {
        int result = this.m_LocalProfile.ConsumeGold(amount);
        if (isUpdate)
        {
            EventManager.TriggerEvent("UpdateGold");
        }
        if (channel != CONSUME_CHANNEL.NONE)
        {
            GameManager.Instance.m_AnalyticsManager.LogGoldConsumeChannel(channel, amount);
        }
        return result;
    }

    public bool IsEnoughGold(int amount)
    {
        return this.m_LocalProfile.IsEnoughGold(amount);
    }

    /// <summary>
    /// Any channel other than NONE both logs analytics and saves to the cloud, so gem income is
    /// pushed at once while logged in.
    /// </summary>
    public int AddGem(int amount, CURRENCY_CHANNEL gc = CURRENCY_CHANNEL.NONE, bool isUpdate = true)
    {
        int result = this.m_LocalProfile.AddDiamond(amount);
        if (isUpdate)
        {
            EventManager.TriggerEvent("UpdateDiamond");
        }
        if (gc != CURRENCY_CHANNEL.NONE)
        {
            GameManager.Instance.m_AnalyticsManager.LogGemChannel(gc, amount);
            this.SaveUserDataToCloud();
        }
        return result;
    }

    /// <summary>
    /// Spending gems logs analytics but does not save to the cloud here.
    /// </summary>
    public int ConsumeGem(int amount, CONSUME_CHANNEL channel, bool isUpdate = true)
    {
        int result = this.m_LocalProfile.ConsumeDiamond(amount);
        if (isUpdate)
        {
            EventManager.TriggerEvent("UpdateDiamond");
        }
        if (channel != CONSUME_CHANNEL.NONE)
        {
            GameManager.Instance.m_AnalyticsManager.LogGemConsumeChannel(channel, amount);
        }
        return result;
    }

    public bool IsEnoughDiamond(int amount)
    {
        return this.m_LocalProfile.IsEnoughDiamond(amount);
    }

    /// <summary>
    /// God mode bypasses the star check entirely.
    /// </summary>
    public bool IsEnoughStar(int amount)
    {
        bool flag = GameManager.Instance.IsInGodMode();
        return flag || this.m_LocalProfile.IsEnoughStar(amount);
    }

    public bool IsEnoughLifeToPlay()
    {
        return this.m_LocalProfile.IsEnoughLifeToPlay();
    }
    
    public bool IsEnoughLifeToPlayBossMode() {
        return this.m_LocalProfile.IsEnoughLifeToPlayBossMode();
    }

    /// <summary>
    /// The booster enum is passed to the profile as its int value.
    /// </summary>
    public void AddPreBooster(PreBoosterType pt, int amount)
    {
        this.GetMyProfile().AddPreBooster((int)pt, amount);
    }

    public void AddSuperPreBooster(SuperPreBoosterType spbt, int amount)
    {
        this.GetMyProfile().AddSuperPrebooster(spbt, amount);
    }

    public int GetLevelPass()
    {
        return this.m_LocalProfile.GetLevelPass();
    }

    public int GetStarByLevel(int level)
    {
        return this.m_LocalProfile.GetTotalStarByLevel(level);
    }

    public List<bool> GetUsingPreBooster()
    {
        return this.m_LocalProfile.GetUsingPreBooster();
    }

    public Dictionary<SuperPreBoosterType, int> GetUsingSuperPreBooster()
    {
        return this.m_LocalProfile.GetUsingSuperPreBooster();
    }

    public bool IsUsingPreBooster(PreBoosterType pbt)
    {
        return this.m_LocalProfile.IsUsingPreBooster((int)pbt);
    }

    public void NotifiAchievement(MissionTargetID mID, string info)
    {
        this.AchievementManager.Notify(mID, info);
    }

    /// <summary>
    /// Events that happen outside a level go to both the daily and the main quest managers with the
    /// same info string.
    /// </summary>
    public void NotifOutsideQuest(MissionTargetID qti, string info)
    {
        this.m_DailyQuestManager.Notify(qti, info);
        this.m_MainQuestManager.Notify(qti, info);
    }

    /// <summary>
    /// The kill count travels as a string, and enemy types not listed here are not reported.
    /// </summary>
    public void NotifOutsideQuestKillEnemy(EnemyType et, int amount = 1)
    {
        switch (et)
        {
            case EnemyType.BOSS:
                this.NotifOutsideQuest(MissionTargetID.DESTROY_BOSS, amount.ToString());
                break;
            case EnemyType.MEDIUM:
                this.NotifOutsideQuest(MissionTargetID.DESTROY_MEDIUM, amount.ToString());
                break;
            case EnemyType.TOWER:
                this.NotifOutsideQuest(MissionTargetID.DESTROY_TOWER, amount.ToString());
                break;
            case EnemyType.SMALL:
                this.NotifOutsideQuest(MissionTargetID.DESTROY_SMALL, amount.ToString());
                break;
        }
    }

    public void NotifIngameQuest(MissionTargetID qti, string info = "")
    {
        this.questManager.Notify(qti, info);
    }

    public void SetCurrentPlayMode(PlayMode pm)
    {
        this.m_LocalProfile.SetPlayMode(pm);
    }

    public PlayMode GetCurrentPlayMode()
    {
        return this.m_LocalProfile.GetCurrentPlayMode();
    }

    /// <summary>
    /// Asks the Android package manager for a launch intent for the bundle id; a non-null intent
    /// counts as installed. An exception during the lookup is logged and treated as not installed,
    /// and other platforms return false.
    /// </summary>
    public bool IsAppInstalled(string bundleID)
    {
        if (Application.platform == RuntimePlatform.Android && Application.platform != RuntimePlatform.WindowsEditor)
        {
            AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject currentActivity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
            AndroidJavaObject packageManager = currentActivity.Call<AndroidJavaObject>("getPackageManager", new object[0]);
            Debug.Log(" ********LaunchOtherApp ");
            AndroidJavaObject launchIntent = null;
            try
            {
                launchIntent = packageManager.Call<AndroidJavaObject>("getLaunchIntentForPackage", new object[]
				{
					bundleID
				});
            }
            catch (Exception ex)
            {
                Debug.Log("exception" + ex.Message);
            }
            return launchIntent != null;
        }
        return false;
    }

    /// <summary>
    /// On quit the profile is saved locally and a cloud save is attempted; the cloud save is
    /// skipped when there is no Facebook session.
    /// </summary>
    private void OnApplicationQuit()
    {
        ProfileManager.Instance.GetMyProfile().SaveDataToLocal(false);
        ProfileManager.Instance.SaveUserDataToCloud();
    }
}
