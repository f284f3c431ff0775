/*
 * Keeps the game's Firebase Realtime Database and Auth state in one persistent singleton, and
 * reads and writes player profiles, a boss event record, and game and PvP leaderboards. Every
 * database path hangs off one reference rooted at PVP_RANKING_DB. The connection is kept offline
 * except while requests run. Each leaderboard update first fetches up to 30 entries, then merges
 * the local player into them, re-sorts, renumbers and writes the whole node back. On Start the PvP
 * boards are refreshed, and the game boards are refreshed as well when a Facebook ID is present.
 * In both cases the global or tier board goes first and the second board follows two seconds later
 * from a coroutine.
 */
using System.Collections;
using System.Collections.Generic;
using Firebase;
using Firebase.Unity.Editor;
using Firebase.Database;
using Firebase.Extensions;
using UnityEngine;
using UnityEngine.SceneManagement;
using Firebase.Auth;
using UnityEngine.Events;
using Newtonsoft.Json;
using System.Linq;
using System;

public class FirebaseDB : MonoBehaviour
{

    /// <summary>
    /// Set by the first instance to run Awake; later instances remove their own component.
    /// </summary>
    public static FirebaseDB Instance { get; private set; }

    /// <summary>
    /// Replaced by databaseTestURL in Awake whenever isTest is true, so in test mode the inspector
    /// value here is never used.
    /// </summary>
    public string databaseURL;
    public string databaseTestURL;

    /// <summary>
    /// Child node names under the root reference; the nation board adds a per-country child below
    /// GAME_NATION_RANKING_DB.
    /// </summary>
    public string GAME_GLOBAL_RANKING_DB;
    public string GAME_NATION_RANKING_DB;

    public string PVP_RANKING_DB;
    public string PVP_GLOBAL_RANKING_DB;
   
    /// <summary>
    /// Tier board names; UpdateRanking copies one of these five into CURRENT_PVP_RANKING according
    /// to the player's PvP level.
    /// </summary>
    public string PVP_RANKING_1;
    public string PVP_RANKING_2;
    public string PVP_RANKING_3;
    public string PVP_RANKING_4;
    public string PVP_RANKING_5;
    public string CURRENT_PVP_RANKING;
    /// <summary>
    /// When true, Awake swaps to the test database URL and Authenticate reports success without
    /// signing in.
    /// </summary>
    public bool isTest = true;

    [Header("Editor Authen")]
    DatabaseReference reference;

    /// <summary>
    /// isAuthenticating blocks overlapping sign-ins; isAuthenticated lets later Authenticate calls
    /// succeed at once.
    /// </summary>
    bool isAuthenticating;
    bool isAuthenticated;

    /// <summary>
    /// When set, Update counts up one second of frame time and then retries sign-in.
    /// </summary>
    bool isSignInNextTime;
    float m_WaitingNextSignInTime;

    FirebaseAuth m_Auth;
    public FirebaseUser user { get;  private set; }
    string m_Email;
    string m_Password;
    /// <summary>
    /// Shared result lists for the PvP queries; GetRankingData fills rankList and
    /// GetRankingGlobalData fills rankGlobalList, and each passes that same list instance to its
    /// callback.
    /// </summary>
    public List<PvPRankUserJson> rankList = new List<PvPRankUserJson>();
    public List<PvPRankUserJson> rankGlobalList = new List<PvPRankUserJson>();
    int level = 0;
    private System.Random random = new System.Random();
    public string PVP_PLAYER_ID = "pvp_player_id";

    /// <summary>
    /// When true, the game ranking upload uses currentStar and currentEndless instead of the
    /// profile's totals.
    /// </summary>
    public bool ____isTestRank;
    public int currentStar;
    public int currentEndless;

    private string uid = string.Empty;

    /// <summary>
    /// Number of counted requests in flight. GoOnlineCounted and GoOfflineCounted change it under
    /// m_OnlineLock, because ContinueWith continuations may run off the main thread.
    /// </summary>
    private int m_ActiveRequests;
    private readonly object m_OnlineLock = new object();

    private void Awake()
    {
        // A duplicate instance destroys only this component, not its GameObject. The rest of Awake
        // still runs for the duplicate.
        if (Instance == null)
        {
            Instance = this;
        }
        else
        {
            Destroy(this);
        }

        if (isTest)
        {
            databaseURL = databaseTestURL;
        }

        // The URL has to be set before FirebaseDatabase.DefaultInstance is used, so the reference
        // below binds to the chosen database.
        FirebaseApp.DefaultInstance.SetEditorDatabaseUrl(databaseURL);
        // All later Child() paths, including UserProfile and BossEventData, resolve beneath this
        // PVP_RANKING_DB node.
        reference = FirebaseDatabase.DefaultInstance.GetReference(PVP_RANKING_DB);
        // Starts disconnected; each operation brings the connection online and takes it offline
        // again when done.
        reference.Database.GoOffline();
        DontDestroyOnLoad(this);

        if (isTest == false)
        {
            FirebaseApp.LogLevel = Firebase.LogLevel.Debug;
        }
    }

