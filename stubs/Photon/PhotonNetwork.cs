// Stand-in for the networking library's PhotonNetwork: connection, lobby, rooms and events kept in this process; callbacks are sent by name on later frames.
using System;
using System.Collections.Generic;
using System.Reflection;
using ExitGames.Client.Photon;
using UnityEngine;

public static partial class PhotonNetwork
{
    public delegate void EventCallback(byte eventCode, object content, int senderId);

    public static EventCallback OnEventCall;
    public static bool autoJoinLobby = true;
    public static bool automaticallySyncScene;
    public static float BackgroundTimeout = 60f;
    public static bool offlineMode;
    public static readonly NetworkingPeer networkingPeer = new NetworkingPeer();

    static readonly List<Room> rooms = new List<Room>();
    static readonly Queue<Action> pending = new Queue<Action>();

    static PhotonNetwork()
    {
        EngineLoop.OnFrame += Tick;
    }

    public static PhotonPlayer player
    {
        get { return localPlayer; }
    }

    public static ClientState connectionStateDetailed
    {
        get { return state; }
    }

    public static bool connected
    {
        get { return state != ClientState.PeerCreated && state != ClientState.ConnectingToMasterserver && state != ClientState.Disconnecting && state != ClientState.Disconnected; }
    }

    public static bool insideLobby
    {
        get { return state == ClientState.JoinedLobby; }
    }

    public static bool inRoom
    {
        get { return state == ClientState.Joined; }
    }

    public static Room room
    {
        get { return inRoom ? currentRoom : null; }
    }

    public static PhotonPlayer[] playerList
    {
        get { return players; }
    }

    public static PhotonPlayer[] otherPlayers
    {
        get { return others; }
    }

    public static PhotonPlayer masterClient
    {
        get { return inRoom ? currentRoom.master : null; }
    }

    public static bool isMasterClient
    {
        get { return masterClient == localPlayer; }
    }

    public static double time
    {
        // This stub returns the engine's local Time.time, where Photon returns the server's
        // synchronised time.
        get { return Time.time; }
    }

    public static RoomInfo[] GetRoomList()
    {
        return insideLobby ? rooms.ToArray() : new RoomInfo[0];
    }

    /// <summary>
    /// The game version is ignored in this stub; Photon uses it to keep clients of different
    /// versions apart.
    /// </summary>
    public static bool ConnectUsingSettings(string gameVersion)
    {
        if (state != ClientState.PeerCreated && state != ClientState.Disconnected)
        {
            Debug.LogWarning("ConnectUsingSettings() failed. Can only connect while disconnected. Current state: " + state);
            return false;
        }
        state = ClientState.ConnectingToMasterserver;
        if (localPlayer.UserId == null)
        {
            localPlayer.UserId = Guid.NewGuid().ToString();
        }
        Enqueue(() =>
        {
            if (state != ClientState.ConnectingToMasterserver)
            {
                return;
            }
            state = ClientState.ConnectedToMaster;
            Send("OnConnectedToPhoton");
            Enqueue(ArriveOnMaster);
        });
        return true;
    }

    public static void Disconnect()
    {
        if (state == ClientState.PeerCreated || state == ClientState.Disconnected || state == ClientState.Disconnecting)
        {
            return;
        }
        state = ClientState.Disconnecting;
        Enqueue(() =>
        {
            if (state != ClientState.Disconnecting)
            {
                return;
            }
            bool wasInRoom = currentRoom != null;
            ExitRoom();
            state = ClientState.Disconnected;
            if (wasInRoom)
            {
                Send("OnLeftRoom");
            }
            Send("OnDisconnectedFromPhoton");
        });
    }

    /// <summary>
    /// The typed lobby is ignored: this stub keeps one room list for every client, while Photon
    /// joins the lobby it is given and lists only that lobby's rooms.
    /// </summary>
    public static bool JoinLobby(TypedLobby typedLobby)
    {
        if (!OnMasterServer())
        {
            Debug.LogWarning("JoinLobby() failed. Client is not on the master server. Current state: " + state);
            return false;
        }
        Enqueue(() =>
        {
            if (OnMasterServer())
            {
                state = ClientState.JoinedLobby;
                Send("OnJoinedLobby");
            }
        });
        return true;
    }

    /// <summary>
    /// The lobby argument is ignored here as well; Photon would list the new room in the lobby it
    /// is given.
    /// </summary>
    public static bool CreateRoom(string roomName, RoomOptions roomOptions, TypedLobby typedLobby)
    {
        if (!StartJoining("CreateRoom"))
        {
            return false;
        }
        Enqueue(() =>
        {
            if (state != ClientState.Joining)
            {
                return;
            }
            string name = string.IsNullOrEmpty(roomName) ? Guid.NewGuid().ToString() : roomName;
            if (FindRoom(name) != null)
            {
                JoinFailed("OnPhotonCreateRoomFailed", 32766, "A game with the specified id already exist.");
                return;
            }
            Room r = new Room(name, roomOptions ?? new RoomOptions());
            rooms.Add(r);
            EnterRoom(r);
            Send("OnCreatedRoom");
            Send("OnJoinedRoom");
        });
        return true;
    }

