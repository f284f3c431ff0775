// Stand-in for the networking library's small types: client states, receiver groups, event, room and lobby options.
using ExitGames.Client.Photon;

public enum ClientState
{
    PeerCreated,
    ConnectingToMasterserver,
    ConnectedToMaster,
    JoinedLobby,
    Joining,
    Joined,
    Leaving,
    Disconnecting,
    Disconnected
}

/// <summary>
/// This stub has only one cause; Photon's DisconnectCause lists many more.
/// </summary>
public enum DisconnectCause
{
    ExceptionOnConnect
}

public enum ReceiverGroup
{
    Others,
    All,
    MasterClient
}

public class RaiseEventOptions
{
    public ReceiverGroup Receivers;
}

public enum LobbyType
{
    Default
}

public class TypedLobby
{
    public static readonly TypedLobby Default = new TypedLobby("", LobbyType.Default);

    public string Name;
    public LobbyType Type;

    public TypedLobby(string name, LobbyType type)
    {
        Name = name;
        Type = type;
    }
}

public class RoomOptions
{
    public byte MaxPlayers;
    public int PlayerTtl;
    public bool PublishUserId;
    public Hashtable CustomRoomProperties;
    public string[] CustomRoomPropertiesForLobby;
}

public class NetworkingPeer
{
    public int LastSendAckTime { get; internal set; }
}

public static class SceneManagerHelper
{
    public static int ActiveSceneBuildIndex
    {
        get { return UnityEngine.SceneManagement.SceneManager.GetActiveScene().buildIndex; }
    }
}
