// Stand-in for the networking library's other side of a match: a second player's device, driven from the host with `call PhotonRemotePlayer.X`.
using ExitGames.Client.Photon;

public class PhotonRemotePlayer : UnityEngine.MonoBehaviour
{
    // The player enters the current room under that name, ready to play with its one life.
    public static void Join(string nickName)
    {
        PhotonPlayer p = PhotonNetwork.AddFakePlayer(nickName);
        if (p != null)
        {
            p.SetCustomProperties(new Hashtable { { "pvp_name", nickName }, { "ready", true }, { "pvp_life", 1 } });
        }
    }

    // A custom property the player's device publishes: "true"/"false" as a bool, a whole number as an int, else the text.
    public static void SetProperty(string nickName, string key, string value)
    {
        PhotonPlayer p = System.Array.Find(PhotonNetwork.otherPlayers, x => x.NickName == nickName);
        if (p == null)
        {
            UnityEngine.Debug.LogWarning("SetProperty: no player " + nickName + " in the room.");
            return;
        }
        bool flag;
        int number;
        object v = bool.TryParse(value, out flag) ? flag : int.TryParse(value, out number) ? (object)number : value;
        p.SetCustomProperties(new Hashtable { { key, v } });
    }

    // An event the player's device raises to the others (e.g. 3 when its ship falls in PvP): the local listeners get it from that player.
    public static void RaiseEvent(string nickName, byte eventCode)
    {
        PhotonPlayer p = System.Array.Find(PhotonNetwork.otherPlayers, x => x.NickName == nickName);
        if (p == null)
        {
            UnityEngine.Debug.LogWarning("RaiseEvent: no player " + nickName + " in the room.");
            return;
        }
        if (PhotonNetwork.OnEventCall != null)
        {
            PhotonNetwork.OnEventCall(eventCode, null, p.ID);
        }
    }
}