    // Start is called before the first frame update
    void Start()
    {
        // The sign-in email is built from the device ID, so each device maps to its own auth
        // account.
        m_Email = GameManager.Instance.GetDeviceID() + "@gmail.com";
        m_Password = "<firebase-account-password>";

        // Passing true makes UpdateRanking use the stored PvP level instead of recomputing it from
        // points.
        UpdateRanking(true);

        if (IsLoginFacebook()) {
            UpdateGameRanking();
        }
    }

    bool IsLoginFacebook() {
        // A Facebook ID of "-1" means no Facebook login; any other value counts as logged in.
        if (ProfileManager.Instance.GetMyProfile().m_FacebookID.Equals("-1")) {
            return false;
        }

        return true;
    }

    void SignedInCallback(bool isSignedIn)
    {
        Debug.Log("Signed In Callback");
        if (isSignedIn)
        {
        }
        else
        {
            Debug.Log("Not Signed In.");
        }
    }

    void InitializeFirebase()
    {
        Debug.Log("Setting up Firebase Auth");
        m_Auth = FirebaseAuth.DefaultInstance;
        // Subscribes first, then calls the handler once directly so the cached user matches
        // whatever session already exists.
        m_Auth.StateChanged += AuthStateChanged;
        AuthStateChanged(this, null);
    }

    void AuthStateChanged(object sender, System.EventArgs eventArgs)
    {
        // Acts only when the auth's current user differs from the cached one. A non-null current
        // user counts as a sign-in; otherwise a previously cached user counts as a sign-out.
        if (m_Auth.CurrentUser != user)
        {
            bool signedIn = user != m_Auth.CurrentUser && m_Auth.CurrentUser != null;
            if (!signedIn && user != null)
            {
                Debug.Log("Signed out " + user.UserId);
            }

            user = m_Auth.CurrentUser;

            if (signedIn)
            {
                Debug.Log("Signed in " + user.UserId);
            }
        }
    }

    public void Authenticate(UnityAction<bool> callback = null)
    {
        // Test mode reports success without any network call, so isAuthenticated stays false.
        if (isTest)
        {
            callback?.Invoke(true);
            return;
        }
        // A second call made while a sign-in is in progress returns without invoking its callback.
        if (isAuthenticating)
        {
            Debug.Log("Authenticating...");
            return;
        }

        if (isAuthenticated)
        {
            Debug.Log("Firebase is already authenticated");
            callback?.Invoke(true);
            return;
        }

        Debug.Log("Authenticating with " + databaseURL);

        // Cleared again inside the sign-in continuation, whatever the outcome.
        isAuthenticating = true;

        SignInAsync(m_Email, m_Password, callback);
    }

    void SignInAsync(string email, string password, UnityAction<bool> signIncallback)
    {
        if (m_Auth == null)
        {
            InitializeFirebase();
        }
        // If Firebase already holds a user that differs from the cached one, success is reported
        // without a new sign-in and the authentication flags are left unchanged.
        if (m_Auth.CurrentUser != null && m_Auth.CurrentUser != user)
        {
            signIncallback.Invoke(true);
            return;
        }
        // ContinueWith, unlike ContinueWithOnMainThread, can run this lambda on a worker thread,
        // so the callback may be invoked off Unity's main thread.
        m_Auth.SignInWithEmailAndPasswordAsync(email, password).ContinueWith(task =>
        {
            isAuthenticating = false;
            // Authenticated only when the task finished with neither a fault nor a cancellation.
            isAuthenticated = task.IsCompleted && !task.IsFaulted && !task.IsCanceled;

            if (task.IsCanceled)
            {
                signIncallback?.Invoke(false);
                return;
            }
            if (task.IsFaulted)
            {
                signIncallback?.Invoke(false);
                return;
            }

            FirebaseUser newUser = task.Result;

            signIncallback?.Invoke(true);
            Debug.LogFormat("User signed in successfully: {0} ({1})",
                newUser.DisplayName, newUser.UserId);
        });
    }

    void RegisterUser()
    {
        OnRegistering(m_Email, m_Password);
    }

