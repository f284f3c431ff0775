using UnityEngine;
using System.Collections;
using System;
using UnityEngine.Events;
public class PhotonNetworkManager : Photon.MonoBehaviour
{
    private static PhotonNetworkManager instance;
    public static PhotonNetworkManager Instance
    {
        get
        {
            // Uses the scene object if there is one, else adds the component to a new GameObject,
            // so Awake and Start run on it.
            if (instance == null)
            {
                instance = FindObjectOfType<PhotonNetworkManager>();
                if (instance == null)
                {
                    instance = new GameObject("PhotonNetworkManager").AddComponent<PhotonNetworkManager>();
                }
            }
            return instance;
        }
    }
    private PhotonNetworkManager()
    {

    }


    public bool isConnected()
    {
        return (PhotonNetwork.connected && PhotonNetwork.offlineMode == false);
    }


    public byte Version = 1;

    public bool isGameReconnecting;

    private bool isGameStarted;
    /// <summary>
    /// These keys are published to the lobby so JoinRandomRoom can filter on them; a filter key
    /// missing from this list cannot match.
    /// </summary>
    string[] customPropertyRoom = { "BettingAmount", "GameStarted", "CombatPower" };
    void Awake()
    {
        // Keeps the manager alive across scene loads, so Photon callbacks still reach it after the
        // scene changes.
        DontDestroyOnLoad(this);
        EventManager.StartListening("OnQuit", OnQuit);
    }
    public virtual void Start()
    {
        // The lobby is joined only by hand through JoinLobby, and each client loads its own
        // scenes.
        PhotonNetwork.autoJoinLobby = false;
        PhotonNetwork.automaticallySyncScene = false;
        PhotonNetwork.BackgroundTimeout = 10;
    }

    void Update()
    {
    }
    void OnQuit()
    {
        if (PhotonNetwork.inRoom)
        {
            PhotonNetwork.Disconnect();
        }
    }


    public void ConnectUsingSettings()
    {
        if (!PhotonNetwork.connected)
        {
            // The game version string is "<Version>.53"; only clients sending the same string are
            // matched together.
            PhotonNetwork.ConnectUsingSettings(Version + "." + 53);
            Debug.Log("SceneManagerHelper.ActiveSceneBuildIndex= " + Version + "." + SceneManagerHelper.ActiveSceneBuildIndex);
            Debug.Log("SceneManagerHelper.ActiveSceneBuildIndex= " + Version + "." + 51);
        }
    }

    public void JoinLobby()
    {
        TypedLobby typedLobby = new TypedLobby("BossLobby", LobbyType.Default);
        PhotonNetwork.JoinLobby(typedLobby);
    }