    public static bool JoinRoom(string roomName)
    {
        if (string.IsNullOrEmpty(roomName))
        {
            Debug.LogError("JoinRoom() failed. A room name is required.");
            return false;
        }
        if (!StartJoining("JoinRoom"))
        {
            return false;
        }
        Enqueue(() =>
        {
            if (state != ClientState.Joining)
            {
                return;
            }
            Room r = FindRoom(roomName);
            if (r == null)
            {
                JoinFailed("OnPhotonJoinRoomFailed", 32758, "Game does not exist");
            }
            else if (!r.IsOpen)
            {
                JoinFailed("OnPhotonJoinRoomFailed", 32764, "Game closed");
            }
            else if (r.IsFull)
            {
                JoinFailed("OnPhotonJoinRoomFailed", 32765, "Game full");
            }
            else
            {
                EnterRoom(r);
                Send("OnJoinedRoom");
            }
        });
        return true;
    }

    public static bool JoinRandomRoom(Hashtable expectedCustomRoomProperties, byte expectedMaxPlayers)
    {
        if (!StartJoining("JoinRandomRoom"))
        {
            return false;
        }
        Enqueue(() =>
        {
            if (state != ClientState.Joining)
            {
                return;
            }
            Room r = rooms.Find(x => x.Matches(expectedCustomRoomProperties, expectedMaxPlayers));
            if (r == null)
            {
                JoinFailed("OnPhotonRandomJoinFailed", 32760, "No match found");
                return;
            }
            EnterRoom(r);
            Send("OnJoinedRoom");
        });
        return true;
    }

    /// <summary>
    /// becomeInactive is ignored: the local player leaves the room for good, while Photon can keep
    /// it as an inactive player that may rejoin within the room's PlayerTtl.
    /// </summary>
    public static bool LeaveRoom(bool becomeInactive = true)
    {
        if (state != ClientState.Joined)
        {
            Debug.LogWarning("LeaveRoom() skipped: not in a room. Current state: " + state);
            return false;
        }
        state = ClientState.Leaving;
        Enqueue(() =>
        {
            if (state != ClientState.Leaving)
            {
                return;
            }
            ExitRoom();
            state = ClientState.ConnectedToMaster;
            Send("OnLeftRoom");
            Enqueue(() =>
            {
                if (state == ClientState.ConnectedToMaster)
                {
                    ArriveOnMaster();
                }
            });
        });
        return true;
    }

    /// <summary>
    /// sendReliable is ignored in this stub, which has no reliable or unreliable channel to choose
    /// between.
    /// </summary>
    public static bool RaiseEvent(byte eventCode, object eventContent, bool sendReliable, RaiseEventOptions options)
    {
        if (!inRoom || eventCode >= 200)
        {
            Debug.LogWarning("RaiseEvent(" + eventCode + ") failed: not in a room or the code is 200 or more.");
            return false;
        }
        ReceiverGroup receivers = options == null ? ReceiverGroup.Others : options.Receivers;
        // Only All, or MasterClient on the master client, queues a delivery; the default Others,
        // and MasterClient on any other client, reach nobody in this stub, where Photon sends the
        // event to those players.
        if (receivers == ReceiverGroup.All || (receivers == ReceiverGroup.MasterClient && isMasterClient))
        {
            int sender = localPlayer.ID;
            Client from = Current;
            Room r = currentRoom;
            Enqueue(() => Deliver(from, receivers == ReceiverGroup.All ? r : null, eventCode, eventContent, sender));
        }
        return true;
    }

    // Host hook: a second player enters the current room on the next frame (actor ids go on from the room's last one).
    public static PhotonPlayer AddFakePlayer(string nickName)
    {
        if (!inRoom || !currentRoom.IsOpen || currentRoom.IsFull)
        {
            Debug.LogWarning("AddFakePlayer(" + nickName + ") skipped: no open room with a free place.");
            return null;
        }
        Room r = currentRoom;
        PhotonPlayer p = new PhotonPlayer(false, r.nextActorId++, nickName);
        p.UserId = Guid.NewGuid().ToString();
        Enqueue(() =>
        {
            if (currentRoom != r || r.IsFull)
            {
                return;
            }
            r.players.Add(p);
            RefreshPlayerLists();
            Send("OnPhotonPlayerConnected", p);
        });
        return p;
    }

    // Host hook: the fake player of that nick name leaves its room on the next frame; an empty room is closed down.
    public static bool RemoveFakePlayer(string nickName)
    {
        Room r = rooms.Find(x => x.players.Exists(p => !p.isLocal && p.NickName == nickName));
        if (r == null)
        {
            return false;
        }
        PhotonPlayer fake = r.players.Find(p => !p.isLocal && p.NickName == nickName);
        Enqueue(() =>
        {
            if (!r.players.Remove(fake))
            {
                return;
            }
            if (r.players.Count == 0)
            {
                rooms.Remove(r);
                return;
            }
            bool masterLeft = r.master == fake;
            if (masterLeft)
            {
                r.master = LowestActor(r);
            }
            if (r != room)
            {
                return;
            }
            RefreshPlayerLists();
            Send("OnPhotonPlayerDisconnected", fake);
            if (masterLeft)
            {
                Send("OnMasterClientSwitched", r.master);
            }
        });
        return true;
    }

