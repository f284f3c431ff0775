using UnityEngine;

// A MonoBehaviour that exists once: the scene's instance, or a new object made on first use.
public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
    private static T m_Instance;

    public static T Instance
    {
        get
        {
            if (m_Instance == null)
            {
                m_Instance = FindObjectOfType<T>();
                if (m_Instance == null)
                {
                    GameObject go = new GameObject(typeof(T).Name);
                    m_Instance = go.AddComponent<T>();
                    DontDestroyOnLoad(go);
                }
            }
            return m_Instance;
        }
    }
}