    void OnRegistering(string email, string password)
    {
        Debug.Log("Start Create User");
        // Needs m_Auth to be set already, since this method does not call InitializeFirebase.
        m_Auth.CreateUserWithEmailAndPasswordAsync(email, password).ContinueWith(task =>
        {
            if (task.IsCanceled)
            {
                Debug.LogError("CreateUserWithEmailAndPasswordAsync was canceled.");
                return;
            }
            if (task.IsFaulted)
            {
                Debug.LogError("CreateUserWithEmailAndPasswordAsync encountered an error: " + task.Exception);
                return;
            }

            // Firebase user has been created.
            FirebaseUser newUser = task.Result;
            // Marks in PlayerPrefs that the account exists; this is written only on success.
            PlayerPrefs.SetInt("key_is_created_firebase_account", 1);
            Debug.LogFormat("Firebase user created successfully: {0} ({1})",
                newUser.DisplayName, newUser.UserId);
        });
    }


    void Update()
    {
        if (isSignInNextTime)
        {
            // Accumulates frame time. For example, at 60 fps about 60 frames pass before the
            // one-second threshold triggers the retry, and the flag is cleared so the retry
            // happens once.
            m_WaitingNextSignInTime += Time.deltaTime;
            if (m_WaitingNextSignInTime >= 1f)
            {
                isSignInNextTime = false;
                SignInAsync(m_Email, m_Password, SignedInCallback);
            }
        }
    }

    public void SaveUserDataToCloud(PlayerProfile userData)
    {
        Debug.Log("Start Sync");
        // This method and the other UserProfile and BossEventData calls switch the connection on
        // and off directly, outside the m_ActiveRequests counter.
        reference.Database.GoOnline();
        string userID = userData.GetUniqueID();
        string jsonString = userData.ToJsonString();
        // Overwrites the whole UserProfile/<uniqueID> node with the profile's raw JSON.
        reference.Child("UserProfile").Child(userID).SetRawJsonValueAsync(jsonString).ContinueWith(task =>
        {
            if (task.IsFaulted)
            {
                Debug.Log("Fail " + task.ToString());
            }

            // IsCompleted is also true for a faulted task, so a failure logs "Fail" and then "Save
            // Data Success".
            if (task.IsCompleted)
            {
                Debug.Log("Save Data Success");
            }
            else
            {
                Debug.Log("Save Data Not Success");
            }

            reference.Database.GoOffline();
        });
    }

    public void GetUserData(UnityAction<PlayerProfile> callback)
    {
        reference.Database.GoOnline();

        string playerId = ProfileManager.Instance.GetMyProfile().GetUniqueID();
        Debug.Log("ID " + playerId);
        // The key comes from the local profile's unique ID, the same key SaveUserDataToCloud
        // writes under.
        reference.Child("UserProfile").Child(playerId).GetValueAsync().ContinueWith(task =>
        {
            if (task.IsFaulted)
            {
                Debug.Log("Get Data Fault");
                callback.Invoke(null);
                reference.Database.GoOffline();
                return;
            }
            else if (task.IsCompleted)
            {
                DataSnapshot snapshot = task.Result;
                if (snapshot.Exists)
                {
                    Dictionary<string, object> userDict = snapshot.Value as Dictionary<string, object>;
                    // The snapshot arrives as nested dictionaries; re-serializing it to JSON lets
                    // PlayerProfile.FromJsonString rebuild the object. A missing node gives the
                    // callback null.
                    string jsonString = Newtonsoft.Json.JsonConvert.SerializeObject(userDict, Newtonsoft.Json.Formatting.Indented);
                    PlayerProfile userData = PlayerProfile.FromJsonString(jsonString);

                    callback.Invoke(userData);
                }
                else
                {
                    callback.Invoke(null);
                }
            }

            reference.Database.GoOffline();
        });
    }

    public void DeleteUserData(string uid, UnityAction<bool> callback)
    {
        reference.Database.GoOnline();
        reference.Child("UserProfile").Child(uid).RemoveValueAsync().ContinueWith(task =>
        {
            if (task.IsFaulted)
            {
                Debug.Log("Get Data Fault");
                callback.Invoke(false);
                reference.Database.GoOffline();
                return;
            }
            else if (task.IsCompleted)
            {
                callback.Invoke(true);
            }

            reference.Database.GoOffline();
        });
    }

    //GAME RANKING

    void UpdateGameRanking() {
        // The global board is fetched and merged first; the nation board follows two seconds later
        // from WaitGameRanking.
        GetGameRankingData(GAME_GLOBAL_RANKING_DB, (callback) =>
        {
            OnGameRankingLoaded(GAME_GLOBAL_RANKING_DB, callback);
        });

        StartCoroutine(WaitGameRanking());
    }

    IEnumerator WaitGameRanking()
    {
        yield return new WaitForSeconds(2f);

        GetGameRankingData(GAME_NATION_RANKING_DB, (callback) =>
        {
            OnGameRankingLoaded(GAME_NATION_RANKING_DB, callback);
        });
    }