    internal static Hashtable MergeProperties(Hashtable target, Hashtable changes)
    {
        Hashtable copy = new Hashtable();
        if (changes == null)
        {
            return copy;
        }
        foreach (KeyValuePair<object, object> pair in changes)
        {
            copy[pair.Key] = pair.Value;
            if (pair.Value == null)
            {
                target.Remove(pair.Key);
            }
            else
            {
                target[pair.Key] = pair.Value;
            }
        }
        return copy;
    }

    internal static void Notify(string method, object arg)
    {
        Enqueue(() => Send(method, arg));
    }

    static void Tick()
    {
        if (connected)
        {
            networkingPeer.LastSendAckTime = (int)(Time.time * 1000f);
        }
        for (int n = pending.Count; n > 0; n--)
        {
            pending.Dequeue()();
        }
    }

    // Queued work runs later on the client that queued it.
    static void Enqueue(Action action)
    {
        Client c = Current;
        pending.Enqueue(() => RunAs(c, action));
    }

    static bool OnMasterServer()
    {
        return state == ClientState.ConnectedToMaster || state == ClientState.JoinedLobby;
    }

    static void ArriveOnMaster()
    {
        if (autoJoinLobby)
        {
            state = ClientState.JoinedLobby;
            Send("OnJoinedLobby");
        }
        else
        {
            Send("OnConnectedToMaster");
        }
    }

    static bool StartJoining(string operation)
    {
        if (!OnMasterServer())
        {
            Debug.LogError(operation + "() failed. Client is not on the master server or not ready for operations. Current state: " + state);
            return false;
        }
        stateBeforeJoin = state;
        state = ClientState.Joining;
        return true;
    }

    static void JoinFailed(string callback, short code, string message)
    {
        state = stateBeforeJoin;
        Send(callback, new object[] { code, message });
    }

    static Room FindRoom(string name)
    {
        return rooms.Find(x => x.Name == name);
    }

    static void EnterRoom(Room r)
    {
        localPlayer.ID = r.nextActorId++;
        r.players.Add(localPlayer);
        if (r.master == null)
        {
            r.master = localPlayer;
        }
        currentRoom = r;
        state = ClientState.Joined;
        RefreshPlayerLists();
    }

    static void ExitRoom()
    {
        Room r = currentRoom;
        if (r == null)
        {
            return;
        }
        r.players.Remove(localPlayer);
        if (r.players.Count == 0)
        {
            rooms.Remove(r);
        }
        else if (r.master == localPlayer)
        {
            r.master = LowestActor(r);
        }
        localPlayer.ID = -1;
        currentRoom = null;
        RefreshPlayerLists();
    }

    static PhotonPlayer LowestActor(Room r)
    {
        PhotonPlayer lowest = null;
        foreach (PhotonPlayer p in r.players)
        {
            if (lowest == null || p.ID < lowest.ID)
            {
                lowest = p;
            }
        }
        return lowest;
    }

    static void RefreshPlayerLists()
    {
        foreach (Client c in clients)
        {
            List<PhotonPlayer> all = c.currentRoom == null ? new List<PhotonPlayer>() : new List<PhotonPlayer>(c.currentRoom.players);
            all.Sort((a, b) => a.ID.CompareTo(b.ID));
            c.players = all.ToArray();
            all.Remove(c.localPlayer);
            c.others = all.ToArray();
        }
    }

    static void Send(string method)
    {
        SendToAll(method, new object[0]);
    }

    static void Send(string method, object arg)
    {
        SendToAll(method, new object[] { arg });
    }

    // Like the engine's SendMessage to every active object: each live MonoBehaviour of the client's device with a method of that name gets the call.
    static void SendToAll(string method, object[] args)
    {
        foreach (MonoBehaviour target in UnityEngine.Object.FindObjectsOfType<MonoBehaviour>())
        {
            if (target == null || ClientOf(target) != Current)
            {
                continue;
            }
            MethodInfo m = FindCallback(target.GetType(), method, args);
            if (m == null)
            {
                continue;
            }
            try
            {
                m.Invoke(target, m.GetParameters().Length == 0 ? null : args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
        }
    }

    static MethodInfo FindCallback(Type type, string method, object[] args)
    {
        for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
        {
            MethodInfo withoutArgs = null;
            foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            {
                if (m.Name != method)
                {
                    continue;
                }
                ParameterInfo[] ps = m.GetParameters();
                if (ps.Length == 0)
                {
                    withoutArgs = m;
                }
                else if (ps.Length == 1 && args.Length == 1 && (args[0] == null ? !ps[0].ParameterType.IsValueType : ps[0].ParameterType.IsInstanceOfType(args[0])))
                {
                    return m;
                }
            }
            if (withoutArgs != null)
            {
                return withoutArgs;
            }
        }
        return null;
    }
}
