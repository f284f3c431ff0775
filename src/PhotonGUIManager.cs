/*
 * Runs the PvP lobby screen. It connects to Photon, lets the player choose a bet, and then offers
 * three ways in: a random 1v1 or 1v3 match, a named friend room the player creates, or a friend
 * room joined by name. Photon callbacks fill the player cards and point estimates as players
 * arrive or leave. When the room fills, the master client raises event 1 to every client, and each
 * client's OnEventCall runs PreStartPvP and then StartPvP, which takes the bet, stores a
 * PvPNextMatch on GameManager and calls the map-details popup's OnPlay. The fields mGameMode,
 * mBettingMode, mBettingAmount and maxPlayerr must be set before a room is found, created or
 * joined, because the callbacks read them. A half-second repeating invoke, started in OnEnable and
 * cancelled in OnDisable, keeps the cards in step with the room.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using ExitGames.Client.Photon;

public class PhotonGUIManager : Photon.MonoBehaviour
{
    /// <summary>
    /// Shown once OnConnectedToMaster fires and hidden again by LeaveRoomUI.
    /// </summary>
    public GameObject ButtonBossMode;
    [SerializeField] private Text TextPhotonUpdateState; //Photon update
    [SerializeField] private Text TextRoomUpdateState; //Photon update

    /// <summary>
    /// Shown by PreStartPvP two seconds after the start event arrives. It is hidden again when a
    /// player leaves or when OnEnablePvPPanel resets the screen.
    /// </summary>
    [SerializeField] private PanelCountDown CountDownEnter;

    [SerializeField] private Toggle PvPFindButton;
    [SerializeField] private Toggle PvPCreateButton;
    [SerializeField] private Toggle PvPJoinButton;

    /// <summary>
    /// Shown only while the room is full. It holds the estimated win and lose points and the bet.
    /// </summary>
    [SerializeField] private GameObject EstimatedProfit;
    [SerializeField] private Text ProfitWinText;
    [SerializeField] private Text ProfitLoseText;
    [SerializeField] private Text BetPriceText;
    [SerializeField] private Image IconProfitBetPrice;
    /// <summary>
    /// Indexed by a BettingMode value cast to int, so its order must follow the enum's values.
    /// </summary>
    [SerializeField] private Sprite[] IconProfitBetPriceSprite;

    /// <summary>
    /// Scaled on x by the profile's rank progress in Setup, so a progress of 0.5 draws a half-width
    /// bar.
    /// </summary>
    public Image m_RankProgressBar;
    public Text m_TextCurrentProgres;
    public Text m_TextCurrentRankLevel;

    [SerializeField] private Text PhotonRoomCreatedName;

    [SerializeField] private GameObject PanelPvPUI;
    [SerializeField] private GameObject Blocker;
    [SerializeField] private GameObject ConnectingObject;
    [SerializeField] private GameObject PanelRoomController;

    [SerializeField] private GameObject PanelFindRoom;
    [SerializeField] private GameObject PanelFindRoomTimeCounter;
    [SerializeField] private GameObject PanelFindRoomText;
    [SerializeField] private GameObject PanelFindRoomChoosePrediction;

    [SerializeField] private GameObject PanelFindRoomChooseMode;
    [SerializeField] private GameObject PanelFindRoomFindingRoom1V1;
    [SerializeField] private GameObject PanelFindRoomFindingRoom1V3;

    [SerializeField] private GameObject PanelCreateRoom;
    [SerializeField] private InputField PanelCreateRoomInputField;
    [SerializeField] private GameObject PanelCreateRoomText;
    [SerializeField] private GameObject PanelCreateRoomTimeCounter;
    [SerializeField] private GameObject PanelCreateRoomCreate;
    [SerializeField] private GameObject PanelCreateRoomChoosePrediction;
    [SerializeField] private GameObject PanelCreateRoomWaitingFriend;
    [SerializeField] private GameObject PanelCreateTextWarningRoomName;

    [SerializeField] private GameObject PanelJoinRoom;
    [SerializeField] private InputField PanelJoinRoomInputField;
    [SerializeField] private GameObject PanelJoinRoomJoin;
    [SerializeField] private GameObject PanelJoinRoomWaitingFriend;
    [SerializeField] private GameObject PanelJoinRoomTextWarningRoomName;

    /// <summary>
    /// Hidden once the room is full. OnPhotonPlayerDisconnected shows them again when the room
    /// stops being full.
    /// </summary>
    [SerializeField] private List<GameObject> LeftButton;
    /// <summary>
    /// Shown when the room fills. On a disconnect they are hidden and their scale is reset to 5,
    /// the size they start from the next time they appear.
    /// </summary>
    [SerializeField] private List<GameObject> VersusIcon;

    [SerializeField] private Image IconRank;
    [SerializeField] private Text PvPNameText;
    [SerializeField] private Text PvPWinrateText;
    [SerializeField] private Text PvPPointText;
    [SerializeField] private Text PvPTopRankText;
    [SerializeField] private GameObject RePvPNameButton;

    /// <summary>
    /// Setup reads the first four entries of this list and of the create-room list by the same
    /// index as the PvP mode configs, so both lists need at least four buttons.
    /// </summary>
    public List<UIPvPSelectButton> m_UIPvPSelectButtons = new List<UIPvPSelectButton>();
    public List<UIPvPSelectButton> m_UIPvPSelectCreateRoomButtons = new List<UIPvPSelectButton>();

    public PopupMapDetails pmd;

    /// <summary>
    /// Capacity of the current match, compared with playerList.Length to tell when the room is
    /// full. FindMatch and CreateRoom set it from their argument, and OnJoinedRoom forces it to 2
    /// in friend mode, since the joiner never calls CreateRoom.
    /// </summary>
    public int maxPlayerr;

    /// <summary>
    /// Base values for the estimated point formulas in OnJoinedRoom and OnPhotonPlayerConnected.
    /// The gap between own and opponent level is subtracted from the win value and added to the
    /// lose value.
    /// </summary>
    public int basePointWin = 20;
    public int basePointLose = 15;

    public BettingMode bettingMode;
    public GameMode gameMode;
    public int bettingAmount;

    /// <summary>
    /// Built in Start from the four lists below, so that index picks one of them. It stays null
    /// until Start runs, and LeaveRoom checks for that.
    /// </summary>
    public List<List<PhotonPlayerUI>> ListPlayerUI;
    /// <summary>
    /// Set by SetPlayerConnectedUI on each refresh. LeaveRoom clears whichever list this index
    /// named at the last refresh.
    /// </summary>
    public int index;
    //0 1v1 random mode
    //1 1v3 random mode
    //2 friend mode creater side
    //3 friend mode joiner side
    public List<PhotonPlayerUI> ListPlayerUI_1v1_Random;
    public List<PhotonPlayerUI> ListPlayerUI_1v3_Random;
    public List<PhotonPlayerUI> ListPlayerUI_Manual_Create;
    public List<PhotonPlayerUI> ListPlayerUI_Manual_Join;
    public Text m_TextHint;
    public Sprite[] RankIconSprite;
    public Sprite LoadingIcon;
    /// <summary>
    /// When false, the next SetPlayerConnectedUI call redraws the local player's card. OnJoinedRoom
    /// clears it, and each refresh sets it again.
    /// </summary>
    public bool isUpdatedUI;
    public bool needUpdateUI;
    public Sprite defaultFlag;
    /// <summary>
    /// Seconds a partly filled room waits for players. The countdown restarts from this value in
    /// FindMatch, on each player arrival and on each disconnect that leaves the room short.
    /// </summary>
    public float findOpponentTimeout = 30f;
    private List<PVPModeConfig> m_PvPModeConfigs = new List<PVPModeConfig>();
    /// <summary>
    /// Default combat-power thresholds, held as integer strings. GetCurrentCombatPowerRange
    /// replaces them with config 4's ranges when those have at least five entries.
    /// </summary>
    public string[] listCombatPowerRange = new string[] { "20000", "40000" };

    /// <summary>
    /// Handles kept so that OnApplicationPause and OnPhotonPlayerDisconnected can stop a pending
    /// start before it runs.
    /// </summary>
    private Coroutine preStartPvPRoutine;
    private Coroutine startPvPRoutine;

    #region public properties
    /// <summary>
    /// The properties below only wrap the public fields, so code that sets either form changes the
    /// same value.
    /// </summary>
    public BettingMode mBettingMode
    {
        get { return bettingMode; }
        set { bettingMode = value; }
    }
    public GameMode mGameMode
    {
        get { return gameMode; }
        set { gameMode = value; }
    }
    public int mBettingAmount
    {
        get { return bettingAmount; }
        set { bettingAmount = value; }
    }
    #endregion

    // Use this for initialization
    void Start()
    {
        // Cached here because StartPvP ends by calling this popup's OnPlay.
        pmd = GUIManager.Instance.GetUICanvasByID(UIID.MAP_DETAILS) as PopupMapDetails;

        // The add order fixes the list positions that SetPlayerConnectedUI's index values refer
        // to.
        ListPlayerUI = new List<List<PhotonPlayerUI>>();
        ListPlayerUI.Add(ListPlayerUI_1v1_Random);
        ListPlayerUI.Add(ListPlayerUI_1v3_Random);
        ListPlayerUI.Add(ListPlayerUI_Manual_Create );
        ListPlayerUI.Add(ListPlayerUI_Manual_Join);

        // The rename button shows while the stored count is 0 or 1. An unset key reads as 0.
        if (PlayerPrefs.GetInt("CreatePvPName", 0) <= 1)
        {
            RePvPNameButton.SetActive(true);
        }

        LoadPvpInfo();
    }

    /// <summary>
    /// Swaps the mode choice for a searching panel. A maxPlayer of 2 shows the 1v1 panel and any
    /// other value shows the 1v3 panel.
    /// </summary>
    public void SetNextMatch(int maxPlayer)
    {
        PanelFindRoomChooseMode.SetActive(false);
        if (maxPlayer == 2)
        {
            PanelFindRoomFindingRoom1V1.SetActive(true);
        }
        else
        {
            PanelFindRoomFindingRoom1V3.SetActive(true);
        }
    }

    /// <summary>
    /// Runs on every OnEnable. Each of the first four mode configs drives one find button and one
    /// create-room button, so the config list must hold at least four entries.
    /// </summary>
    public void Setup()
    {
        List<PVPModeConfig> PvPConfigs = GameManager.Instance.GetPvPModeConfigs();
        for (int i = 0; i < 4; i++)
        {
            PVPModeConfig pvpConfig = PvPConfigs[i];
            if (!pvpConfig.isActive)
            {
                m_UIPvPSelectButtons[i].SetActive(false);
                m_UIPvPSelectCreateRoomButtons[i].SetActive(false);
            }
            else
            {
                m_UIPvPSelectButtons[i].SetActive(true);
                m_UIPvPSelectCreateRoomButtons[i].SetActive(true);
            }
            // Buttons are wired even when hidden. A find button calls SetBettingInformation and a
            // create button calls SetBettingInformationAndCreateRoom, both with the config's
            // amount and mode.
            m_UIPvPSelectButtons[i].Setup(pvpConfig.bettingAmount, pvpConfig.bettingMode, SetBettingInformation);
            m_UIPvPSelectCreateRoomButtons[i].Setup(pvpConfig.bettingAmount, pvpConfig.bettingMode, SetBettingInformationAndCreateRoom);
        }

        m_TextCurrentProgres.text = ProfileManager.Instance.GetMyProfile().GetProgressRankString();
        var currentRankProgress = ProfileManager.Instance.GetMyProfile().GetProgressRank();
        m_RankProgressBar.transform.localScale = new Vector3(currentRankProgress, 1f, 1f);
        // The label is the game text with ID 255, a space, and the profile's PvP level.
        m_TextCurrentRankLevel.text = GameManager.Instance.GetGameTextByID(255) + " " + ProfileManager.Instance.GetMyProfile().m_pvp_level;
    }

    void OnEnable()
    {
        #region Test Offline
        // Online and connected resets the panels straight away. Online but not connected shows the
        // connecting label and starts a connection, and OnConnectedToMaster reveals the panel
        // later. In offline mode neither branch runs.
        if (!PhotonNetwork.offlineMode && PhotonNetwork.connected)
        {
            OnEnablePvPPanel();
        }
        else if (!PhotonNetwork.offlineMode && !PhotonNetwork.connected)
        {
            ConnectingObject.SetActive(true);
            PanelPvPUI.SetActive(false);
            ConnectToMaster();
        }
        #endregion

        // LeaveRoom clears the cards and disconnects. Before Start has built ListPlayerUI, the
        // whole call is skipped, because Unity calls OnEnable before Start.
        if (PhotonNetwork.inRoom)
            LeaveRoom();

        Setup();

        TextRoomUpdateState.text = "Player joined : 0";
        // Refreshes the cards every 0.5 s, first after 0.5 s. OnDisable cancels it.
        InvokeRepeating("SetPlayerConnectedUI", 0.5f, 0.5f);
    }

    /// <summary>
    /// True from the moment PreStartPvP shows the countdown until StartPvP goes ahead or a
    /// disconnect clears it. OnApplicationPause uses it to finish a start that was interrupted.
    /// </summary>
    bool isGameRequestStarted;

    void OnApplicationPause(bool pause)
    {
        if (pause)
            Debug.Log("PvP Game has paused");
        else
        {
            Debug.Log("PvP Game has resumed");
            // On resume during a pending start there are two cases. If the client has dropped out
            // of the room, it disconnects and shows a timeout popup. Otherwise it stops both
            // pending routines, so the match cannot start twice, and runs StartPvP at once.
            if (isGameRequestStarted)
            {
                if (!PhotonNetwork.inRoom)
                {
                    isGameRequestStarted = false;
                    PhotonNetwork.Disconnect();
                    ShowPopupError("Timed out! You has been kicked from the game");
                }
                else
                {
                    if (preStartPvPRoutine != null)
                        StopCoroutine(preStartPvPRoutine);
                    if (startPvPRoutine != null)
                        StopCoroutine(startPvPRoutine);
                    startPvPRoutine = StartCoroutine(StartPvP());
                }
            }
        }
    }

    public float currentFindOpponentTimeout;
    public bool isFindingOpponent;
    void Update()
    {
        // The timeout only counts down while the room is partly filled. With no players, or with
        // maxPlayerr players, nothing happens.
        if (PhotonNetwork.playerList.Length == 0 || PhotonNetwork.playerList.Length == maxPlayerr)
            return;

        if (isFindingOpponent)
        {
            currentFindOpponentTimeout -= Time.deltaTime;
            // Example: with findOpponentTimeout 30 and one of two players present, about 30
            // seconds with no arrival leaves the room and shows a popup. The popup's OK reopens
            // the panel through OnEnable.
            if (currentFindOpponentTimeout <= 0f)
            {
                LeaveRoom();
                isFindingOpponent = false;
                string gameVersion = "1.90";
                string message = string.Empty;
                if (gameVersion == "1.90" )
                {
                    message = "No player found, please try again!";
                }
                else
                {
                    message = "Newer version is available, please update!";
                }
                ShowPopupError(message);
            }
        }
    }

    /// <summary>
    /// Connects only when PhotonNetworkManager reports no connection. Success arrives as
    /// OnConnectedToMaster and failure through the failure callbacks below.
    /// </summary>
    public void ConnectToMaster()
    {
        ConnectingObject.GetComponent<Text>().text = "Connecting...";
        if (!PhotonNetworkManager.Instance.isConnected())
        {
            PhotonNetworkManager.Instance.ConnectUsingSettings();
        }
    }

    /// <summary>
    /// Expects SetBettingInformation to have stored the bet already. A maxPlayer of 2 picks 1v1 and
    /// any other value picks 1v3.
    /// </summary>
    public void FindMatch(int maxPlayer)
    {
        PanelRoomController.SetActive(false);
        Blocker.SetActive(true);
        currentFindOpponentTimeout = findOpponentTimeout;
        isFindingOpponent = true;

        // Removing the handler before adding it keeps exactly one subscription, even when this
        // runs again after an earlier search.
        PhotonNetwork.OnEventCall -= this.OnEventCall;
        PhotonNetwork.OnEventCall += this.OnEventCall;

        this.maxPlayerr = maxPlayer;
        Debug.Log("PhotonNetwork.inRoom " + PhotonNetwork.connected);
        if (maxPlayer == 2)
        {
            mGameMode = GameMode.PVP_1V1;
        }
        else
        {
            mGameMode = GameMode.PVP_1V3;
        }
        // Matches on the bet amount and the combat-power bracket. If no room matches,
        // OnPhotonRandomJoinFailed creates one with the same values.
        PhotonNetworkManager.Instance.JoinRandomRoom(maxPlayer, mBettingAmount , GetCurrentCombatPowerRange());
    }

    /// <summary>
    /// The room name comes straight from the input field. CreateRoomWithName rejects an empty name
    /// earlier, before the bet choice appears. No matchmaking timeout is started here.
    /// </summary>
    public void CreateRoom(int maxPlayer)
    {
        PanelRoomController.SetActive(false);
        Blocker.SetActive(true);

        PhotonNetwork.OnEventCall -= this.OnEventCall;
        PhotonNetwork.OnEventCall += this.OnEventCall;


        this.maxPlayerr = maxPlayer;
        mGameMode = GameMode.PVP_Friend;
        string newName = PanelCreateRoomInputField.text;
        PhotonRoomCreatedName.text = newName;
        PhotonNetworkManager.Instance.CreateRoom(newName, maxPlayer, mBettingAmount);
    }

    /// <summary>
    /// PUN callback. It only logs.
    /// </summary>
    public virtual void OnCreatedRoom()
    {
        Debug.Log("Room Created with name : " + PanelCreateRoomInputField.text);
    }

    /// <summary>
    /// The mode is set to friend before the name check, so an empty name still leaves mGameMode as
    /// PVP_Friend but changes nothing else. The result arrives in OnJoinedRoom or
    /// OnPhotonJoinRoomFailed.
    /// </summary>
    public void JoinRoom()
    {
        mGameMode = GameMode.PVP_Friend;
        string roomName = PanelJoinRoomInputField.text;
        if (string.IsNullOrEmpty(roomName)) return;

        Blocker.SetActive(true);
        PanelJoinRoomWaitingFriend.SetActive(true);
        PanelRoomController.SetActive(false);
        PanelJoinRoomJoin.SetActive(false);
        PhotonNetwork.OnEventCall -= this.OnEventCall;
        PhotonNetwork.OnEventCall += this.OnEventCall;
        PhotonNetworkManager.Instance.JoinRoom(roomName);
    }

    /// <summary>
    /// Runs on every client that enters a room, creator or joiner. It publishes this player's data,
    /// and if the room is now full it computes the point estimates.
    /// </summary>
    public virtual void OnJoinedRoom()
    {
        if (gameMode == GameMode.PVP_Friend)
        {
            maxPlayerr = 2;
            //Set betting again
            if (PhotonPlayerExtension.GetBetting_amount(PhotonNetwork.masterClient) == 100)
            {
                if (!ProfileManager.Instance.IsEnoughDiamond(PhotonPlayerExtension.GetBetting_amount(PhotonNetwork.masterClient)))
                {
                    LeaveRoom();
                    OnEnablePvPPanel();
                    GUIManager.Instance.ShowAskOpenGemShop();
                    return;
                }
                else
                {
                    ProfileManager.Instance.GetMyProfile().SetBettingMode(BettingMode.DIAMOND);
                }
            }
            else
            {
                if (!ProfileManager.Instance.IsEnoughGold(PhotonPlayerExtension.GetBetting_amount(PhotonNetwork.masterClient)))
                {
                    LeaveRoom();
                    OnEnablePvPPanel();
                    GUIManager.Instance.ShowAskOpenGoldShop();
                    return;
                }
                else
                {
                    ProfileManager.Instance.GetMyProfile().SetBettingMode(BettingMode.GOLD);
                }
            }
            // The creator already holds its own bet from SetBettingInformation. The joiner copies
            // the master's published amount and mode so that both sides take the same stake.
            if (!PhotonNetwork.isMasterClient)
            {
                mBettingAmount = PhotonPlayerExtension.GetBetting_amount(PhotonNetwork.masterClient);
                mBettingMode = (BettingMode)PhotonPlayerExtension.GetBetting_Mode(PhotonNetwork.masterClient);
            }
        }

        // Data is published before the full-room check, so players already in the room can read
        // this player's level and bet.
        SetPlayerData();
        TextRoomUpdateState.text = "Player joined : " + PhotonNetwork.playerList.Length.ToString();
        Debug.Log("OnJoinedRoom() called by PUN. Now this client is in a room. From here on, your game would be running. For reference, all callbacks are listed in enum: PhotonNetworkingMessage");
        Debug.Log("Im " + PhotonNetwork.isMasterClient);
        Debug.Log("Room Joined with name : " + PhotonNetwork.room.Name);
        // Forces the next refresh to redraw the local card for the list this room uses.
        isUpdatedUI = false;
        needUpdateUI = true;
        // The client whose arrival fills the room computes its estimates here. Players already
        // inside do it in OnPhotonPlayerConnected.
        if (PhotonNetwork.playerList.Length == maxPlayerr)
        {
            int rank = 0;

            for (int i = 0; i < LeftButton.Count; i++)
            {
                LeftButton[i].SetActive(false);
            }

            for (int i = 0; i < VersusIcon.Count; i++)
            {
                VersusIcon[i].SetActive(true);
            }

            for (int i = 0; i < PhotonNetwork.otherPlayers.Length; i++)
            {
                // Sums the opponents' PvP levels. The sum is later divided by the opponent count.
                rank += PhotonPlayerExtension.GetPvpLevel(PhotonNetwork.otherPlayers[i]);
            }

            // Integer division. Example in 1v1 with own level 10 and opponent level 8: 8/1 = 8, so
            // lose = (10-8)+15 = 17 and win = 20-(10-8) = 18. In 1v3 with opponents summing to 12:
            // 12/3 = 4, so lose = 21 and win = 14.
            ProfileManager.Instance.playerData.estimated_point_lose = (ProfileManager.Instance.playerData.pvp_level - (rank / (maxPlayerr - 1))) + basePointLose;
            ProfileManager.Instance.playerData.estimated_point_win = basePointWin - (ProfileManager.Instance.playerData.pvp_level - (rank / (maxPlayerr - 1)));

            EstimatedProfit.SetActive(true);
            ProfitWinText.text = "+" + ProfileManager.Instance.playerData.estimated_point_win.ToString();
            ProfitLoseText.text = "-" + ProfileManager.Instance.playerData.estimated_point_lose.ToString();
            SetBettingProfit();
            // Stops the matchmaking countdown now that everyone is present.
            isFindingOpponent = false;
        }
    }

    /// <summary>
    /// PUN callback. Reaching the master server reveals the lobby panels and the boss-mode button.
    /// </summary>
    public virtual void OnConnectedToMaster()
    {
        Debug.Log("OnConnectedToMaster() was called by PUN. Now this client is connected and could join a room. Calling: PhotonNetwork.JoinRandomRoom();");
        OnEnablePvPPanel();
        ButtonBossMode.SetActive(true);
    }

    /// <summary>
    /// PUN callback. It only logs the room count.
    /// </summary>
    public virtual void OnJoinedLobby()
    {
        Debug.Log("OnJoinedLobby(). This client is connected and does get a room-list, which gets stored as PhotonNetwork.GetRoomList(). This script now calls: PhotonNetwork.JoinRandomRoom();");
        Debug.Log("Total " + PhotonNetwork.GetRoomList().Length + " room found");
    }

    /// <summary>
    /// Resets the timeout on every arrival, so a 1v3 room waits a full findOpponentTimeout after
    /// each new player. It reaches the start only when playerList.Length equals maxPlayerr.
    /// </summary>
    public virtual void OnPhotonPlayerConnected(PhotonPlayer newPlayer)
    {
        TextRoomUpdateState.text = "Player joined : " + PhotonNetwork.playerList.Length.ToString();

        Debug.Log(newPlayer.UserId + " has connected to the game. Total " + PhotonNetwork.playerList.Length);
        currentFindOpponentTimeout = findOpponentTimeout;
        if (PhotonNetwork.playerList.Length == maxPlayerr)
        {
            int rank = 0;

            for (int i = 0; i < LeftButton.Count; i++)
            {
                LeftButton[i].SetActive(false);
            }

            for (int i = 0; i < VersusIcon.Count; i++)
            {
                VersusIcon[i].SetActive(true);
            }

            for (int i = 0; i < PhotonNetwork.otherPlayers.Length; i++)
            {
                rank += PhotonPlayerExtension.GetPvpLevel(PhotonNetwork.otherPlayers[i]);
            }

            ProfileManager.Instance.playerData.estimated_point_lose = (ProfileManager.Instance.playerData.pvp_level - (rank / (maxPlayerr - 1))) + basePointLose;
            ProfileManager.Instance.playerData.estimated_point_win = basePointWin - (ProfileManager.Instance.playerData.pvp_level - (rank / (maxPlayerr - 1)));

            EstimatedProfit.SetActive(true);
            ProfitWinText.text = "+" + ProfileManager.Instance.playerData.estimated_point_win.ToString();
            ProfitLoseText.text = "-" + ProfileManager.Instance.playerData.estimated_point_lose.ToString();
            SetBettingProfit();
            // Only the master announces the start. It sends event 1 reliably to ReceiverGroup.All,
            // the master included, so every client runs PreStartPvP through OnEventCall.
            if (PhotonNetwork.isMasterClient)
            {
                RaiseEventOptions eOption = new RaiseEventOptions();
                eOption.Receivers = ReceiverGroup.All;
                PhotonNetwork.RaiseEvent(1, "start-game", true, eOption);
            }
            isFindingOpponent = false;
        }
        needUpdateUI = true;
    }

    /// <summary>
    /// Random modes show the locally chosen bet, while friend mode reads the master's published
    /// bet. Any other mode leaves the labels unchanged.
    /// </summary>
    private void SetBettingProfit()
    {
        switch (gameMode)
        {
            case GameMode.PVP_1V1:
                BetPriceText.text = mBettingAmount.ToString();
                IconProfitBetPrice.sprite = IconProfitBetPriceSprite[(int)mBettingMode];
                break;
            case GameMode.PVP_1V3:
                BetPriceText.text = mBettingAmount.ToString();
                IconProfitBetPrice.sprite = IconProfitBetPriceSprite[(int)mBettingMode];
                break;
            case GameMode.PVP_Friend:
                // The sprite index is the master's betting mode as an int, which matches the
                // BettingMode order of the sprite array.
                IconProfitBetPrice.sprite = IconProfitBetPriceSprite[PhotonPlayerExtension.GetBetting_Mode(PhotonNetwork.masterClient)];
                BetPriceText.text = PhotonPlayerExtension.GetBetting_amount(PhotonNetwork.masterClient).ToString();
                break;
        }
    }

    /// <summary>
    /// PUN callback. When the room is no longer full, it undoes the start: the room reopens, the
    /// estimate hides, pending start routines and the countdown stop, and the matchmaking countdown
    /// resumes.
    /// </summary>
    void OnPhotonPlayerDisconnected(PhotonPlayer newPlayer)
    {
        Debug.Log(newPlayer.UserId + " has disconnected to the game. Total " + PhotonNetwork.playerList.Length);
        if (PhotonNetwork.playerList.Length != maxPlayerr)
        {
            // LeftButton entries are hidden here and shown again below, so they end up visible.
            for (int i = 0; i < LeftButton.Count; i++)
            {
                LeftButton[i].SetActive(false);
            }

            for (int i = 0; i < VersusIcon.Count; i++)
            {
                VersusIcon[i].SetActive(false);
                VersusIcon[i].transform.localScale = new Vector3(5f, 5f, 5f);
            }

            PhotonNetwork.room.IsOpen = true;
            EstimatedProfit.SetActive(false);
            // This is the same flag that StartPvP sets true once a match goes ahead.
            PhotonNetwork.room.CustomProperties["GameStarted"] = false;
            if (preStartPvPRoutine != null)
                StopCoroutine(preStartPvPRoutine);
            if (startPvPRoutine != null)
                StopCoroutine(startPvPRoutine);
            CountDownEnter.gameObject.SetActive(false);
            isGameRequestStarted = false;

            for (int i = 0; i < LeftButton.Count; i++)
            {
                LeftButton[i].SetActive(true);
            }
            // A room left partly filled now closes after findOpponentTimeout seconds unless
            // someone joins.
            isFindingOpponent = true;
            currentFindOpponentTimeout = findOpponentTimeout;
        }
    }

    /// <summary>
    /// PUN callback. Unsubscribing stops later start events from reaching this manager. The local
    /// Photon data is then reset and republished.
    /// </summary>
    public virtual void OnLeftRoom()
    {
        Debug.Log("User  Left Room");
        PhotonNetwork.OnEventCall -= this.OnEventCall;
        ProfileManager.Instance.InitialPhotonData();
        PhotonPlayerExtension.UpdatePlayerData(PhotonNetwork.player);
    }

    /// <summary>
    /// Only event code 1, the start-game event raised by the master in OnPhotonPlayerConnected, is
    /// handled.
    /// </summary>
    public void OnEventCall(byte eventCode, object content, int senderId)
    {

        if (eventCode == 1)
        {
            Debug.Log(PhotonNetwork.otherPlayers[0].ToStringFull());
            Debug.Log(PhotonNetwork.player.ToStringFull());
            preStartPvPRoutine = StartCoroutine(PreStartPvP());
        }

    }

    /// <summary>
    /// The timing is 2 s before the countdown appears, then the room closes to new players, then 3
    /// s more before StartPvP. A match therefore starts about 5 s after the event.
    /// </summary>
    IEnumerator PreStartPvP()
    {
        yield return new WaitForSeconds(2f);
        CountDownEnter.gameObject.SetActive(true);
        PhotonNetwork.room.IsOpen = false;
        isGameRequestStarted = true;
        yield return new WaitForSeconds(3f);
        startPvPRoutine = StartCoroutine(StartPvP());
    }

    /// <summary>
    /// Checks again that the room is still full, because a player may have left during the
    /// countdown. If it is not full, the start is dropped with no bet taken.
    /// </summary>
    IEnumerator StartPvP()
    {
        yield return new WaitForSeconds(0f);
        if (PhotonNetwork.playerList.Length != maxPlayerr)
            yield break;

        isGameRequestStarted = false;
        PhotonNetwork.room.CustomProperties["GameStarted"] = true;

        // The stake is taken by mode. For example, DIAMOND with mBettingAmount 100 calls
        // ConsumeGem(100, …), and any other mode consumes gold.
        if (bettingMode == BettingMode.DIAMOND)
        {
            ProfileManager.Instance.ConsumeGem(mBettingAmount, CONSUME_CHANNEL.NONE, true);
        }
        else
        {
            ProfileManager.Instance.ConsumeGold(mBettingAmount, CONSUME_CHANNEL.NONE, true);
        }

        Debug.Log("Bet " + mBettingAmount);
        // The next scene reads the match setup from this object. SetPlayerData then republishes
        // this player's data before the map popup starts play.
        GameManager.Instance.pvpNextMatch = new PvPNextMatch(maxPlayerr, mBettingAmount, mBettingMode, mGameMode);
        SetPlayerData();
        pmd.OnPlay();
    }

    /// <summary>
    /// Fills ProfileManager.playerData and publishes it on the local Photon player. The master
    /// writes its own mode and bet. A non-master in friend mode copies the master's published
    /// values, and in random modes it uses its own.
    /// </summary>
    private void SetPlayerData()
    {
        if (PhotonNetwork.isMasterClient)
        {
            ProfileManager.Instance.playerData.pvp_mode = (int)mGameMode;
            ProfileManager.Instance.playerData.betting_mode = (int)mBettingMode;
            ProfileManager.Instance.playerData.betting_amount = mBettingAmount;
        }
        else
        {
            PhotonPlayer masterClient = null;
            // The loop keeps the last other player flagged as master. masterClient stays null if
            // none is flagged.
            for (int i = 0; i < PhotonNetwork.otherPlayers.Length; i++)
            {
                if (PhotonNetwork.otherPlayers[i].IsMasterClient == true)
                {
                    masterClient = PhotonNetwork.otherPlayers[i];
                }
            }

            if (mGameMode == GameMode.PVP_Friend)
            {
                ProfileManager.Instance.playerData.pvp_mode = PhotonPlayerExtension.GetPvP_Mode(masterClient);
                ProfileManager.Instance.playerData.betting_mode = PhotonPlayerExtension.GetBetting_Mode(masterClient);
                ProfileManager.Instance.playerData.betting_amount = PhotonPlayerExtension.GetBetting_amount(masterClient);
            }
            else
            {
                ProfileManager.Instance.playerData.pvp_mode = (int)mGameMode;
                ProfileManager.Instance.playerData.betting_mode = (int)mBettingMode;
                ProfileManager.Instance.playerData.betting_amount = mBettingAmount;
            }
        }

        Debug.Log("SetBetting mode " + mBettingMode);

        // The profile's betting mode follows mBettingMode, the value that StartPvP uses to pick
        // gem or gold.
        ProfileManager.Instance.GetMyProfile().SetBettingMode(mBettingMode);

        // Integer division of each ship's MAIN part level by 10. For example, level 37 gives a
        // base level of 3 and level 9 gives 0.
        ProfileManager.Instance.playerData.ship1baseLevel = ProfileManager.Instance.GetMyProfile().GetPartLevelByID(1, PartType.MAIN) / 10;
        ProfileManager.Instance.playerData.ship2baseLevel = ProfileManager.Instance.GetMyProfile().GetPartLevelByID(2, PartType.MAIN) / 10;
        ProfileManager.Instance.playerData.ship3baseLevel = ProfileManager.Instance.GetMyProfile().GetPartLevelByID(3, PartType.MAIN) / 10;
        ProfileManager.Instance.playerData.ship4baseLevel = ProfileManager.Instance.GetMyProfile().GetPartLevelByID(4, PartType.MAIN) / 10;
        ProfileManager.Instance.playerData.ship5baseLevel = ProfileManager.Instance.GetMyProfile().GetPartLevelByID(5, PartType.MAIN) / 10;

        // Fixed starting ship values published with every update.
        ProfileManager.Instance.playerData.shipHP = 100;
        ProfileManager.Instance.playerData.tinyShipType = 1;
        ProfileManager.Instance.playerData.shipLevel = 0;
        ProfileManager.Instance.playerData.shipType = 1;

        ProfileManager.Instance.playerData.countryCode = Singleton<FlagManager>.Instance.GetMyContryCode();
        PhotonPlayerExtension.UpdatePlayerData(PhotonNetwork.player);
    }

    /// <summary>
    /// Runs every 0.5 s. Random modes use the same list for both roles, while friend mode uses list
    /// 2 for the master and list 3 for the joiner.
    /// </summary>
    private void SetPlayerConnectedUI()
    {
        if (PhotonNetwork.room == null) return;

        if (PhotonNetwork.isMasterClient)
        {
            switch (mGameMode)
            {
                case GameMode.PVP_1V1:
                    index = 0;
                    break;
                case GameMode.PVP_1V3:
                    index = 1;
                    break;
                case GameMode.PVP_Friend:
                    index = 2;
                    break;
            }
        }
        else
        {
            switch (mGameMode)
            {
                case GameMode.PVP_1V1:
                    index = 0;
                    break;
                case GameMode.PVP_1V3:
                    index = 1;
                    break;
                case GameMode.PVP_Friend:
                    index = 3;
                    break;
            }
        }

        List<PhotonPlayerUI> ListUI = ListPlayerUI[index];

        // Card 0 is always the local player. It is redrawn only after isUpdatedUI is cleared, in
        // OnJoinedRoom.
        if (!isUpdatedUI)
        {
            PhotonPlayerUI PlayerLocalCard = ListUI[0];
            PlayerLocalCard.connected = true;
            Sprite myFlag = Singleton<FlagManager>.Instance.GetMyContryFlag();
            Debug.Log("flag = " + myFlag);
            PlayerLocalCard.Flag.sprite = myFlag;
            PlayerLocalCard.rankIcon.sprite = RankIconSprite[ProfileManager.Instance.playerData.rank_icon_id];
            PlayerLocalCard.photonUserName.text = ProfileManager.Instance.playerData.pvp_name + "";
            PlayerLocalCard.winRate.text = ProfileManager.Instance.playerData.win_rate + "% win";
        }

        // Card i+1 shows otherPlayers[i], so each list needs one card more than the possible
        // number of other players.
        for (int i = 0; i < PhotonNetwork.otherPlayers.Length; i++)
        {
            PhotonPlayerUI player = ListUI[i + 1];
            player.connected = true;
            player.rankIcon.sprite = RankIconSprite[PhotonPlayerExtension.GetRankIconID(PhotonNetwork.otherPlayers[i])];
            player.winRate.text = PhotonPlayerExtension.GetWinrate(PhotonNetwork.otherPlayers[i]) + "% win";
            player.photonUserName.text = PhotonPlayerExtension.GetPvp_name(PhotonNetwork.otherPlayers[i]);
            string countryCode = PhotonPlayerExtension.GetPlayerCountry(PhotonNetwork.otherPlayers[i]);
            // A player with no published country gets the flag for "unknown".
            if (string.IsNullOrEmpty(countryCode))
            {
                countryCode = "unknown";
            }
            Sprite flag = Singleton<FlagManager>.Instance.GetCountryFlag(countryCode);
            Debug.Log("flag = " + flag);
            player.Flag.sprite = flag;
        }

        // Cards at positions from playerList.Length onward that are still marked connected are
        // reset. For example, in a four-card list with two players present, cards 2 and 3 are
        // cleared if they were filled.
        for (int i = 0; i < ListUI.Count; i++)
        {
            if (i >= PhotonNetwork.playerList.Length && ListUI[i].connected)
            {
                ListUI[i].connected = false;
                ListUI[i].photonUserName.text = string.Empty;
                ListUI[i].winRate.text = string.Empty;
                ListUI[i].rankIcon.sprite = LoadingIcon;
                ListUI[i].Flag.sprite = defaultFlag;

                for (int j = 0; j < ListUI[i].stars.Length; j++)
                {
                    ListUI[i].stars[j].SetActive(false);
                }
            }
        }
        isUpdatedUI = true;
        needUpdateUI = false;
    }

    /// <summary>
    /// An empty name leaves the screen as it is. Otherwise the create button and warnings hide and
    /// the bet choice appears, whose buttons lead to SetBettingInformationAndCreateRoom.
    /// </summary>
    public void CreateRoomWithName()
    {
        string newName = PanelCreateRoomInputField.text;
        if (string.IsNullOrEmpty(newName)) return;
        PanelCreateRoomCreate.SetActive(false);
        PanelCreateTextWarningRoomName.SetActive(false);
        PanelJoinRoomTextWarningRoomName.SetActive(false);
        PanelCreateRoomChoosePrediction.SetActive(true);
    }

    public void SetBettingInformationAndCreateRoom(int amount, BettingMode bm)
    {
        // The mode is chosen from the amount: exactly 100 means DIAMOND and any other amount means
        // GOLD. The balance is checked for that currency before a two-player room is created.
        if (amount == 100)
        {
            if (ProfileManager.Instance.IsEnoughDiamond(amount))
            {
                PanelRoomController.SetActive(false);
                PanelCreateTextWarningRoomName.SetActive(false);
                PanelCreateRoomChoosePrediction.SetActive(false);
                PanelCreateRoomWaitingFriend.SetActive(true);
                // SetBettingInformation checks the balance again, stores the bet and holds the
                // back key before CreateRoom runs.
                SetBettingInformation(amount, BettingMode.DIAMOND);
                CreateRoom(2);
            }
            else
            {
                GUIManager.Instance.ShowAskOpenGemShop();
                OnEnablePvPPanel();
            }
        }
        else
        {
            if (ProfileManager.Instance.IsEnoughGold(amount))
            {
                PanelRoomController.SetActive(false);
                PanelCreateTextWarningRoomName.SetActive(false);
                PanelCreateRoomChoosePrediction.SetActive(false);
                PanelCreateRoomWaitingFriend.SetActive(true);
                SetBettingInformation(amount, BettingMode.GOLD);
                CreateRoom(2);
            }
            else
            {
                GUIManager.Instance.ShowAskOpenGoldShop();
                OnEnablePvPPanel();
            }
        }
    }

    /// <summary>
    /// With enough balance, the amount and mode are stored, the mode choice appears and the back
    /// key is held. A short balance only opens the matching shop prompt and leaves the stored bet
    /// unchanged. Modes other than DIAMOND and GOLD do nothing.
    /// </summary>
    public void SetBettingInformation(int bettingAmount, BettingMode bm)
    {
        if (bm == BettingMode.DIAMOND)
        {
            if (ProfileManager.Instance.IsEnoughDiamond(bettingAmount))
            {
                PanelFindRoomChoosePrediction.SetActive(false);
                PanelFindRoomChooseMode.SetActive(true);
                mBettingMode = BettingMode.DIAMOND;
                mBettingAmount = bettingAmount;
                GUIManager.Instance.HoldBackkey(true);
            }
            else
            {
                GUIManager.Instance.ShowAskOpenGemShop();
            }
        }
        else if (bm == BettingMode.GOLD)
        {
            if (ProfileManager.Instance.IsEnoughGold(bettingAmount))
            {
                PanelFindRoomChoosePrediction.SetActive(false);
                PanelFindRoomChooseMode.SetActive(true);
                mBettingMode = BettingMode.GOLD;
                mBettingAmount = bettingAmount;
                GUIManager.Instance.HoldBackkey(true);
            }
            else
            {
                GUIManager.Instance.ShowAskOpenGoldShop();
            }
        }
    }

    /// <summary>
    /// Joins a mode label and the amount. For example, GOLD with 500 gives "Gold500", and a mode
    /// other than these two gives just "500".
    /// </summary>
    private string getRoomBettingInformation()
    {
        string roomName = string.Empty;
        switch (mBettingMode)
        {
            case BettingMode.DIAMOND:
                roomName = "DiaMond";
                break;
            case BettingMode.GOLD:
                roomName = "Gold";
                break;
        }
        roomName += mBettingAmount.ToString();
        return roomName;
    }

    #region UI

    /// <summary>
    /// Stops the matchmaking countdown, blanks every card in the list at the current index and
    /// disconnects through PhotonNetworkManager.
    /// </summary>
    public void LeaveRoom()
    {
        if (ListPlayerUI != null)
        {
            isFindingOpponent = false;
            List<PhotonPlayerUI> ListUI = ListPlayerUI[index];
            for (int i = 0; i < ListUI.Count; i++)
            {
                ListUI[i].connected = false;
                ListUI[i].photonUserName.text = string.Empty;
                ListUI[i].winRate.text = string.Empty;
                ListUI[i].rankIcon.sprite = LoadingIcon;
                ListUI[i].Flag.sprite = defaultFlag;

                for (int j = 0; j < ListUI[i].stars.Length; j++)
                {
                    ListUI[i].stars[j].SetActive(false);
                }
            }
            PhotonNetworkManager.Instance.Disconnect();
        }
    }

    /// <summary>
    /// Disconnects on quit so the player drops out of any room.
    /// </summary>
    void OnApplicationQuit()
    {
        PhotonNetworkManager.Instance.Disconnect();
    }

    void OnDisable()
    {
        CancelInvoke("SetPlayerConnectedUI");
    }

    /// <summary>
    /// Unsubscribing and stopping all coroutines keeps a late start event or countdown from running
    /// after this object is gone.
    /// </summary>
    void OnDestroy()
    {
        Debug.Log("OnDestroy PhotonGuiManager");
        PhotonNetwork.OnEventCall -= this.OnEventCall;
        StopAllCoroutines();
    }

    /// <summary>
    /// Returns the screen to its first state: the find tab shows with its bet choice, the create
    /// and join tabs hide with their entry buttons ready, and the countdown and estimate hide.
    /// </summary>
    public void OnEnablePvPPanel()
    {
        PanelPvPUI.SetActive(true);
        Blocker.SetActive(false);
        ConnectingObject.SetActive(false);
        PanelRoomController.SetActive(true);
        EstimatedProfit.SetActive(false);

        PanelFindRoom.SetActive(true);
        PanelFindRoomTimeCounter.SetActive(false);
        PanelFindRoomText.SetActive(false);
        PanelFindRoomChoosePrediction.SetActive(true);
        PanelFindRoomChooseMode.SetActive(false);
        PanelFindRoomFindingRoom1V1.SetActive(false);
        PanelFindRoomFindingRoom1V3.SetActive(false);

        PanelCreateRoom.SetActive(false);
        PanelCreateRoomText.SetActive(false);
        PanelCreateRoomTimeCounter.SetActive(false);
        PanelCreateRoomCreate.SetActive(true);
        PanelCreateRoomChoosePrediction.SetActive(false);
        PanelCreateRoomWaitingFriend.SetActive(false);

        PanelJoinRoom.SetActive(false);
        PanelJoinRoomJoin.SetActive(true);
        PanelJoinRoomWaitingFriend.SetActive(false);
        PanelJoinRoomTextWarningRoomName.SetActive(false);

        CountDownEnter.gameObject.SetActive(false);

        ResetToggleGroup();
    }

    /// <summary>
    /// Puts the tab toggles back on the find tab to match the panels that OnEnablePvPPanel shows.
    /// </summary>
    private void ResetToggleGroup()
    {
        PvPCreateButton.isOn = false;
        PvPJoinButton.isOn = false;
        PvPFindButton.isOn = true;
    }

    /// <summary>
    /// Pressing OK calls OnEnable, which reconnects or resets the panel and restarts the card
    /// refresh.
    /// </summary>
    public void ShowPopupError(string message)
    {
        PopupMessage popup = GUIManager.Instance.GetUICanvasByID(UIID.MESSAGE) as PopupMessage;
        popup.SetupOKState("Message", message, () =>
        {
            OnEnable();
        });
        popup.SetImage(GameManager.Instance.m_ErrorIcon);
        popup.SetTextState(2);
        GUIManager.Instance.ShowUIPopup(popup, false);
    }

    /// <summary>
    /// The button hides in every case. The register popup opens only while the stored count is 0 or
    /// 1.
    /// </summary>
    public void ShowPopupRename()
    {
        RePvPNameButton.SetActive(false);

        if (PlayerPrefs.GetInt("CreatePvPName", 0) <= 1)
        {
            PopupRegisterName popup = GUIManager.Instance.GetUICanvasByID(UIID.PVP_REGISTER_NAME) as PopupRegisterName;
            if (popup != null)
                GUIManager.Instance.ShowUIPopup(popup, true);
        }
    }

    public void ShowRankingBoard()
    {
        PopupRankingBoard popup = GUIManager.Instance.GetUICanvasByID(UIID.RANKING_BOARD) as PopupRankingBoard;
        if (popup != null)
            GUIManager.Instance.ShowUIPopup(popup, true);
    }

    public void LoadPvpInfo()
    {
        PvPNameText.text = ProfileManager.Instance.playerData.pvp_name;
        PvPWinrateText.text = "Win Rate : " + ProfileManager.Instance.playerData.win_rate + "%";
        PvPPointText.text = "PVP Point : " + ProfileManager.Instance.playerData.pvp_point.ToString();
        PvPTopRankText.text = "-";

        // The rank icon index is pvp_level minus 1, so level 1 shows the first sprite. The level
        // must be between 1 and the number of sprites.
        IconRank.sprite = RankIconSprite[ProfileManager.Instance.playerData.pvp_level - 1];
    }
    #endregion

    /// <summary>
    /// Leaving disconnects, then OnEnable reconnects and rebuilds the panel, and the back key is
    /// released.
    /// </summary>
    public void LeaveRoomUI()
    {
        ButtonBossMode.SetActive(false);
        LeaveRoom();
        OnEnable();
        GUIManager.Instance.HoldBackkey(false);
    }

    #region Photon

    /// <summary>
    /// PUN callback. It shows the create-room failure text in the error popup.
    /// </summary>
    public virtual void OnPhotonCreateRoomFailed()
    {
        ShowPopupError(PhotonMessage.OnPhotonCreateRoomFailed);
    }

    /// <summary>
    /// PUN callback. It shows the join failure text in the error popup.
    /// </summary>
    public virtual void OnPhotonJoinRoomFailed()
    {
        ShowPopupError(PhotonMessage.OnPhotonJoinRoomFailed);
    }

    /// <summary>
    /// No open room matched, so one is created with the same capacity, bet and bracket, which later
    /// searchers can join.
    /// </summary>
    public virtual void OnPhotonRandomJoinFailed()
    {
        PhotonNetworkManager.Instance.CreateRoomAfterJoinRandomFailed(maxPlayerr, mBettingAmount , GetCurrentCombatPowerRange());
    }

    private string GetCurrentCombatPowerRange()
    {
        var configs = GameManager.Instance.GetPvPModeConfigs();
        // Config 4's ranges replace the defaults only when it has at least five entries. Otherwise
        // the current list stays.
        if (configs[4].ranges != null && configs[4].ranges.Length >= 5)
        {
            listCombatPowerRange = configs[4].ranges;
        }

        // Returns the first threshold strictly above the player's combat power, so the thresholds
        // must be ascending integer strings. With the defaults, 15000 gives "20000", 20000 gives
        // "40000", and 40000 or more gives "OverPower".
        for (int i = 0; i < listCombatPowerRange.Length; i++)
        {
            if (ProfileManager.Instance.GetMyProfile().GetCombatPower() < int.Parse(listCombatPowerRange[i]))
            {
                Debug.Log("Current CombatPower = " + ProfileManager.Instance.GetMyProfile().GetCombatPower() + ", current combat power range =" + listCombatPowerRange[i]);
                GameManager.Instance.m_AnalyticsManager.LogOpponentRange(int.Parse(listCombatPowerRange[i]).ToString());
                return listCombatPowerRange[i];
            }
        }

        Debug.Log("Current CombatPower = " + ProfileManager.Instance.GetMyProfile().GetCombatPower() + ", current combat power range over powered");
        GameManager.Instance.m_AnalyticsManager.LogOpponentRange("OverPower");
        return "OverPower";
    }

    /// <summary>
    /// This overload only changes the connecting label, leaving the connecting view in place.
    /// </summary>
    public virtual void OnFailedToConnectToPhoton(DisconnectCause cause)
    {
        Debug.LogError("Cause: " + cause);
        ConnectingObject.GetComponent<Text>().text = "No Connection";
    }

    /// <summary>
    /// PUN callback. Its popup's OK calls OnEnable, which tries to connect again.
    /// </summary>
    public virtual void OnConnectionFail()
    {
        ShowPopupError(PhotonMessage.OnConnectionFail);
    }

    /// <summary>
    /// Shows the connection failure text in the error popup.
    /// </summary>
    public virtual void OnFailedToConnectToPhoton()
    {
        ShowPopupError(PhotonMessage.OnFailedToConnectToPhoton);
    }

    /// <summary>
    /// Shows the authentication failure text in the error popup.
    /// </summary>
    public virtual void OnCustomAuthenticationFailed()
    {
        ShowPopupError(PhotonMessage.OnCustomAuthenticationFailed);
    }

    /// <summary>
    /// Only logs.
    /// </summary>
    void OnDisconnectedFromServer(NetworkDisconnection info)
    {
        Debug.Log("Disconnected from serverrrrrrrrrrrrrrrrrrrrrrrrrrrrr");
    }
    #endregion

    /// <summary>
    /// Cast to int, these values are stored in playerData.pvp_mode and read back from the master in
    /// friend mode. They also pick the card list in SetPlayerConnectedUI.
    /// </summary>
    public enum GameMode
    {
        PVP_1V1 = 0,
        PVP_1V3 = 1,
        PVP_Friend = 2,
    }
}
