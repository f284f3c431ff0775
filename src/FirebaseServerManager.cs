/*
 * Keeps one persistent FirebaseServerManager and writes boss event data to the Realtime Database.
 * Start points the default app at databaseURL, takes a reference to the "UserData" node and leaves
 * the connection offline. CreateBossInformation goes online only for its write, serializes the
 * BossInfor to JSON, overwrites "BossEventData/1" under that node, reports success or failure to
 * the caller, and then goes offline again.
 */
using System;
using DG.Tweening;
using Firebase;
using Firebase.Auth;
using Firebase.Database;
using Firebase.Unity.Editor;
using MiniJSON;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

public class FirebaseServerManager : MonoBehaviour
{
    public string databaseURL;

    DatabaseReference reference;

    bool isAuthenticating;
    bool isAuthenticated;
    bool isSignInNextTime;
    float m_WaitingNextSignInTime;

    private static FirebaseServerManager instance;

    private FirebaseServerManager()
    {
    }

    /// <summary>
    /// When no scene object has registered, this looks for one in the scene or creates one on a new GameObject.
    /// </summary>
    public static FirebaseServerManager Instance
    {
        get
        {
            // The first fallback is an instance already placed in the scene; only when none exists
            // is a new GameObject created.
            if (FirebaseServerManager.instance == null)
                FirebaseServerManager.instance = FindObjectOfType<FirebaseServerManager>();
            if (FirebaseServerManager.instance == null)
                FirebaseServerManager.instance = new GameObject("FirebaseServerManager").AddComponent<FirebaseServerManager>();
            return FirebaseServerManager.instance;
        }
    }

    void Awake()
    {
        if (FirebaseServerManager.instance == null)
            FirebaseServerManager.instance = this;
        else if (FirebaseServerManager.instance != this)
            Destroy(this);

        DontDestroyOnLoad(this);
    }

    // Start is called before the first frame update
    void Start()
    {
        // Start can run twice, once from Unity and once from CreateBossInformation when it is
        // called early, so the reference is built only once.
        if (reference != null)
            return;
        FirebaseApp.DefaultInstance.SetEditorDatabaseUrl(databaseURL);
        reference = FirebaseDatabase.DefaultInstance.GetReference("UserData");
        reference.Database.GoOffline();
    }

    public void CreateBossInformation(BossInfor bossInfo, UnityAction<bool> onComplete)
    {
        if (reference == null)
            Start();
        // The connection stays offline between writes and is reopened here for this request.
        reference.Database.GoOnline();

        string data = JsonConvert.SerializeObject(bossInfo);
        Debug.Log(data);

        try
        {
            reference.Child("BossEventData").Child("1").SetRawJsonValueAsync(data).ContinueWith(task =>
            {
                // IsFaulted is tested first because a faulted task also reports IsCompleted, which
                // would otherwise report success.
                if (task.IsFaulted)
                {
                    Debug.Log("Update IsFaulted");
                    onComplete.Invoke(false);
                }
                else if (task.IsCompleted)
                {
                    Debug.Log("Update IsCompleted");
                    onComplete.Invoke(true);
                }
                else if (task.IsCanceled)
                {
                    Debug.Log("Update IsCanceled");
                    onComplete.Invoke(false);
                }

                Debug.Log("Update done");
                reference.Database.GoOffline();
            });
        }
        catch (Exception)
        {
            // This only catches exceptions thrown while starting the write. A failed write arrives
            // through the task instead.
            onComplete.Invoke(false);
        }

    }
}
