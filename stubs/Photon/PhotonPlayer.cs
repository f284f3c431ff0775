// Stand-in for the networking library's PhotonPlayer: an actor in the room with a nick name, user id and custom properties.
using ExitGames.Client.Photon;

public class PhotonPlayer
{
    internal readonly bool isLocal;

    internal PhotonPlayer(bool isLocal, int id, string nickName)
    {
        this.isLocal = isLocal;
        ID = id;
        NickName = nickName;
        CustomProperties = new Hashtable();
    }

    public int ID { get; internal set; }
    public string NickName { get; set; }
    public string UserId { get; internal set; }
    public Hashtable CustomProperties { get; private set; }

    public bool IsMasterClient
    {
        get { return PhotonNetwork.masterClient == this; }
    }

    /// <summary>
    /// expectedValues and webForward are ignored: the change is applied at once, where Photon
    /// applies it only if the current values match expectedValues.
    /// </summary>
    public void SetCustomProperties(Hashtable propertiesToSet, Hashtable expectedValues = null, bool webForward = false)
    {
        Hashtable changed = PhotonNetwork.MergeProperties(CustomProperties, propertiesToSet);
        if (PhotonNetwork.room != null && PhotonNetwork.room.players.Contains(this))
        {
            PhotonNetwork.Notify("OnPhotonPlayerPropertiesChanged", new object[] { this, changed });
        }
    }

    public string ToStringFull()
    {
        return string.Format("#{0:00} '{1}'{2} {3}", ID, NickName, IsMasterClient ? "(master)" : "", CustomProperties);
    }
}

public static class ScoreExtensions
{
    public static int GetScore(this PhotonPlayer player)
    {
        object score;
        if (player.CustomProperties.TryGetValue("score", out score))
        {
            return (int)score;
        }
        return 0;
    }
}