    public void GetGameRankingData(string firebaseLocation, UnityAction<List<GameRankUserJson>> callback = null)
    {
        List<GameRankUserJson> rankList = new List<GameRankUserJson>();

        // For the nation board the path adds the player's country name, for example
        // GAME_NATION_RANKING_DB/<country>; other locations are used as they are.
        var refe = reference.Child(firebaseLocation);
        if (firebaseLocation == GAME_NATION_RANKING_DB)
        {
            refe = reference.Child(GAME_NATION_RANKING_DB).Child(FlagManager.Instance.GetMyContryName());
        }
        else
        {
            refe  = reference.Child(firebaseLocation);
        }

        GoOnlineCounted();
        // LimitToLast(30) returns at most the last 30 children in the query's default order. The
        // continuation runs on Unity's main thread.
        refe.LimitToLast(30).GetValueAsync().ContinueWithOnMainThread(task =>
        {
            if (task.IsFaulted)
            {
                Debug.Log("Error: " + task.Exception);
                callback?.Invoke(null);
            }
            else if (task.IsCompleted)
            {
                DataSnapshot snapshot = task.Result;
                if (snapshot.Exists)
                {
                    // Each child is one player record; fields are matched by key name, and unknown
                    // keys are ignored.
                    Dictionary<string, object> parentRecord = snapshot.Value as Dictionary<string, object>;
                    foreach (KeyValuePair<string, object> entry in parentRecord)
                    {
                        Dictionary<string, object> childRecord = entry.Value as Dictionary<string, object>;
                        GameRankUserJson model = new GameRankUserJson();
                        try
                        {
                            foreach (KeyValuePair<string, object> childEntry in childRecord)
                            {
                                if (childEntry.Key == "Id")
                                {
                                    model.Id = childEntry.Value.ToString();
                                }

                                if (childEntry.Key == "RankNo")
                                {
                                    // Numeric fields arrive as boxed values and go through
                                    // ToString and int.Parse. A value that does not parse throws,
                                    // which skips that record and sends null to the callback
                                    // before the loop goes on to the next record.
                                    model.RankNo = int.Parse(childEntry.Value.ToString());
                                }

                                if (childEntry.Key == "PlayerName")
                                {
                                    model.PlayerName = childEntry.Value.ToString();
                                }

                                if (childEntry.Key == "StarCollected")
                                {
                                    model.StarCollected = int.Parse(childEntry.Value.ToString());
                                }

                                if (childEntry.Key == "BestEndlessArchived")
                                {
                                    model.BestEndlessArchived = int.Parse(childEntry.Value.ToString());
                                }

                                if (childEntry.Key == "BestEndlessArchived")
                                {
                                    model.BestEndlessArchived = int.Parse(childEntry.Value.ToString());
                                }

                                if (childEntry.Key == "countryCode")
                                {
                                    model.countryCode = childEntry.Value.ToString();
                                }
                            }

                            rankList.Add(model);
                        }
                        catch (Exception ex)
                        {
                            Debug.Log(ex.Message);
                            callback?.Invoke(null);
                        }
                    }
                }
                else
                {
                    // With no data the callback receives null first, and then the list (empty
                    // here) on the next step.
                    callback?.Invoke(null);
                }

                callback?.Invoke(rankList);
            }

            GoOfflineCounted();
        });
        rankList.Clear();
    }

