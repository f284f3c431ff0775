using System.Collections.Generic;
using UnityEngine;

// Prefabs, sprites and textures by name, and the pools of spawned prefabs. A pool keeps the inactive
// instances of one prefab name: SpawnPool takes one (or instantiates the prefab) and activates it,
// DespawnPool deactivates it and puts it back. Prefabs are looked up in PrefabTable, which the host
// fills (name -> prefab); a name it does not know gives no prefab, and SpawnPool then returns null.
// Sprites and textures that nobody registered are blank ones with the asked name.
public class SpriteManager : Singleton<SpriteManager>
{
    public static System.Func<string, GameObject> PrefabTable;

    public GameObject m_MagnetSpinePrefab;
    public GameObject m_RainEffectPrefab;

    private Dictionary<string, GameObject> m_Prefabs = new Dictionary<string, GameObject>();
    private Dictionary<string, Queue<GameObject>> m_Pools = new Dictionary<string, Queue<GameObject>>();
    private Dictionary<string, Sprite> m_Sprites = new Dictionary<string, Sprite>();
    private Dictionary<string, Texture2D> m_Textures = new Dictionary<string, Texture2D>();

    private void Awake()
    {
        if (m_MagnetSpinePrefab == null)
        {
            m_MagnetSpinePrefab = GetPrefabByName("MagnetSpine");
        }
        if (m_RainEffectPrefab == null)
        {
            m_RainEffectPrefab = GetPrefabByName("RainEffect");
        }
    }

    public GameObject GetPrefabByName(string name)
    {
        GameObject prefab;
        if (!m_Prefabs.TryGetValue(name, out prefab) || prefab == null)
        {
            prefab = PrefabTable != null ? PrefabTable(name) : null;
            m_Prefabs[name] = prefab;
        }
        return prefab;
    }

    // World maps are the prefabs "Map_1", "Map_2", ...
    public GameObject GetMapPrefab(int world)
    {
        return GetPrefabByName("Map_" + world);
    }

    public GameObject GetWingPrefabByName(string name)
    {
        return GetPrefabByName(name);
    }

    public Sprite GetSpriteByName(string name)
    {
        Sprite sp;
        if (!m_Sprites.TryGetValue(name, out sp))
        {
            sp = new Sprite();
            sp.name = name;
            m_Sprites[name] = sp;
        }
        return sp;
    }

    // Each world has its cloud texture "Cloud_1", "Cloud_2", ...
    public Texture2D GetCloudTexture(int world)
    {
        string name = "Cloud_" + world;
        Texture2D tex;
        if (!m_Textures.TryGetValue(name, out tex))
        {
            tex = new Texture2D();
            tex.name = name;
            m_Textures[name] = tex;
        }
        return tex;
    }

    // Instances left over from a destroyed scene are skipped. A new instance carries the pool name.
    public GameObject SpawnPool(string name)
    {
        Queue<GameObject> pool;
        if (m_Pools.TryGetValue(name, out pool))
        {
            while (pool.Count > 0)
            {
                GameObject pooled = pool.Dequeue();
                if (pooled != null)
                {
                    pooled.SetActive(true);
                    return pooled;
                }
            }
        }

        GameObject prefab = GetPrefabByName(name);
        if (prefab == null)
        {
            return null;
        }
        GameObject go = (GameObject)Instantiate(prefab);
        go.name = name;
        go.SetActive(true);
        return go;
    }

    // The instance's name is its pool name.
    public void DespawnPool(GameObject go)
    {
        Queue<GameObject> pool;
        if (!m_Pools.TryGetValue(go.name, out pool))
        {
            pool = new Queue<GameObject>();
            m_Pools[go.name] = pool;
        }
        go.SetActive(false);
        if (!pool.Contains(go))
        {
            pool.Enqueue(go);
        }
    }

    // Destroys the idle instances of one pool; instances still in play come back to a new pool.
    public void ReleasePools(string name)
    {
        Queue<GameObject> pool;
        if (!m_Pools.TryGetValue(name, out pool))
        {
            return;
        }
        m_Pools.Remove(name);
        while (pool.Count > 0)
        {
            GameObject go = pool.Dequeue();
            if (go != null)
            {
                Destroy(go);
            }
        }
    }
}
