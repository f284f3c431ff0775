// A friend of the signed-in player as the social login lists them; level is -1 until known.
public class Friend
{
    public string id;
    public string name;
    public string pic_url;
    public int level;
}
