/*
 * Downloads an image from a fixed URL when the scene starts and saves it as a PNG in a cache
 * folder under the persistent data path. It then shows the image on m_ImageAvatar as a centred
 * sprite at 100 pixels per unit.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

public class Test1 : MonoBehaviour
{
    public Image m_ImageAvatar;

    string url = "https://lookaside.facebook.com/platform/profilepic/?token=YOUR_PROFILE_TOKEN&height=100&width=100";

    //Start is called before the first frame update
    void Start()
    {
        StartCoroutine(coDownloadImage(url));
    }

    IEnumerator coDownloadImage(string url)
    {
        WWW www = new WWW(url);
        yield return www;
        // Any download error ends the coroutine without saving or changing the image.
        if (!string.IsNullOrEmpty(www.error))
            yield break;
        byte[] bytes = www.texture.EncodeToPNG();
        string path = Application.persistentDataPath + "/cache/asd.png";
        // Creates the cache folder first, since WriteAllBytes does not create missing directories.
        Directory.CreateDirectory(Path.GetDirectoryName(path));
        File.WriteAllBytes(path, bytes);
        m_ImageAvatar.overrideSprite = Sprite.Create(www.texture, new Rect(0, 0, www.texture.width, www.texture.height), new Vector2(0.5f, 0.5f), 100);


    }
}
