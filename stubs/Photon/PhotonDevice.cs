// Stand-in for the networking library's clients, one a device: the player's, and another device that the host starts in this process with `call PhotonDevice.Open SCENE`,
// which also keeps PlayerPrefs of its own (playerprefs-SCENE.json).
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;

public class PhotonDevice : UnityEngine.MonoBehaviour
{
    // The host's scene of that name is built beside the player's as another device: its root objects
    // outlive the player's scene changes, and the classes on them reach Photon through a client of their own.
    public static void Open(string scene)
    {
        HashSet<GameObject> before = new HashSet<GameObject>(GameObject.LiveObjects(true));
        EngineLoop.RunDeferred(SceneManager.SceneTable[scene]);
        List<Type> classes = new List<Type>();
        foreach (GameObject go in GameObject.LiveObjects(true))
        {
            if (go.transform.parent == null && !before.Contains(go))
            {
                DontDestroyOnLoad(go);
                foreach (UnityEngine.MonoBehaviour b in go.GetComponents<UnityEngine.MonoBehaviour>())
                {
                    classes.Add(b.GetType());
                }
            }
        }
        PhotonNetwork.AddDevice(scene, classes);
        PlayerPrefs.Device = PhotonNetwork.DeviceName;
    }
}

public static partial class PhotonNetwork
{
    // A device's connection: its state, its own player, its room and the players there.
    sealed class Client
    {
        internal string name = "";
        internal readonly HashSet<Type> classes = new HashSet<Type>();
        internal readonly PhotonPlayer localPlayer = new PhotonPlayer(true, -1, "");
        internal ClientState state = ClientState.PeerCreated;
        internal ClientState stateBeforeJoin;
        internal Room currentRoom;
        internal PhotonPlayer[] players = new PhotonPlayer[0];
        internal PhotonPlayer[] others = new PhotonPlayer[0];
    }

    // The player's device first: it runs every class that another device does not.
    static readonly List<Client> clients = new List<Client> { new Client() };
    // The client whose queued work or listener runs now.
    static Client active;

    static PhotonPlayer localPlayer
    {
        get { return Current.localPlayer; }
    }

    static ClientState state
    {
        get { return Current.state; }
        set { Current.state = value; }
    }

    static ClientState stateBeforeJoin
    {
        get { return Current.stateBeforeJoin; }
        set { Current.stateBeforeJoin = value; }
    }

    static Room currentRoom
    {
        get { return Current.currentRoom; }
        set { Current.currentRoom = value; }
    }

    static PhotonPlayer[] players
    {
        get { return Current.players; }
    }

    static PhotonPlayer[] others
    {
        get { return Current.others; }
    }

    internal static void AddDevice(string name, IEnumerable<Type> classes)
    {
        Client c = new Client { name = name };
        c.classes.UnionWith(classes);
        clients.Add(c);
    }

    // The caller's device: "" for the player's, else the name it was opened with.
    internal static string DeviceName()
    {
        return Current.name;
    }

    // The caller's client: the one whose queued work runs, else another device whose class is on the call stack, else the player's.
    static Client Current
    {
        get
        {
            if (active != null || clients.Count == 1)
            {
                return active ?? clients[0];
            }
            foreach (StackFrame frame in new StackTrace().GetFrames())
            {
                MethodBase method = frame.GetMethod();
                Client c = ClientOf(method == null ? null : method.DeclaringType);
                if (c != clients[0])
                {
                    return c;
                }
            }
            return clients[0];
        }
    }

    // A class, or a class nested in it (a lambda's, a coroutine's), runs on the device that holds it.
    static Client ClientOf(Type type)
    {
        for (Type t = type; t != null; t = t.DeclaringType)
        {
            Client c = clients.Find(x => x.classes.Contains(t));
            if (c != null)
            {
                return c;
            }
        }
        return clients[0];
    }

    static Client ClientOf(UnityEngine.MonoBehaviour target)
    {
        return ClientOf(target.GetType());
    }

    static void RunAs(Client c, Action action)
    {
        Client outer = active;
        active = c;
        try
        {
            action();
        }
        finally
        {
            active = outer;
        }
    }

    // An event reaches the listeners on the sender's client and, sent to all, those on every client in the sender's room.
    static void Deliver(Client from, Room room, byte eventCode, object content, int sender)
    {
        if (OnEventCall == null)
        {
            return;
        }
        foreach (EventCallback listener in OnEventCall.GetInvocationList())
        {
            Client to = ClientOf(listener.Method.DeclaringType);
            if (to == from || (room != null && to.currentRoom == room))
            {
                RunAs(to, () => listener(eventCode, content, sender));
            }
        }
    }
}
