// A friend from the social login's friends list.
public class FbUserInfo
{
    public string Id;
    public string Name;
    public string ProfileImageURL;

    public FbUserInfo(string id, string name, string profileImageURL)
    {
        Id = id;
        Name = name;
        ProfileImageURL = profileImageURL;
    }
}
