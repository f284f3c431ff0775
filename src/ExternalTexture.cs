using UnityEngine;

public class ExternalTexture
{
    public Texture2D texture;
    public string path;
    /// <summary>
    /// Count of users.
    /// </summary>
    public int refCount; // count of user
}
