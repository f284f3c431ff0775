// Stand-in for the networking library's RoomInfo and Room: a room kept in this process with its players and custom properties.
using System.Collections.Generic;
using ExitGames.Client.Photon;

public class RoomInfo
{
    internal readonly List<PhotonPlayer> players = new List<PhotonPlayer>();
    internal readonly string[] lobbyKeys;
    internal PhotonPlayer master;
    internal int nextActorId = 1;

    internal RoomInfo(string name, RoomOptions options)
    {
        Name = name;
        MaxPlayers = options.MaxPlayers;
        IsOpen = true;
        CustomProperties = new Hashtable();
        if (options.CustomRoomProperties != null)
        {
            foreach (KeyValuePair<object, object> pair in options.CustomRoomProperties)
            {
                CustomProperties[pair.Key] = pair.Value;
            }
        }
        lobbyKeys = options.CustomRoomPropertiesForLobby ?? new string[0];
    }

    public string Name { get; private set; }
    public byte MaxPlayers { get; private set; }
    public bool IsOpen { get; set; }
    public Hashtable CustomProperties { get; private set; }

    public int PlayerCount
    {
        get { return players.Count; }
    }

    internal bool IsFull
    {
        get { return MaxPlayers != 0 && players.Count >= MaxPlayers; }
    }

    internal bool Matches(Hashtable expected, byte expectedMaxPlayers)
    {
        if (!IsOpen || IsFull || (expectedMaxPlayers != 0 && MaxPlayers != expectedMaxPlayers))
        {
            return false;
        }
        if (expected != null)
        {
            foreach (KeyValuePair<object, object> pair in expected)
            {
                if (System.Array.IndexOf(lobbyKeys, pair.Key as string) < 0 || !Equals(CustomProperties[pair.Key], pair.Value))
                {
                    return false;
                }
            }
        }
        return true;
    }
}

public class Room : RoomInfo
{
    internal Room(string name, RoomOptions options) : base(name, options)
    {
    }

    /// <summary>
    /// expectedValues and webForward are ignored in this stub; Photon uses expectedValues as a
    /// check-and-set condition and skips the change when they differ.
    /// </summary>
    public void SetCustomProperties(Hashtable propertiesToSet, Hashtable expectedValues = null, bool webForward = false)
    {
        Hashtable changed = PhotonNetwork.MergeProperties(CustomProperties, propertiesToSet);
        if (PhotonNetwork.room == this)
        {
            PhotonNetwork.Notify("OnPhotonCustomRoomPropertiesChanged", changed);
        }
    }
}
