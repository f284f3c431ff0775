/*
 * Runs endless mode as a loop of maps and boss fights. Start sorts the wave prefabs into NORMAL,
 * HARD and CRAZY buckets for each world and reads the player's progress. Update prepares a new
 * turn once every spawned wave reports done and no enemy is alive. A NORMAL turn moves to the next
 * world (cycling 1 to 8), drops the old waves and rolls six difficulty points; OnSpawningWave then
 * places one wave per point, stacked upward from above the camera. After every two NORMAL maps a
 * BOSS turn comes instead, spawning one boss wave and pausing normal spawning, while background
 * loading and pool release for the old map run afterwards in a coroutine.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class EndlessSpawner : MonoBehaviour
{
    /// <summary>
    /// Each entry must carry an EndlessWave component, and the W1 to W8 tag in its name decides
    /// which world bucket it goes into.
    /// </summary>
    public GameObject[] m_NormalGroup;
    public GameObject[] m_HardGroup;
    public GameObject[] m_CrazyGroup;

    /// <summary>
    /// Indexed by world number minus one, so element 0 is the world 1 boss.
    /// </summary>
    public GameObject[] m_BossWavePrefab;

    /// <summary>
    /// Start appends eight buckets, and GetGroupWave reads them at index world minus one.
    /// </summary>
    public List<GroupWave> m_NormalWave = new List<GroupWave>();
    public List<GroupWave> m_HardWave = new List<GroupWave>();
    public List<GroupWave> m_CrazyWave = new List<GroupWave>();

    /// <summary>
    /// Starts at 0; the first NORMAL turn moves it to 1, and from then on it cycles 1 through 8.
    /// </summary>
    private int m_CurrentWorld = 0;
    /// <summary>
    /// ClearPreviousWaves copies these names into m_PreviousInwaveEnemyNames, whose sprite pools
    /// RemoveUnusedPool later releases.
    /// </summary>
    private List<string> m_CurrentInwaveEnemyNames = new List<string>();
    private List<string> m_PreviousInwaveEnemyNames = new List<string>();

    /// <summary>
    /// Counts NORMAL maps only; it drives the boss cadence, the extra spawn amount and the boss
    /// level.
    /// </summary>
    private int m_TotalGenerateMap = 0;
    private int m_OffsetAmount = 0;

    private float m_DetectSpawnPoint = 0f;
    private Transform m_CameraTransform;

    /// <summary>
    /// While true, OnSpawningWave adds no normal waves; a BOSS turn sets it and the next NORMAL
    /// turn clears it.
    /// </summary>
    private bool IsBossFighting = false;

    private List<int> m_AvailableWorld = new List<int>();

    /// <summary>
    /// World ids whose boss has not been drawn yet; SpawnBossWave removes each id it uses.
    /// </summary>
    private List<int> m_AvailableBoss = new List<int>();

    private int m_PreviousWorld = -1;

    private EndlessTurn m_CurrentTurnType;
    private EndlessTurn m_NextTurnType;

    /// <summary>
    /// Grows by one per NORMAL map up to m_MaxDifficultPoint, which equals six slots times the
    /// per-slot maximum of 3.
    /// </summary>
    private int m_DifficultPoint = 6;
    private int m_MaxDifficultPoint = 18;

    /// <summary>
    /// One entry per wave of the current map, each from 1 to 3; the entry minus one is cast to
    /// EndlessWaveType.
    /// </summary>
    private List<int> m_DifficultPointList = new List<int>();
    private float m_NextSpawnPointY = 8f;
    private bool IsBossReady = true;
    private List<EndlessWave> m_EndlessWaves = new List<EndlessWave>();

    /// <summary>
    /// Enemy level per world, indexed by world minus one; Start fills eight entries with the
    /// profile's endless minimum level.
    /// </summary>
    private List<int> m_CurrentWorldLevel = new List<int>();

    void Start()
    {
        m_CurrentTurnType = EndlessTurn.NORMAL;
        m_NextTurnType = EndlessTurn.NORMAL;

        for (int i = 0; i < 8; i++)
        {
            GroupWave normalGroup = new GroupWave();
            GroupWave hardGroup = new GroupWave();
            GroupWave crazyGroup = new GroupWave();
            m_NormalWave.Add(normalGroup);
            m_HardWave.Add(hardGroup);
            m_CrazyWave.Add(crazyGroup);
        }

        int currentPassLevel = ProfileManager.Instance.GetMyProfile().GetLevelPass();
        int currentPassWorld = ProfileManager.Instance.GetMyProfile().GetCurrentPassedWorld();

        m_CurrentWorld = 0;

        for (int i = 0; i < m_NormalGroup.Length; i++)
        {
            GameObject group = m_NormalGroup[i];
            EndlessWave ew = group.GetComponent<EndlessWave>();
            AddWave(ew, EndlessWaveType.NORMAL);
        }

        for (int i = 0; i < m_HardGroup.Length; i++)
        {
            GameObject group = m_HardGroup[i];
            EndlessWave ew = group.GetComponent<EndlessWave>();
            AddWave(ew, EndlessWaveType.HARD);
        }

        for (int i = 0; i < m_CrazyGroup.Length; i++)
        {
            GameObject group = m_CrazyGroup[i];
            EndlessWave ew = group.GetComponent<EndlessWave>();
            AddWave(ew, EndlessWaveType.CRAZY);
        }

        m_CameraTransform = GameManager.Instance.GetMainCamera().transform;
        GameManager.Instance.m_EndlessSpawner = this;

        int worldCleared = ProfileManager.Instance.GetMyProfile().GetCurrentPassedWorld();
        // Capped at 8 to match the eight world buckets and boss entries.
        if (worldCleared > 8)
        {
            worldCleared = 8;
        }
        for (int i = 0; i < worldCleared; i++)
        {
            m_AvailableWorld.Add(i + 1);
            m_AvailableBoss.Add(i + 1);
        }

        int levelCleared = ProfileManager.Instance.GetMyProfile().GetMinLevelOfEndlessMode();
        for (int i = 0; i < 8; i++)
        {
            m_CurrentWorldLevel.Add(levelCleared);
        }

        Utilss.Shuffle<int>(m_AvailableWorld);
    }

    private void Update()
    {
        // Null entries count as done, so destroyed waves do not hold things up; with an empty
        // list, as on the first frame, the check passes and the first map is prepared at once.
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
            if (!IngameEntityManager.Instance.HasAnyEnemyLive())
            {
                PrepareNextWave();
            }
        }

        // Runs after any preparation in the same frame, so a NORMAL turn's waves are spawned
        // immediately.
        OnSpawningWave();
    }

    public void AddWave(EndlessWave ew, EndlessWaveType ewt)
    {
        // A name with no tag goes to world 1; the checks run in order, so a later matching tag
        // overrides an earlier one.
        int worldMap = 1;

        string wName = ew.name;
        if (wName.Contains("W1"))
        {
            worldMap = 1;
        }
        if (wName.Contains("W2"))
        {
            worldMap = 2;
        }
        if (wName.Contains("W3"))
        {
            worldMap = 3;
        }
        if (wName.Contains("W4"))
        {
            worldMap = 4;
        }
        if (wName.Contains("W5"))
        {
            worldMap = 5;
        }
        if (wName.Contains("W6"))
        {
            worldMap = 6;
        }
        if (wName.Contains("W7"))
        {
            worldMap = 7;
        }
        if (wName.Contains("W8"))
        {
            worldMap = 8;
        }

        GroupWave gw = GetGroupWave(ewt, worldMap);
        gw.AddWave(ew);
    }

    public GroupWave GetGroupWave(EndlessWaveType ew, int worldMap)
    {
        GroupWave gw = null;
        switch (ew)
        {
            case EndlessWaveType.NORMAL:
                gw = m_NormalWave[worldMap - 1];
                break;
            case EndlessWaveType.HARD:
                gw = m_HardWave[worldMap - 1];
                break;
            case EndlessWaveType.CRAZY:
                gw = m_CrazyWave[worldMap - 1];
                break;
        }

        return gw;
    }

    /// <summary>
    /// Unlike GetGroupWave, it falls back when the requested bucket is empty: it retries with one
    /// of the other two types picked at random and recurses until it finds a non-empty bucket. For
    /// example, an empty HARD bucket for world 3 redirects to NORMAL or CRAZY of world 3.
    /// </summary>
    public GroupWave GetGroupWaveToSpawn(EndlessWaveType ew, int worldMap)
    {
        GroupWave gw = m_NormalWave[worldMap - 1];
        switch (ew)
        {
            case EndlessWaveType.NORMAL:
                gw = m_NormalWave[worldMap - 1];
                break;
            case EndlessWaveType.HARD:
                gw = m_HardWave[worldMap - 1];
                break;
            case EndlessWaveType.CRAZY:
                gw = m_CrazyWave[worldMap - 1];
                break;
        }

        if (gw.Count > 0)
        {
            return gw;
        }

        List<EndlessWaveType> types = new List<EndlessWaveType>();
        types.Add(EndlessWaveType.NORMAL);
        types.Add(EndlessWaveType.HARD);
        types.Add(EndlessWaveType.CRAZY);

        types.Remove(ew);

        return GetGroupWaveToSpawn(types[UnityEngine.Random.Range(0, types.Count)], worldMap);
    }

    private void OnSpawningWave()
    {
        if (IsBossFighting)
        {
            return;
        }

        // m_EndlessWaves.Count doubles as the index of the next difficulty entry, so the loop
        // spawns one wave for each entry not yet spawned.
        while (m_EndlessWaves.Count < m_DifficultPointList.Count)
        {
            int type = m_DifficultPointList[m_EndlessWaves.Count] - 1;
            SpawnNextWave((EndlessWaveType)type, m_CurrentWorld);
        }
    }

    /// <summary>
    /// Places a random prefab of the type at m_NextSpawnPointY, configures each child Spawner and
    /// moves m_NextSpawnPointY to the highest child, so the following wave starts where this one
    /// ends.
    /// </summary>
    public void SpawnNextWave(EndlessWaveType ewt,int worldMap)
    {
        Transform trans = GameManager.Instance.m_MapGroup.transform;
        GameObject wavePrefab = GetRandomWavePrefabByType(ewt, worldMap);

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
            if (m_CurrentInwaveEnemyNames.Contains(enemyName) == false)
            {
                m_CurrentInwaveEnemyNames.Add(enemyName);
            }

            // The world's entry has already been raised by IncreaseWorldLevel for this visit.
            int level = GetWorldLevel(m_CurrentWorld);
            spawner.m_Level = level;


            // Only ORBIT and STRAIGHT spawners receive the extra m_OffsetAmount units.
            if (spawner.m_SpawnerType == SpawnerType.ORBIT ||
                spawner.m_SpawnerType == SpawnerType.STRAIGHT)
            {
                spawner.m_Amount += m_OffsetAmount;
            }

            GameManager.Instance.InitBulletByEnemyID(spawner.m_ID, 10);

            // tf.position is the world position after the prefab was moved to m_NextSpawnPointY.
            if (tf.position.y > newNextPointY)
            {
                newNextPointY = tf.position.y;
            }
        }

        m_NextSpawnPointY = newNextPointY;
        EndlessWave endlessWave = mapObject.GetComponent<EndlessWave>();
        m_EndlessWaves.Add(endlessWave);
    }

    /// <summary>
    /// Draws a boss from the unlocked worlds without repeating one; once all have been used, it
    /// picks any entry of m_BossWavePrefab. The boss wave sits 5 units above the camera rather than
    /// at m_NextSpawnPointY.
    /// </summary>
    public void SpawnBossWave()
    {
        Transform trans = GameManager.Instance.m_MapGroup.transform;
        GameObject bossWavePrefab = null;

        if (m_AvailableBoss.Count > 0)
        {
            int roll = UnityEngine.Random.Range(0, m_AvailableBoss.Count);
            int worldId = m_AvailableBoss[roll];

            m_AvailableBoss.RemoveAt(roll);
            bossWavePrefab = m_BossWavePrefab[worldId - 1];
        }
        else
        {
            bossWavePrefab = m_BossWavePrefab[UnityEngine.Random.Range(0, m_BossWavePrefab.Length)];

        }
        GameObject mapObject = GameObject.Instantiate(bossWavePrefab, Vector3.zero, Quaternion.identity, trans);
        mapObject.transform.localScale = new Vector3(1f, 1f, 1f);
        mapObject.transform.position = new Vector3(0f, m_CameraTransform.position.y + 5, 0);

        float newSpawnPointY = 0f;
        foreach (Transform tf in mapObject.transform)
        {
            Spawner spawner = tf.GetComponent<Spawner>();
            if (spawner == null)
            {
                continue;
            }
            // If reading the spawned object's name fails, the prefab name is logged and the
            // spawner is still configured.
            try
            {
                string enemyName = spawner.m_SpawnerObject.name;
                if (m_CurrentInwaveEnemyNames.Contains(enemyName) == false)
                {
                    m_CurrentInwaveEnemyNames.Add(enemyName);
                }
            }
            catch(System.Exception)
            {
                Debug.Log("Wave Prefab " + bossWavePrefab.name);
            }

            // The boss level is half the NORMAL map count, capped at 15; after 6 maps, for
            // example, the boss spawners get level 3.
            int mapAmount = m_TotalGenerateMap / 2;
            if (mapAmount > 15)
            {
                mapAmount = 15;
            }
            spawner.m_Level = mapAmount;

            GameManager.Instance.InitBulletByEnemyID(spawner.m_ID, 10);
            if (tf.position.y > newSpawnPointY)
            {
                newSpawnPointY = tf.position.y;
            }
        }

        EndlessWave endlessWave = mapObject.GetComponent<EndlessWave>();
        m_EndlessWaves.Add(endlessWave);
    }

    public GameObject GetRandomWavePrefabByType(EndlessWaveType ewt, int worldMap)
    {
        GroupWave gw = GetGroupWaveToSpawn(ewt, worldMap);
        // The integer Range excludes its upper bound, so idx runs from 0 to Count minus 1.
        int idx = UnityEngine.Random.Range(0, gw.Count);
        EndlessWave ew = gw.GetWave(idx);

        if (ew != null)
        {
            return ew.gameObject;
        }

        return null;

    }

    /// <summary>
    /// Called from Update once the field is clear. A NORMAL turn wraps world 8 back to 1, stores
    /// the old enemy names, resets the spawn height, rerolls the difficulty list, raises the
    /// world's level by 5 and starts the background coroutine, and the same Update then spawns the
    /// waves.
    /// </summary>
    public void PrepareNextWave()
    {
        JudgeNextTurnType();

        if (m_NextTurnType == EndlessTurn.BOSS)
        {
            IsBossReady = false;
            IsBossFighting = true;
            SpawnBossWave();
        }
        else if(m_NextTurnType == EndlessTurn.NORMAL)
        {
            m_PreviousWorld = m_CurrentWorld;
            m_CurrentWorld++;
            if(m_CurrentWorld == 9)
            {
                m_CurrentWorld = 1;
            }

            GameManager.Instance.CloudOut();

            ClearPreviousWaves();

            // Must be reset before OnSpawningWave runs, so the new map begins above the camera and
            // not above the old waves.
            m_NextSpawnPointY = m_CameraTransform.position.y + 10f;

            CalculateDifficultPoints(m_DifficultPoint);
            m_DifficultPoint++;
            if(m_DifficultPoint > m_MaxDifficultPoint)
            {
                m_DifficultPoint = m_MaxDifficultPoint;
            }

            m_TotalGenerateMap++;

            IsBossFighting = false;

            IncreaseWorldLevel(m_CurrentWorld);

            StartCoroutine(OnWaitingChangeMap());
        }

        m_CurrentTurnType = m_NextTurnType;
        // The offset is the map count minus one, clamped to 0..5: map 1 adds 0, map 3 adds 2, and
        // map 6 and later add 5.
        m_OffsetAmount = Mathf.Clamp(m_TotalGenerateMap - 1, 0, 5);
    }

    /// <summary>
    /// Only NORMAL turns raise m_TotalGenerateMap, so at a count of 2 the first call gives BOSS,
    /// and the next call sees the BOSS turn and gives NORMAL, raising the count to 3. The sequence
    /// runs maps 1 and 2, boss, maps 3 and 4, boss, and so on.
    /// </summary>
    private void JudgeNextTurnType()
    {
        if (m_TotalGenerateMap > 0 && m_TotalGenerateMap % 2 == 0)
        {
            if (m_CurrentTurnType == EndlessTurn.NORMAL)
            {
                m_NextTurnType = EndlessTurn.BOSS;
            }
            else
            {
                m_NextTurnType = EndlessTurn.NORMAL;
            }
        }
        else
        {
            m_NextTurnType = EndlessTurn.NORMAL;
        }
    }

    private void RemoveUnusedPool()
    {
        for (int i = 0; i < m_PreviousInwaveEnemyNames.Count; i++)
        {
            string enemyName = m_PreviousInwaveEnemyNames[i];
            SpriteManager.Instance.ReleasePools(enemyName);
        }
    }

    /// <summary>
    /// Puts 1 in each of six slots, then walks the slots round-robin adding points until the total
    /// is spent, then shuffles them. Because the integer Random.Range excludes its upper bound, a
    /// slot at 1 draws Range(1,2) and a slot at 2 draws Range(1,1), both giving 1, and slots at 3
    /// are skipped. For example, a total of 8 leaves 2 after the first pass, so slots 0 and 1
    /// become 2, giving [2,2,1,1,1,1] before the shuffle. Totals stay between 6 and 18, which is
    /// what six slots of 1 to 3 can hold.
    /// </summary>
    public void CalculateDifficultPoints(int totalDifficultPoint)
    {
        int minValue = 1;
        int maxValue = 3;
        int listLen = 6; //Max Objects

        int remainding = totalDifficultPoint;
        m_DifficultPointList.Clear();
        for (int i = 0; i < listLen; i++)
        {
            m_DifficultPointList.Add(minValue);
            remainding -= minValue;
        }

        int idx = 0;
        
        while (remainding > 0)
        {
            int currentPoint = m_DifficultPointList[idx];
            int availablePoint = maxValue - currentPoint;
            if (availablePoint > 0)
            {
                int addPoint = UnityEngine.Random.Range(minValue, availablePoint);
                currentPoint += addPoint;
                m_DifficultPointList[idx] = currentPoint;

                remainding -= addPoint;
            }

            idx += 1;
            if (idx >= m_DifficultPointList.Count)
            {
                idx = 0;
            }
        }

        Utilss.Shuffle<int>(m_DifficultPointList);
    }

    /// <summary>
    /// Reloads the new world's background each frame until its texture is present. After 2 seconds
    /// it releases the previous map's enemy pools, and after one more second it unloads the
    /// previous world's background and then switches the environment.
    /// </summary>
    private IEnumerator OnWaitingChangeMap()
    {
        Material mt = SpineTextureManager.Instance.GetBackgroundMaterial(m_CurrentWorld);
        while (mt.mainTexture == null)
        {
            SpineTextureManager.Instance.LoadBackgroundMaterialByName(m_CurrentWorld);
            yield return Yielders.EndOfFrame;
        }

        yield return Yielders.Get(2f);

        RemoveUnusedPool();

        yield return Yielders.Get(1f);

        if(m_PreviousWorld != -1)
        {
            SpineTextureManager.Instance.UnloadBackgroundMaterialByName(m_PreviousWorld);
        }

        EnviromentController ec = GameManager.Instance.GetEnviromentController();
        ec.SetupWorldMap(m_CurrentWorld);
    }

    /// <summary>
    /// Saves the current enemy names for RemoveUnusedPool, which runs later in OnWaitingChangeMap,
    /// then destroys the tracked EndlessWave components and empties the list so the new map's waves
    /// are counted from zero.
    /// </summary>
    public void ClearPreviousWaves()
    {
        m_PreviousInwaveEnemyNames.Clear();
        for (int i = 0; i < m_CurrentInwaveEnemyNames.Count; i++)
        {
            m_PreviousInwaveEnemyNames.Add(m_CurrentInwaveEnemyNames[i]);
        }

        for (int i = 0; m_EndlessWaves.Count > i; i++)
        {
            Destroy(m_EndlessWaves[i]);
        }
        m_EndlessWaves.Clear();
    }

    /// <summary>
    /// Returns 1 when the table has fewer entries than the world number.
    /// </summary>
    private int GetWorldLevel(int world)
    {
        if(m_CurrentWorldLevel.Count >= world)
        {
            return m_CurrentWorldLevel[world - 1];
        }
        else
        {
            return 1;
        }
    }

    /// <summary>
    /// Each NORMAL visit adds 5: with a profile minimum of 10, world 1 spawns at level 15 on its
    /// first visit and at 20 when the cycle comes back to it.
    /// </summary>
    private void IncreaseWorldLevel(int world)
    {
        int level = GetWorldLevel(world);
        SetWorldLevel(world, level + 5);
    }

    private void SetWorldLevel(int world, int level)
    {
        m_CurrentWorldLevel[world - 1] = level;
    }
}