    /// <summary>
    /// Merges the local player into a fetched game board and writes the board back, or writes only
    /// the player's own entry when nothing was fetched.
    /// </summary>
    private void OnGameRankingLoaded(string location, List<GameRankUserJson> data)
    {
        // Rebuilds the same path GetGameRankingData used, so the write targets the node that was
        // read.
        var refe = reference.Child(location);
        if (location == GAME_NATION_RANKING_DB)
        {
            refe = reference.Child(GAME_NATION_RANKING_DB).Child(FlagManager.Instance.GetMyContryName());
        }
        else
        {
            refe = reference.Child(location);
        }
        refe.Database.GoOnline();
        if (data != null)
        {
            // Sorted before the merge so that the last element holds the weakest entry, which is
            // the one a newcomer competes against.
            Sort2(data);
            int starCollected;
            int archivedEndless;
            if (____isTestRank)
            {
                starCollected = currentStar;
                archivedEndless = currentEndless;
            }
            else
            {
                starCollected = ProfileManager.Instance.GetMyProfile().GetTotalStar();
                archivedEndless = ProfileManager.Instance.GetMyProfile().m_EndlessHighestScores;
            }


            string fbID = ProfileManager.Instance.GetMyProfile().m_FacebookID;
            string code = FlagManager.Instance.GetMyContryCode();
            // The name shown on the board falls back to "Need to login Facebook" when PlayerPrefs
            // has no stored PlayerName.
            string userName = PlayerPrefs.GetString("PlayerName", "Need to login Facebook");

            var model = new GameRankUserJson(fbID, 0, userName, starCollected, archivedEndless, code);
            Debug.Log(fbID);
            bool isExisted = false;
            for (int i = 0; i < data.Count; i++)
            {
                // The player's existing entry is matched by Facebook ID and replaced with fresh
                // values.
                if (data[i].Id == fbID)
                {
                    data[i] = model;
                    Debug.Log("Existed");
                    isExisted = true;
                    break;
                }
            }

            if (!isExisted)
            {
                Debug.Log("Not Existed");
                // On a full board the newcomer replaces the last entry only on more stars, or on
                // equal stars with a higher endless score. For example, if the last entry has 120
                // stars and 40 endless, then 150 stars wins, 120 stars with 55 endless wins, and
                // 120 stars with 30 endless does not.
                if (data.Count >= 30)
                {
                    Debug.Log("Greater than 30");
                    if (starCollected > data[data.Count - 1].StarCollected)
                    {
                        Debug.Log("replace min value");
                        data[data.Count - 1] = model;
                    }

                    //bang nhau thi xet endless
                    if (starCollected == data[data.Count - 1].StarCollected)
                    {
                        if (archivedEndless > data[data.Count - 1].BestEndlessArchived)
                        {
                            Debug.Log("replace min value");
                            data[data.Count - 1] = model;
                        }

                        Debug.Log("replace min value");
                    }
                }
                else
                {
                    Debug.Log("Less than 30, just add");
                    // A board with fewer than 30 entries always takes the player.
                    data.Add(model);
                }
            }

            Sort2(data);

            if (location == GAME_NATION_RANKING_DB)
            {
                // Iterates backwards so RemoveAt does not shift entries that have not been checked
                // yet; records whose country code differs from the player's are dropped.
                for (int i = data.Count - 1; i >= 0; i--)
                {
                    if (data[i].countryCode != code)
                    {
                        data.RemoveAt(i);
                        Debug.Log("data.RemoveAt(i) " + i);
                    }
                }
            }
           
            Debug.Log("Final sort");
            Dictionary<string, object> dic = new Dictionary<string, object>();

            // RankNo follows the sorted order, so index 0 becomes rank 1. Entries are keyed by Id,
            // and Dictionary.Add throws if two entries share an Id.
            for (int i = 0; i < data.Count; i++)
            {
                data[i].RankNo = i + 1;
                dic.Add(data[i].Id, data[i]);
            }

            Debug.Log("dic count = " + dic.Count);
            string jsonString = JsonConvert.SerializeObject(dic);

            GoOnlineCounted();
            Debug.Log("GoOnline = ");
            // SetRawJsonValueAsync replaces the whole board node, so entries beyond those in this
            // dictionary are removed from the server.
            refe.SetRawJsonValueAsync(jsonString).ContinueWith(task =>
            {
                if (task.IsFaulted)
                {
                    Debug.Log("Update IsFaulted");
                }
                else if (task.IsCompleted)
                {
                    Debug.Log("Update IsCompleted");
                }
                else if (task.IsCanceled)
                {
                    Debug.Log("Update IsCanceled");
                }

                Debug.Log("Update done");
                GoOfflineCounted();
            });
        }
        else
        {
            // With no fetched data, only the player's own child, keyed by Facebook ID, is written,
            // using rank 0.
            int starCollected;
            int archivedEndless;
            if (____isTestRank)
            {
                starCollected = currentStar;
                archivedEndless = currentEndless;
            }
            else
            {
                starCollected = ProfileManager.Instance.GetMyProfile().GetTotalStar();
                archivedEndless = ProfileManager.Instance.GetMyProfile().m_EndlessHighestScores;
            }


            string fbID = ProfileManager.Instance.GetMyProfile().m_FacebookID;
            string code = FlagManager.Instance.GetMyContryCode();
            string userName = PlayerPrefs.GetString("PlayerName", "Need to login Facebook");
            var model = new GameRankUserJson(fbID, 0, userName, starCollected, archivedEndless, code);
            string jsonData = JsonConvert.SerializeObject(model);

            GoOnlineCounted();
            refe.Child(fbID).SetRawJsonValueAsync(jsonData)
                .ContinueWith(task =>
                {
                    GoOfflineCounted();
                });
        }
    }