    #region joindRandomRoom or create room
    /// <summary>
    /// join random room
    /// </summary>
    /// <param name="maxPlayer"></param>
    /// <param name="type"></param>
    public void JoinRandomRoom(int maxPlayer, int type, string combatPower)
    {
        if (PhotonNetwork.connected)
        {
            ExitGames.Client.Photon.Hashtable expectedCustomRoomProperties = new ExitGames.Client.Photon.Hashtable();
            // The betting amount is always 2000 and the combat power must match exactly, so
            // matchmaking finds only rooms made with the same string.
            expectedCustomRoomProperties.Add("BettingAmount", 2000);
            expectedCustomRoomProperties.Add("GameStarted", false);
            expectedCustomRoomProperties.Add("CombatPower", combatPower);

            Debug.Log("Find game with info :" + expectedCustomRoomProperties);
            PhotonNetwork.JoinRandomRoom(expectedCustomRoomProperties, (byte)maxPlayer);
        }
    }
    public void CreateRoom(string roomName, int maxPlayer, int type)
    {
        if (PhotonNetwork.connected)
        {
            RoomOptions roomOptions = new RoomOptions();
            roomOptions.MaxPlayers = (byte)maxPlayer;
            // A player who drops stays in the room for 10 seconds, which leaves a window to
            // rejoin.
            roomOptions.PlayerTtl = 10000;
            // Publishes UserId to the other players; the leaderboard compares UserId to find the
            // local player.
            roomOptions.PublishUserId = true;
            PhotonNetwork.CreateRoom(roomName, roomOptions, null);
        }
    }
    /// <summary>
    /// Create room
    /// </summary>
    /// <param name="maxPlayerr"></param>
    /// <param name="mBettingAmount"></param>
    /// <param name="combatPower"></param>
    public void CreateRoomAfterJoinRandomFailed(int maxPlayerr, int mBettingAmount, string combatPower)
    {
        ExitGames.Client.Photon.Hashtable expectedCustomRoomProperties = new ExitGames.Client.Photon.Hashtable();
        expectedCustomRoomProperties.Add("BettingAmount", 2000);
        expectedCustomRoomProperties.Add("GameStarted", false);
        expectedCustomRoomProperties.Add("CombatPower", combatPower);
        RoomOptions roomOptions = new RoomOptions()
        {
            MaxPlayers = (byte)maxPlayerr,
            CustomRoomProperties = expectedCustomRoomProperties,
            CustomRoomPropertiesForLobby = customPropertyRoom,
            PlayerTtl = 10000,
            PublishUserId = true,
        };
        Debug.Log("Find game with info :" + expectedCustomRoomProperties);
        // A null room name lets the server generate a unique one.
        PhotonNetwork.CreateRoom(null, roomOptions, TypedLobby.Default);
    }
    #endregion

    /// <summary>
    /// join a room
    /// </summary>
    /// <param name="roomName"> name room </param>
    public void JoinRoom(string roomName)
    {
        // Joining is only tried from the master server; in a lobby or room the call is skipped
        // without a message.
        if (PhotonNetwork.connectionStateDetailed == ClientState.ConnectedToMaster)
        {
            PhotonNetwork.JoinRoom(roomName);
        }
    }
    ///<summary>
    /// Call this method to leave the room <br/>
    /// this method is: user leave room
    /// </summary>
    public void Disconnect()
    {
        isGameStarted = false;
        // Passing true marks the leave as final, so the PlayerTtl slot is not kept for a rejoin.
        PhotonNetwork.LeaveRoom(true);
    }

    /// <summary>
    /// Call this method to send event, object, and typeReceiver to all player in same room
    /// </summary>
    /// <param name="eventCode"> Event Code</param>
    /// <param name="obj"> object you need to send</param>
    /// <param name="type"> typeReceiver from photon require</param>
    public void RaiseEvent(byte eventCode, object obj, ReceiverGroup type)
    {
        RaiseEventOptions options = new RaiseEventOptions();
        options.Receivers = type;
        PhotonNetwork.RaiseEvent(eventCode, obj, true, options);
    }

    /// <summary>
    /// This method will try to reconnect to photon server and join lobby, or connect server again
    /// </summary>
    public void ReconnectToPhotonServer()
    {
        // The flag stays set until OnJoinedLobby clears it, so callers can see that a reconnect is
        // still running.
        isGameReconnecting = true;
        if (!PhotonNetwork.connected)
        {
            ConnectUsingSettings();
        }
        else
        {
            JoinLobby();
        }
    }


    public virtual void OnConnectedToMaster()
    {
        Debug.Log("OnConnectedToMaster() was called by PUN. Now this client is connected and could join a room. Calling: PhotonNetwork.JoinRandomRoom();");

        if (GUIManager.Instance == null)
            return;
        PopupMapDetails ops = GUIManager.Instance.GetUICanvasByID(UIID.MAP_DETAILS) as PopupMapDetails;
        // The lobby is rejoined after connecting only while the map details popup is open.
        if (ops != null && ops.gameObject.activeInHierarchy)
        {
            JoinLobby();
        }
    }
    public virtual void OnJoinedLobby()
    {
        isGameReconnecting = false;

    }
}
