/*
 * Test variant of the endless spawner: it spawns every prefab in m_SpawnerGroup once, in list
 * order, each stacked above the previous one, with every spawner at level 1. Update starts a map
 * change on the first frame and again once the listed waves are finished and no enemy is alive,
 * and each change uses world 1's background.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class EndlessSpawnerEditor : MonoBehaviour
{
    public List<GameObject> m_SpawnerGroup = new List<GameObject>();

    private Transform m_CameraTransform;
    private bool IsBossFighting = false;
    /// <summary>
    /// Set when PrepareNextWave is called and cleared by each spawned wave, so the map change is
    /// not restarted every frame; after the last prefab has spawned it stays set.
    /// </summary>
    private bool m_IsPreparingNextWave = false;
    private float m_NextSpawnPointY = 8f;
    private List<EndlessWave> m_EndlessWaves = new List<EndlessWave>();

    void Start()
    {
        GameManager.Instance.m_EndlessSpawnerEditor = this;
        m_CameraTransform = GameManager.Instance.GetMainCamera().transform;
    }

    private void Update()
    {
        bool allWaveDone = true;
        for (int i = 0; i < m_EndlessWaves.Count; i++)
        {
            EndlessWave wave = m_EndlessWaves[i];
            if (wave != null)
            {
                if (!wave.IsSpawnDone())
                {
                    allWaveDone = false;
                }
            }
        }

        if (allWaveDone == true)
        {
            if (!m_IsPreparingNextWave && !IngameEntityManager.Instance.HasAnyEnemyLive())
            {
                m_IsPreparingNextWave = true;
                PrepareNextWave();
            }
        }

        OnSpawningWave();
    }

    private void OnSpawningWave()
    {
        if (IsBossFighting)
        {
            return;
        }

        // m_EndlessWaves.Count indexes the next prefab, so each entry is spawned exactly once and
        // nothing more is spawned after the list runs out.
        while (m_EndlessWaves.Count < m_SpawnerGroup.Count)
        {
            GameObject prefab = m_SpawnerGroup[m_EndlessWaves.Count];
            SpawnNextWave(prefab);
        }
    }

    public void SpawnNextWave(GameObject prefab)
    {
        Transform trans = GameManager.Instance.m_MapGroup.transform;
        GameObject wavePrefab = prefab;

        GameObject mapObject = GameObject.Instantiate(wavePrefab, Vector3.zero, Quaternion.identity, trans);
        mapObject.transform.localScale = new Vector3(1f, 1f, 1f);
        mapObject.transform.position = new Vector3(0f, m_NextSpawnPointY, 0);

        float newNextPointY = 0f;

        foreach (Transform tf in mapObject.transform)
        {
            Spawner spawner = tf.GetComponent<Spawner>();
            if (spawner == null)
            {
                continue;
            }
            string enemyName = spawner.m_SpawnerObject.name;

            // Every spawner gets level 1, so the cap of 15 below never applies.
            int level = 1;
            if (level > 15)
            {
                level = 15;
            }
            spawner.m_Level = level;


            if (spawner.m_SpawnerType == SpawnerType.ORBIT ||
                spawner.m_SpawnerType == SpawnerType.STRAIGHT)
            {
                spawner.m_Amount = spawner.m_Amount;
            }

            GameManager.Instance.InitBulletByEnemyID(spawner.m_ID, 10);

            if (tf.position.y > newNextPointY)
            {
                newNextPointY = tf.position.y;
            }
        }

        // The next wave starts 3 units below this wave's highest child, so consecutive waves
        // overlap by that amount.
        m_NextSpawnPointY = newNextPointY  - 3f;
        EndlessWave endlessWave = mapObject.GetComponent<EndlessWave>();
        m_EndlessWaves.Add(endlessWave);
        m_IsPreparingNextWave = false;
    }    

    public void PrepareNextWave()
    {
        GameManager.Instance.CloudOut();

        StartCoroutine(OnWaitingChangeMap());
    }

    private IEnumerator OnWaitingChangeMap()
    {
        // Polls world 1's background until its texture is loaded, then waits three seconds in
        // total before setting up the map.
        Material mt = SpineTextureManager.Instance.GetBackgroundMaterial(1);
        while (mt.mainTexture == null)
        {
            SpineTextureManager.Instance.LoadBackgroundMaterialByName(1);
            yield return Yielders.EndOfFrame;
        }

        yield return Yielders.Get(2f);


        yield return Yielders.Get(1f);

        EnviromentController ec = GameManager.Instance.GetEnviromentController();
        ec.SetupWorldMap(1);
    }

}