    public void GetBossEventData(UnityAction<BossInfor> onComplete)
    {
        reference.Database.GoOnline();
        // Reads BossEventData/1 beneath the root reference.
        reference.Child("BossEventData")
            .Child("1").GetValueAsync()
            .ContinueWith(task =>
            {
                if (task.IsFaulted)
                {
                    Debug.Log("Get Data Fault");
                    onComplete.Invoke(null);

                    reference.Database.GoOffline();
                    return;
                }
                else if (task.IsCompleted)
                {
                    DataSnapshot snapshot = task.Result;
                    if (snapshot.Exists)
                    {
                        Dictionary<string, object> userDict = snapshot.Value as Dictionary<string, object>;
                        // A value that is not a dictionary, such as a plain scalar, yields a
                        // default BossInfor instead of null.
                        if (userDict == null)
                        {
                            var bossInfor = new BossInfor();
                            onComplete.Invoke(bossInfor);
                        }
                        else
                        {
                            try
                            {
                                string jsonString = JsonConvert.SerializeObject(userDict, Newtonsoft.Json.Formatting.Indented);
                                BossInfor userData = BossInfor.FromJsonString(jsonString);
                                onComplete.Invoke(userData);
                            }
                            catch (Exception ex)
                            {
                                Debug.Log(ex.Message);
                            }

                        }
                        
                    }
                    else
                    {
                        onComplete.Invoke(null);
                    }
                }
                else if (task.IsCanceled)
                {
                    onComplete.Invoke(null);
                }

                reference.Database.GoOffline();
            });
    }

    //PVP

    public void UpdateRanking(bool isLogin = false)
    {
        if (isLogin)
        {
            // On login the stored PvP level is used; otherwise the level is recalculated from the
            // current PvP points through the profile.
            level = ProfileManager.Instance.GetMyProfile().m_pvp_level;
        }
        else
        {
            level = ProfileManager.Instance.GetMyProfile().UpPvPLevelByPvPPoint(ProfileManager.Instance.playerData.pvp_point);
        }

        // Tiers cover three levels each: 1 to 3 use PVP_RANKING_1, 4 to 6 use PVP_RANKING_2, and
        // 13 and above use PVP_RANKING_5. For example, level 5 gives PVP_RANKING_2.
        if (level <= 3)
        {
            CURRENT_PVP_RANKING = PVP_RANKING_1;
        }
        else if (level <= 6)
        {
            CURRENT_PVP_RANKING = PVP_RANKING_2;
        }
        else if (level <= 9)
        {
            CURRENT_PVP_RANKING = PVP_RANKING_3;
        }
        else if (level <= 12)
        {
            CURRENT_PVP_RANKING = PVP_RANKING_4;
        }
        else
        {
            CURRENT_PVP_RANKING = PVP_RANKING_5;
        }
        Debug.Log("End Authen");

        // The player is uploaded only with a stored PvP ID and more than zero PvP points;
        // otherwise the call just makes sure an ID exists.
        if (string.IsNullOrEmpty(PlayerPrefs.GetString(PVP_PLAYER_ID, string.Empty)) == false
            && ProfileManager.Instance.playerData.pvp_point > 0)
        {
            UpdatePvpGlobalRanking();
        }
        else
        {
            // Writes the stored or newly generated ID into the uid field.
            GetOrRandomUserId(ref uid);
        }

    }

    void UpdatePvpGlobalRanking()
    {
        // The tier board is merged first, and the global board follows two seconds later from
        // WaitPvpRanking.
        GetRankingData(CURRENT_PVP_RANKING, (callback) =>
        {
            OnPvPRankingLoaded(CURRENT_PVP_RANKING, callback);
        });

        StartCoroutine(WaitPvpRanking());
    }

    IEnumerator WaitPvpRanking()
    {
        yield return new WaitForSeconds(2f);

        GetRankingGlobalData(PVP_GLOBAL_RANKING_DB, (callback) =>
        {
            OnPvPRankingLoaded(PVP_GLOBAL_RANKING_DB, callback);
        });
    }

    public void GetRankingData(string PvPBadge, UnityAction<List<PvPRankUserJson>> callback = null)
    {
        GoOnlineCounted();
        // Same query shape as the game boards, at most the last 30 children, but every field is
        // kept as a string.
        reference.Child(PvPBadge).LimitToLast(30).GetValueAsync().ContinueWithOnMainThread(task =>
        {
            if (task.IsFaulted)
            {
                Debug.Log("Error: " + task.Exception);
                callback?.Invoke(null);
            }
            else if (task.IsCompleted)
            {
                DataSnapshot snapshot = task.Result;
                if (snapshot.Exists)
                {
                    Dictionary<string, object> parentRecord = snapshot.Value as Dictionary<string, object>;
                    foreach (KeyValuePair<string, object> entry in parentRecord)
                    {
                        Dictionary<string, object> childRecord = entry.Value as Dictionary<string, object>;
                        PvPRankUserJson model = new PvPRankUserJson();
                        foreach (KeyValuePair<string, object> childEntry in childRecord)
                        {
                            if (childEntry.Key == "Id")
                            {
                                model.Id = childEntry.Value.ToString();
                            }
                            if (childEntry.Key == "RankIcon")
                            {
                                model.RankIcon = childEntry.Value.ToString();
                            }
                            if (childEntry.Key == "RankNo")
                            {
                                model.RankNo = childEntry.Value.ToString();
                            }
                            if (childEntry.Key == "PlayerName")
                            {
                                model.PlayerName = childEntry.Value.ToString();
                            }
                            if (childEntry.Key == "WinRate")
                            {
                                model.WinRate = childEntry.Value.ToString();
                            }
                            if (childEntry.Key == "PvPPoint")
                            {
                                model.PvPPoint = childEntry.Value.ToString();
                            }
                           
                        }
                        // Records are appended to the shared rankList field, not to a local list.
                        rankList.Add(model);
                    }
                }
                else
                {
                    callback?.Invoke(null);
                }

                callback?.Invoke(rankList);
            }

            GoOfflineCounted();
        });
        rankList.Clear();
    }

