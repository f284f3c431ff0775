/*
 * Drives the boss-event lobby panel. Enabling it requests the boss event data, and the reply
 * decides whether to start the Photon chain connect → lobby → random room, or to show the event as
 * ended. Once in a room, UpdateLobby runs every second and copies the room's custom properties
 * (boss name, level, default and current HP) into the UI. The countdown text comes from the event
 * end date, with Update recomputing it each frame and a coroutine printing it once a second. The
 * player's event points fill a three-part progress bar and unlock three chest rewards, whose
 * claimed state is kept in PlayerPrefs keys "reward0" to "reward2".
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using ExitGames.Client.Photon;
using Hashtable = ExitGames.Client.Photon.Hashtable;
using Photon;
using UnityEngine.UI;
using System;
using DG.Tweening;

public class PhotonGUIBossEventManager : Photon.MonoBehaviour
{
    // Static
    public static string EventName = "EventName";
    /// <summary>
    /// Room custom-property keys; UpdateLobby reads them back through the class name, so the
    /// strings must match whatever writes the room properties.
    /// </summary>
    public static string EventBossName2 = "EventBossName";
    public static string EventBossType = "EventBossType";
    public static string BossHPDefault = "BossHPDefault";
    public static string BossHP = "BossHP";


    // UI
    public Button ShowRank;

    public Image EventBossImage;
    public Slider BossHPSliderBar;
    public Button EventButtonStart;


    public Text EventTime;
    public Text EventBossName;
    public Text TotalPlayerConnected;
    public Text EventBossLevel;
    public Text EventBossHP;

    public long MaxBossHp = 0;
    public long EventBossCurrentHP = 0;

    // Progress bar
    public float[] EventPointArray = new float[] { 2770, 5806, 10000 };
    public float EventPlayerPoint = 0;
    public float MaxProgressLength;
    public Button[] Rewards;
    public GameObject[] RewardsLight;
    public GameObject[] ClaimAlert;
    public Image Progress1;
    public Image Progress2;
    public Image Progress3;
    public Image CurrentPointProgress;

    public GameObject MainPanel;
    public GameObject Indicator;

    private float hours;
    private float minutes;
    private float seconds;

    private int totalPlayer;
    private TimeSpan EventCountdown = new TimeSpan();

    private bool stop = false;

    /// <summary>
    /// Seconds left until the displayed player total is regenerated; counts down in Update.
    /// </summary>
    private float resetTime;

    public string[] customPropertyRoom;

    public GameObject ButtonPVP;


    /// <summary>
    /// Each reward button claims its own index and starts locked with its alert hidden, until
    /// UpdateRewardProgress finds its threshold reached.
    /// </summary>
    void Start()
    {
        EventButtonStart.onClick.AddListener(PlayBossMode);
        ShowRank.onClick.AddListener(ShowBossRank);

        Rewards[0].onClick.AddListener(() =>
        {
            ClaimReward(0);
        });
        Rewards[0].interactable = false;
        ClaimAlert[0].SetActive(false);

        Rewards[1].onClick.AddListener(() =>
        {
            ClaimReward(1);
        });
        Rewards[1].interactable = false;
        ClaimAlert[1].SetActive(false);

        Rewards[2].onClick.AddListener(() =>
        {
            ClaimReward(2);
        });
        Rewards[2].interactable = false;
        ClaimAlert[2].SetActive(false);

        PhotonNetwork.OnEventCall += this.OnEventCall;
    }

    void PlayBossMode()
    {
        PopupMapDetails popup = GUIManager.Instance.GetUICanvasByID(UIID.MAP_DETAILS) as PopupMapDetails;
        popup.Setup();
        GUIManager.Instance.ShowUIPopup(popup, true);
    }

    void ShowBossRank()
    {
        if (!PhotonNetwork.inRoom)
            return;

        PopupBossRank popup = GUIManager.Instance.GetUICanvasByID(UIID.BOSS_RANK) as PopupBossRank;
        GUIManager.Instance.ShowUIPopup(popup, true);
    }

    /// <summary>
    /// Each enable shows the checking text, measures the bar width that UpdateCurrentPointProgress
    /// scales against, and asks for fresh event data; the panel is revealed later by the data
    /// callback or by UpdateLobby.
    /// </summary>
    void OnEnable()
    {
        ButtonPVP.SetActive(false);
        Indicator.GetComponent<Text>().text = "Checking Data...";
        MaxProgressLength = GetTotalProgressLength();
        FirebaseDB.Instance.GetBossEventData(OnBossEventDataComplete);
        StartCoroutine(updateCoroutine());
    }

    /// <summary>
    /// Prints whole hours, so days are folded in: 1 day 3 h 5 m 9 s shows as "27:05:09".
    /// </summary>
    IEnumerator updateCoroutine()
    {
        while (!stop)
        {
            if (EventCountdown.TotalSeconds <= 0)
            {
                EventTime.text = "Ended";
            }
            else
            {
                EventTime.text = String.Format("{0:D2}:{1:D2}:{2:D2}", EventCountdown.Hours + EventCountdown.Days * 24, EventCountdown.Minutes, EventCountdown.Seconds);
            }
            yield return new WaitForSeconds(1f);
        }
    }

    void Update()
    {
        if (GameManager.Instance.m_bossInfor != null)
        {
            // Uses local time against the event end date; the result goes negative after the end,
            // and the coroutine then shows "Ended".
            EventCountdown = GameManager.Instance.m_bossInfor.mEndDate - System.DateTime.Now;
        }

        // Every 5 seconds a new fallback player total is drawn for GetTotalPlayer.
        if (resetTime > 0)
        {
            resetTime -= Time.deltaTime;
        }
        else
        {
            resetTime = 5f;
            GenerateTotalPlayer();
        }
    }

    void UpdateTimer()
    {
        EventTime.text = ((int)EventCountdown.TotalSeconds).ToString();
    }

    /// <summary>
    /// Hides the panel and shows the indicator, so the next enable starts from the loading state
    /// until data arrives again.
    /// </summary>
    void OnDisable()
    {
        PhotonNetwork.OnEventCall -= this.OnEventCall;
        MainPanel.SetActive(false);
        Indicator.SetActive(true);
    }

    void OnEventCall(byte eventCode, object content, int senderId)
    {
        // Code 101 closes entry to the fight; code 102 is only logged.
        switch (eventCode)
        {
            case 101:
                // Game over
                EventButtonStart.interactable = false;
                EventTime.text = "Ended";
                break;
            case 102:
                Debug.Log("Gift to " + content.ToString());
                break;
        }
    }

    void OnBossEventDataComplete(BossInfor bossInfor)
    {
        GameManager.Instance.m_bossInfor = bossInfor;
        // A higher event id than the stored one means a new event, so points and claimed flags are
        // cleared before the id is saved.
        if (bossInfor.id > PlayerPrefs.GetInt("bossEventId", 0))
        {
            ResetEvent();
        }
        PlayerPrefs.SetInt("bossEventId", bossInfor.id);
        // Joining is offered only inside the start–end window and while a room is available;
        // otherwise the panel shows as ended with dashed fields.
        if (System.DateTime.Now >= bossInfor.mStartDate && System.DateTime.Now <= bossInfor.mEndDate && bossInfor.isRoomAvailable)
        {
            // Enable join game
            EventButtonStart.interactable = true;
            // Enters the chain at whatever step the connection has reached; OnConnectedToMaster
            // and OnJoinedLobby below carry it on to JoinRandomRoom.
            if (!PhotonNetwork.connected)
            {
                PhotonNetworkManager.Instance.ConnectUsingSettings();
            }
            else if (!PhotonNetwork.insideLobby)
            {
                PhotonNetworkManager.Instance.JoinLobby();
            }
            else
            {
                JoinRandomRoom();
            }
        }
        else
        {
            // Disable join game
            EventTime.text = "Ended";
            Indicator.SetActive(false);
            EventButtonStart.interactable = false;
            MainPanel.SetActive(true);
            Indicator.SetActive(false);
            SetEmptyEvent();

            ButtonPVP.SetActive(true);
        }
        stop = false;
    }


    public virtual void OnFailedToConnectToPhoton(DisconnectCause cause)
    {
        Debug.LogError("Cause: " + cause);

        MainPanel.SetActive(false);
        Indicator.SetActive(true);
        Indicator.GetComponent<Text>().text = "No Connection";
    }

    public virtual void OnConnectionFail()
    {
        MainPanel.SetActive(false);
        Indicator.SetActive(true);
        Indicator.GetComponent<Text>().text = "No Connection";
    }

    public virtual void OnFailedToConnectToPhoton()
    {
        FailCallback("Disconnected from server");
    }

    public virtual void OnCustomAuthenticationFailed()
    {
        FailCallback("Disconnected from server");
    }

    public virtual void OnPhotonCreateRoomFailed()
    {
        FailCallback("Disconnected from server");
    }

    public virtual void OnPhotonJoinRoomFailed()
    {
        FailCallback("Disconnected from server");
    }

    public virtual void OnPhotonRandomJoinFailed()
    {
        FailCallback("Disconnected from server");
    }

    void OnDisconnectedFromServer(NetworkDisconnection info)
    {
        FailCallback("Disconnected from server");
    }

    /// <summary>
    /// Shared outcome of every connection or room failure: hide the panel, show the message, and
    /// bring back the PVP button.
    /// </summary>
    void FailCallback(string msg)
    {
        MainPanel.SetActive(false);
        Indicator.SetActive(true);
        Indicator.GetComponent<Text>().text = msg;

        ButtonPVP.SetActive(true);
        Debug.Log("Fail callback " + msg);
    }

    public virtual void OnConnectedToMaster()
    {
        Debug.Log("OnConnectedToMaster() was called by PUN. Now this client is connected and could join a room. Calling: PhotonNetwork.JoinRandomRoom();");
        PhotonNetworkManager.Instance.JoinLobby();
    }

    public virtual void OnJoinedLobby()
    {
        Debug.Log("Da vao lobby");
        JoinRandomRoom();
    }

    public void JoinRandomRoom()
    {
        // Does nothing unless the client is in the lobby; the room is matched on event name, boss
        // name and boss level from the loaded event data.
        if (PhotonNetwork.connectionStateDetailed == ClientState.JoinedLobby)
        {
            Hashtable customProperties = new Hashtable();
            customProperties.Add(EventName, GameManager.Instance.m_bossInfor.mEventName);
            customProperties.Add(EventBossName2, GameManager.Instance.m_bossInfor.mBossName);
            customProperties.Add(EventBossType, GameManager.Instance.m_bossInfor.mBossLevel);

            Debug.Log("Find game with info :" + customProperties);

            PhotonNetwork.JoinRandomRoom(customProperties, 0);
        }
    }

    /// <summary>
    /// Saves the player's display name and country code to the profile, pushes them to the room,
    /// then refreshes the lobby now and once a second after.
    /// </summary>
    public virtual void OnJoinedRoom()
    {
        ButtonPVP.SetActive(true);
        Debug.Log("OnJoinedRoom");
        ProfileManager.Instance.playerData.pvp_name = PlayerPrefs.GetString("PlayerName", "Need to login Facebook");
        ProfileManager.Instance.playerData.countryCode = FlagManager.Instance.GetMyContryCode();
        PhotonNetwork.player.UpdatePlayerData();
        UpdateLobby();
        InvokeRepeating("UpdateLobby", 1f, 1f);
    }

    public void UpdateLobby()
    {
        // Returns early when out of a room or hidden, since the repeating invoke keeps calling
        // this.
        if (!PhotonNetwork.inRoom || !gameObject.activeInHierarchy)
            return;
        if (!ButtonPVP.activeInHierarchy)
        {
            ButtonPVP.SetActive(true);
        }

        Debug.Log("Current Room available : " + PhotonNetwork.GetRoomList().Length);
        var room = PhotonNetwork.room;

        var currentRoomInfo = room.CustomProperties;

        // Boss fields are only filled once the room carries a default HP; without a separate
        // current HP the boss counts as full health.
        if (currentRoomInfo.ContainsKey(PhotonGUIBossEventManager.BossHPDefault))
        {
            TotalPlayerConnected.text = GetTotalPlayer().ToString();

            MaxBossHp = long.Parse(currentRoomInfo[PhotonGUIBossEventManager.BossHPDefault].ToString());
            long tempBossHP = MaxBossHp;
            EventBossName.text = currentRoomInfo[PhotonGUIBossEventManager.EventBossName2].ToString();
            EventBossLevel.text = currentRoomInfo[PhotonGUIBossEventManager.EventBossType].ToString();
            long bossHantie = MaxBossHp;
            if (currentRoomInfo.ContainsKey(PhotonGUIBossEventManager.BossHP))
            {
                bossHantie = long.Parse(currentRoomInfo[PhotonGUIBossEventManager.BossHP].ToString());
            }
            if (bossHantie < 0)
            {
                bossHantie = 0;
            }
            // Slider shows the remaining fraction: 2500 of 10000 HP gives 0.25; negative HP is
            // first clamped to 0.
            BossHPSliderBar.value = (float)bossHantie / (float)MaxBossHp;
            // The HP text is refreshed only when current HP does not exceed the default.
            if (tempBossHP >= bossHantie)
            {
                EventBossHP.text = bossHantie + "/" + MaxBossHp.ToString();
                tempBossHP = bossHantie;
            }
            UpdateCurrentPointProgress();
        }

        // Current HP at or below zero means the boss is dead, so the event is shown as ended and
        // the start button is locked.
        if (currentRoomInfo.ContainsKey(PhotonGUIBossEventManager.BossHP) && long.Parse(currentRoomInfo[PhotonGUIBossEventManager.BossHP].ToString()) <= 0)
        {
            EventTime.text = "Ended";
            Indicator.SetActive(false);
            EventButtonStart.interactable = false;
        }
        MainPanel.SetActive(true);
        Indicator.SetActive(false);
    }

    /// <summary>
    /// Below 500 real players, the value drawn in GenerateTotalPlayer is shown instead.
    /// </summary>
    private int GetTotalPlayer()
    {
        int result = PhotonNetwork.room.PlayerCount;
        if (result < 500)
        {
            result = totalPlayer;
        }
        return result;
    }

    private void GenerateTotalPlayer()
    {
        // Random.Range with ints excludes the upper bound, so this is 510 to 559.
        totalPlayer = 500 + UnityEngine.Random.Range(10, 60);
    }

    /// <summary>
    /// Points are clamped to the last threshold and scaled to the bar: with 10000 as the last
    /// threshold and a 600-wide bar, 5000 points gives a width of 300.
    /// </summary>
    public void UpdateCurrentPointProgress()
    {
        EventPlayerPoint = GameManager.Instance.m_bossEventPoint;
        EventPlayerPoint = Mathf.Clamp(EventPlayerPoint, 0, EventPointArray[EventPointArray.Length - 1]);
        float progressLength = EventPlayerPoint * MaxProgressLength / EventPointArray[EventPointArray.Length - 1];
        CurrentPointProgress.rectTransform.sizeDelta = new Vector2(progressLength, CurrentPointProgress.rectTransform.sizeDelta.y);
        UpdateRewardProgress();
    }

    /// <summary>
    /// A reached threshold lights its chest; it is claimable only while its PlayerPrefs flag is
    /// still 0, and unreached chests are locked and dark.
    /// </summary>
    private void UpdateRewardProgress()
    {
        for (int i = 0; i < EventPointArray.Length; i++)
        {
            if (EventPlayerPoint >= EventPointArray[i])
            {
                if (PlayerPrefs.GetInt("reward" + i, 0) == 0)
                {
                    Rewards[i].interactable = true;
                    ClaimAlert[i].SetActive(true);
                }
                else
                {
                    Rewards[i].interactable = false;
                    ClaimAlert[i].SetActive(false);
                }
                RewardsLight[i].SetActive(true);
            }
            else
            {
                Rewards[i].interactable = false;
                RewardsLight[i].SetActive(false);
                ClaimAlert[i].SetActive(false);
            }
        }
    }

    private float GetTotalProgressLength()
    {
        // Combined width of the three bar segments, less 20.
        return Progress1.rectTransform.sizeDelta.x + Progress2.rectTransform.sizeDelta.x + Progress3.rectTransform.sizeDelta.x - 20;
    }

    /// <summary>
    /// Reads an int room property; any failure, such as a missing or non-int value, yields -1.
    /// </summary>
    private int GetBossRoomByProperty(string property)
    {
        try
        {
            return (int)PhotonNetwork.room.CustomProperties[property];
        }
        catch (Exception)
        {
            return -1;
        }
    }

    /// <summary>
    /// Chests give 1, 3 and 5 epic boxes. The claimed flag and the locked button are set at once,
    /// and the boxes are added as soon as the effect coroutine starts.
    /// </summary>
    private void ClaimReward(int index)
    {
        // Only indices 0 to 2 are wired to buttons in Start.
        switch (index)
        {
            case 0:
                StartCoroutine(claimRewardEffect(Item.EPIC_BOX, 1, Rewards[index].transform.position, index));
                break;
            case 1:
                StartCoroutine(claimRewardEffect(Item.EPIC_BOX, 3, Rewards[index].transform.position, index));
                break;
            case 2:
                StartCoroutine(claimRewardEffect(Item.EPIC_BOX, 5, Rewards[index].transform.position, index));
                break;
        }
        Debug.Log("Reward " + index);
        Rewards[index].interactable = false;
        ClaimAlert[index].SetActive(false);
        // Persisting the flag keeps the chest locked when UpdateRewardProgress runs again.
        PlayerPrefs.SetInt("reward" + index, 1);
    }

    /// <summary>
    /// Clears the points in memory and in PlayerPrefs, and all three claimed flags, so every chest
    /// can be earned again.
    /// </summary>
    private void ResetEvent()
    {
        GameManager.Instance.m_bossEventPoint = 0;
        PlayerPrefs.SetFloat("BossEventPoint", 0);
        PlayerPrefs.SetInt("reward" + 0, 0);
        PlayerPrefs.SetInt("reward" + 1, 0);
        PlayerPrefs.SetInt("reward" + 2, 0);
    }

    private void SetEmptyEvent()
    {
        EventTime.text = "-";
        EventBossName.text = "-";
        TotalPlayerConnected.text = "-";
        EventBossLevel.text = "-";
        EventBossHP.text = "-";
    }

    /// <summary>
    /// Grants the boxes and then plays the fly-in effect. EPIC_BOX takes the last branch: one flyer
    /// per box, each aimed at the gold counter and pinging "PingGold".
    /// </summary>
    IEnumerator claimRewardEffect(Item rt, int amount, Vector3 buttonPos, int rewardIndex)
    {
        switch (rewardIndex)
        {
            case 0:
                ProfileManager.Instance.GetMyProfile().AddStorageEpicBox(1);
                break;
            case 1:
                ProfileManager.Instance.GetMyProfile().AddStorageEpicBox(3);
                break;
            case 2:
                ProfileManager.Instance.GetMyProfile().AddStorageEpicBox(5);
                break;
        }

        // Number of flyers: 15 for gold, the amount capped at 20 for gems, and the amount itself
        // for anything else.
        int count = 15;
        Sprite sp = GameManager.Instance.GetItemSpriteByID(rt);
        Vector3 pos;

        if (rt == Item.GOLD)
        {
            sp = GameManager.Instance.m_GoldIcon;
            pos = GameManager.Instance.m_GoldPos.transform.position;
            count = 15;
        }
        else if (rt == Item.GEM)
        {
            sp = GameManager.Instance.m_GemIcon;
            pos = GameManager.Instance.m_GemPos.transform.position;
            count = Mathf.Clamp(amount, 0, 20);
        }
        else
        {
            pos = GameManager.Instance.m_GoldPos.transform.position;
            count = amount;
        }

        Debug.Log("Sprite " + sp.name);
        yield return Yielders.Get(0.1f);
        GameObject goFx = SimplePool.Spawn("FxReward", buttonPos, Quaternion.identity);
        bool isProcessReward = false;
        for (int i = 0; i < count; ++i)
        {
            GameObject expItem = SimplePool.Spawn("Reward", buttonPos, Quaternion.identity);
            expItem.transform.localScale = new Vector3(0.75f, 0.75f, 0.75f);
            expItem.transform.position = buttonPos;
            SpriteRenderer r = expItem.GetComponent<SpriteRenderer>();
            r.sprite = sp;
            // Flyers curve to the right when this object sits left of x = 0, and to the left
            // otherwise.
            int side = -1;
            if (transform.position.x < 0)
                side = 1;
            if (rt == Item.GEM)
            {
                expItem.GetComponent<Flyer>().FlyToTargetOneSide(pos, delegate
                {
                    EventManager.TriggerEvent("PingGem");
                    if (!isProcessReward)
                    {
                        isProcessReward = true;
                    }
                }, false, side, 0.5f);
            }
            else if (rt == Item.STAR)
            {
                expItem.GetComponent<Flyer>().FlyToTargetOneSide(pos, delegate
                {
                    EventManager.TriggerEvent("PingStar");
                    if (!isProcessReward)
                    {
                        isProcessReward = true;
                    }
                }, false, side, 0.5f);
            }
            else
            {
                expItem.GetComponent<Flyer>().FlyToTargetOneSide(pos, delegate
                {
                    EventManager.TriggerEvent("PingGold");
                    if (!isProcessReward)
                    {
                        isProcessReward = true;
                    }
                }, false, side, 0.5f);
            }

        }
        // The burst effect is returned to its pool after one more second.
        yield return Yielders.Get(1f);
        SimplePool.Despawn(goFx);
        
    }
}