    public void GetRankingGlobalData(string PvPBadge, UnityAction<List<PvPRankUserJson>> callback = null)
    {
        GoOnlineCounted();
        // Identical to GetRankingData except that results go into rankGlobalList.
        reference.Child(PvPBadge).LimitToLast(30).GetValueAsync().ContinueWithOnMainThread(task =>
        {
            if (task.IsFaulted)
            {
                Debug.Log("Error: " + task.Exception);
                callback?.Invoke(null);
            }
            else if (task.IsCompleted)
            {
                DataSnapshot snapshot = task.Result;
                if (snapshot.Exists)
                {
                    Dictionary<string, object> parentRecord = snapshot.Value as Dictionary<string, object>;
                    foreach (KeyValuePair<string, object> entry in parentRecord)
                    {
                        Dictionary<string, object> childRecord = entry.Value as Dictionary<string, object>;
                        PvPRankUserJson model = new PvPRankUserJson();
                        foreach (KeyValuePair<string, object> childEntry in childRecord)
                        {
                            if (childEntry.Key == "Id")
                            {
                                model.Id = childEntry.Value.ToString();
                            }
                            if (childEntry.Key == "RankIcon")
                            {
                                model.RankIcon = childEntry.Value.ToString();
                            }
                            if (childEntry.Key == "RankNo")
                            {
                                model.RankNo = childEntry.Value.ToString();
                            }
                            if (childEntry.Key == "PlayerName")
                            {
                                model.PlayerName = childEntry.Value.ToString();
                            }
                            if (childEntry.Key == "WinRate")
                            {
                                model.WinRate = childEntry.Value.ToString();
                            }
                            if (childEntry.Key == "PvPPoint")
                            {
                                model.PvPPoint = childEntry.Value.ToString();
                            }

                        }
                        rankGlobalList.Add(model);
                    }
                }
                else
                {
                    callback?.Invoke(null);
                }

                callback?.Invoke(rankGlobalList);
            }

            GoOfflineCounted();
        });
        rankGlobalList.Clear();
    }
    /// <summary>
    /// The PvP version of the board merge: it matches the player by the stored PvP ID and compares
    /// PvPPoint values.
    /// </summary>
    private void OnPvPRankingLoaded(string PvPBadge, List<PvPRankUserJson> data)
    {
        if (data != null)
        {
            Sort(data);
            int pvp = ProfileManager.Instance.GetMyProfile().m_pvp_point;
            // RankNo "0" is only a placeholder here; the renumbering loop below overwrites it.
            var model = new PvPRankUserJson(string.Empty, ProfileManager.Instance.GetMyProfile().m_rank_icon_id.ToString(), "0",
                ProfileManager.Instance.GetMyProfile().m_pvp_name, ProfileManager.Instance.GetMyProfile().m_win_rate_string, ProfileManager.Instance.GetMyProfile().m_pvp_point.ToString());
            // Fills model.Id in place through the ref parameter and keeps the same ID for the
            // lookup.
            string id = GetOrRandomUserId(ref model.Id);
            Debug.Log(id);
            bool isExisted = false;
            for (int i = 0; i < data.Count; i++)
            {
                if (data[i].Id == id)
                {
                    data[i] = model;
                    Debug.Log("Existed");
                    isExisted = true;
                    break;
                }
            }

            if (!isExisted)
            {
                Debug.Log("Not Existed");
                if (data.Count >= 30)
                {
                    Debug.Log("Greater than 30");
                    // On a full board the player replaces the lowest entry only with strictly more
                    // points. For example, 500 against a last entry of 480 replaces it, and 480
                    // against 480 does not.
                    if (pvp > int.Parse(data[data.Count - 1].PvPPoint))
                    {
                        Debug.Log("replace min value");
                        data[data.Count - 1] = model;
                    }
                }
                else
                {
                    Debug.Log("Less than 30, just add");
                    data.Add(model);
                }
            }

            Sort(data);

            Debug.Log("Final sort");
            Dictionary<string, object> dic = new Dictionary<string, object>();

            for (int i = 0; i < data.Count; i++)
            {
                // Ranks are 1-based strings that follow the sorted order; repeated Ids make
                // Dictionary.Add throw.
                data[i].RankNo = (i + 1).ToString();
                dic.Add(data[i].Id, data[i]);
            }

            Debug.Log("dic count = " + dic.Count);
            string jsonString = JsonConvert.SerializeObject(dic);

            GoOnlineCounted();
            Debug.Log("GoOnline = ");
            reference.Child(PvPBadge).SetRawJsonValueAsync(jsonString).ContinueWith(task =>
            {
                if (task.IsFaulted)
                {
                    Debug.Log("Update IsFaulted");
                }
                else if (task.IsCompleted)
                {
                    Debug.Log("Update IsCompleted");
                }
                else if (task.IsCanceled)
                {
                    Debug.Log("Update IsCanceled");
                }

                Debug.Log("Update done");
                GoOfflineCounted();
            });
        }
        else
        {
            // With no fetched board, only the player's own record is written, under PvPBadge/<id>,
            // with rank "1".
            var model = new PvPRankUserJson(string.Empty, ProfileManager.Instance.GetMyProfile().m_rank_icon_id.ToString(), "1",
                ProfileManager.Instance.GetMyProfile().m_pvp_name, ProfileManager.Instance.GetMyProfile().m_win_rate_string, ProfileManager.Instance.GetMyProfile().m_pvp_point.ToString());
            string id = GetOrRandomUserId(ref model.Id);
            string jsonData = JsonConvert.SerializeObject(model);
            GoOnlineCounted();
            reference.Child(PvPBadge).Child(id).SetRawJsonValueAsync(jsonData)
                .ContinueWith(task =>
                {
                    GoOfflineCounted();
                });
        }
    }
    //PvP
    private void Sort(List<PvPRankUserJson> data)
    {
        // Orders the list by PvPPoint from highest to lowest. Each later element with more points
        // than position i is swapped into i, and the points are parsed from strings on every
        // comparison.
        for (int i = 0; i < data.Count; i++)
        {
            for (int j = i; j < data.Count; j++)
            {
                if (int.Parse(data[j].PvPPoint) > int.Parse(data[i].PvPPoint))
                {
                    var a = data[i];
                    data[i] = data[j];
                    data[j] = a;
                }
            }
        }
    }

    private void Sort2(List<GameRankUserJson> data)
    {
        // Orders the list from most to fewest stars. When the star counts are equal, an element
        // with a higher endless score is swapped forward, so the endless score breaks ties.
        for (int i = 0; i < data.Count; i++)
        {
            for (int j = i; j < data.Count; j++)
            {
                if (data[j].StarCollected > data[i].StarCollected)
                {
                    var a = data[i];
                    data[i] = data[j];
                    data[j] = a;
                }

                if (data[j].StarCollected == data[i].StarCollected)
                {
                    if (data[j].BestEndlessArchived > data[i].BestEndlessArchived)
                    {
                        var a = data[i];
                        data[i] = data[j];
                        data[j] = a;
                    }
                }
            }
        }
    }

    public void SignOut()
    {
        FirebaseAuth.DefaultInstance.SignOut();
    }

    public string RandomString(int length)
    {
        const string chars = "0123456789ABCDEFGHIJKLMNOPQRSTabcdefghijklmnopqrst";
        // Each of the length characters is drawn independently from the 50-character set; for
        // example, length 10 gives a 10-character ID.
        return new string(Enumerable.Repeat(chars, length)
          .Select(s => s[random.Next(s.Length)]).ToArray());
    }

    public string GetOrRandomUserId(ref string id)
    {
        // The ID is stored in PlayerPrefs, so once generated it is reused on every later call and
        // across sessions. The ref argument and the return value both receive it.
        id = PlayerPrefs.GetString(PVP_PLAYER_ID, string.Empty);

        if (string.IsNullOrEmpty(id))
        {
            id = RandomString(10);
            PlayerPrefs.SetString(PVP_PLAYER_ID, id);
        }

        return id;
    }

    /// <summary>
    /// The first counted request brings the database online; later ones only raise the count.
    /// </summary>
    private void GoOnlineCounted()
    {
        lock (m_OnlineLock)
        {
            m_ActiveRequests++;
            reference.Database.GoOnline();
        }
    }

    private void GoOfflineCounted()
    {
        lock (m_OnlineLock)
        {
            m_ActiveRequests--;
            // Goes offline only when the last counted request finishes. For example, two
            // overlapping reads bring the count to 2, the first completion leaves it at 1 and
            // stays online, and the second drops it to 0 and disconnects. The count is clamped so
            // it never stays below zero.
            if (m_ActiveRequests <= 0)
            {
                m_ActiveRequests = 0;
                reference.Database.GoOffline();
            }
        }
    }
}
