/*
 * Runs the endless PvP match loop: on Start it files every wave prefab into per-world normal, hard
 * and crazy groups and flags this player ready, and Update polls until every room member is ready.
 * The master client then builds one shared list of wave IDs with CreateWaveList. It sends the list
 * as JSON under the FIRSTWAVE event and feeds it to PVPPlayerSpawner through AddWaveIDs, while
 * other clients get the same list through OnEventCall. Each frame, once all spawned waves are done
 * and no enemy lives, PrepareNextWave picks a boss or a normal map, and OnSpawningWave
 * instantiates the pending waves stacked upward. Switching maps swaps the background and releases
 * the previous map's enemy pools in a coroutine.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using JetBrains.Annotations;
using UnityEngine;
using LitJson;
using SimpleJSON;

/// <summary>
/// Create map DPP, create enemy DPP of map, create bullet
/// </summary>

public class EndlessPvPSpawner : MonoBehaviour
{
    /// <summary>
    /// Wave prefabs by difficulty; Start numbers them in array order, normal first, then hard, then
    /// crazy, so IDs sent over the network name the same prefabs only if every client holds the
    /// same arrays in the same order.
    /// </summary>
    public GameObject[] m_NormalGroup;
   public GameObject[] m_HardGroup;
    public GameObject[] m_CrazyGroup;



    /// <summary>
    /// Boss waves, picked 1-based by SpawnBossWave; FindWavePrefabById also searches them by the
    /// waveID already set on each prefab, since Start does not number them.
    /// </summary>
    public GameObject[] m_BossWavePrefab;

    /// <summary>
    /// One GroupWave per world map; Start adds eight to each list, and GetGroupWave maps world 1 to
    /// index 0 up to world 8 to index 7.
    /// </summary>
    private List<GroupWave> m_NormalWave = new List<GroupWave>();
    private List<GroupWave> m_HardWave = new List<GroupWave>();
    private List<GroupWave> m_CrazyWave = new List<GroupWave>();

    /// <summary>
    /// Names of enemy objects in the waves spawned so far; ClearPreviousWaves copies them into the
    /// previous list so OnWaitingChangeMap can release their sprite pools after the map changes.
    /// </summary>
    private List<string> m_CurrentInwaveEnemyNames = new List<string>();
    private List<string> m_PreviousInwaveEnemyNames = new List<string>();
    private int m_CurrentWorld = 0;
    private int m_PreviousWorld = -1;



    private int m_MaxDifficultPoint = 18;

    int m_NextBossID = -1;

    /// <summary>
    /// World Y where the next wave is placed; each SpawnNextWave moves it above the wave it just
    /// placed, and PrepareNextWave resets it to 10 above the camera.
    /// </summary>
    private float m_NextSpawnPointY = 8f;

    /// <summary>
    /// While true, OnSpawningWave spawns nothing; set when a boss turn begins and cleared when the
    /// next normal map starts.
    /// </summary>
    bool IsBossFighting = false;
    bool IsBossReady = true;

    private List<int> m_GenerateList = new List<int>();
    /// <summary>
    /// Level per world, eight entries filled by CreateFirstLevel.
    /// </summary>
    private List<int> m_CurrentWorldLevel = new List<int>();
    /// <summary>
    /// IDs of the waves for the current map, taken from PVPPlayerSpawner; m_EndlessWaves grows
    /// until its count equals this list's count.
    /// </summary>
    private List<int> m_GenerateWaveIDs = new List<int>();

    /// <summary>
    /// Number of normal maps started so far; drives the boss rhythm in JudgeNextTurnType, the boss
    /// level and the extra spawner amount.
    /// </summary>
    private int m_TotalGenerateMap = 0;

    /// <summary>
    /// Waves instantiated for the current map, index-aligned with m_GenerateWaveIDs; a null entry
    /// marks an ID with no prefab so the alignment holds.
    /// </summary>
    private List<EndlessWave> m_EndlessWaves = new List<EndlessWave>();

    /// <summary>
    /// Added to the amount of ORBIT and STRAIGHT spawners; PrepareNextWave ends by setting it to
    /// m_TotalGenerateMap - 1 clamped to 0..5.
    /// </summary>
    private int m_OffsetAmount = 0;

    float m_DetectSpawnPoint;
    float m_NextSpawnPointOffsetY;
    Transform m_CameraTransform;

    bool gameStated = false;

    EndlessPvPTurn m_CurrentTurnType;
    EndlessPvPTurn m_NextTurnType;


    PVPPlayerSpawner m_PVPPlayerSpawner;




    /// <summary>
    /// Gate in Update: nothing is spawned until a wave list has arrived, or, on the master client,
    /// until it has built its own.
    /// </summary>
    bool IsReceiverFirstWave = false;


    [SerializeField ]
    GameObject waitingForReady;

    /// <summary>
    /// Photon event handler registered in Start: FIRSTWAVE carries a JSON array of wave IDs that is
    /// queued like the master's own list, and PVP_NEXTWORLD asks this client to build a fresh list
    /// and share it.
    /// </summary>
    private void OnEventCall(byte eventCode, object content, int senderId)
    {
        switch (eventCode)
        {
            case (byte)EVENTCODE.FIRSTWAVE:
                {
                    IsReceiverFirstWave = true;
                    string json = content.ToString();
                    List<int> ids = ConvertStringToList(json);
                    AddWaveIDs(ids);
                }
                break;

            case (byte)EVENTCODE.PVP_WARNING:
                GUIManager.Instance.GetPanelIngame().TurnOnPvPWarning(false);
                break;
            case (byte)EVENTCODE.PVP_NEXTWORLD:
                SendNewWavesToOther();
                break;
        }
    }

    /// <summary>
    /// Marks the local player ready and pushes the player data so other clients can see the flag
    /// that AllGetReady checks.
    /// </summary>
    void SendReady()
    {
        ProfileManager.Instance.playerData.ready = true;
        PhotonNetwork.player.UpdatePlayerData();
    }

    /// <summary>
    /// Master client need to wait other player ready also too
    /// </summary>
    /// <returns></returns>
    bool isAllOpponentsDisconnected = false;
    /// <summary>
    /// Polled by Update every frame until the game starts. Returns false for good once no other
    /// player is left, showing the error popup only the first time; otherwise it needs every player
    /// in the room to report ready, then starts the game and calls PrepareToPlay once, since
    /// gameStated stops further polling.
    /// </summary>
    bool AllGetReady()
    {
        if (isAllOpponentsDisconnected) return false;
        if(!isAllOpponentsDisconnected && PhotonNetwork.otherPlayers.Length == 0)
        {
            ShowPopupError("All oppnents disconnected");
            waitingForReady.SetActive(false);
            isAllOpponentsDisconnected = true;
            return false;
        }

        for(int i = 0; i < PhotonNetwork.playerList.Length; i ++)
        {
            if(!PhotonNetwork.playerList[i].ready())
                return false;
        }

        waitingForReady.SetActive(false);

        gameStated = true;

        PhotonEndlessPvPManager.Instance.isGameStarted = gameStated;

        PrepareToPlay();
        return true;
    }

    public void ShowPopupError(string message)
    {
        PopupMessage popupMessage = GUIManager.Instance.GetUICanvasByID(UIID.MESSAGE) as PopupMessage;
        // Closing the popup ends the match through EndGameDisconnect.
        popupMessage.SetupOKState("Message", message, () =>
        {
            EndGameDisconnect();
        } );
        popupMessage.SetImage(GameManager.Instance.m_ErrorIcon);
        popupMessage.SetTextState(PopupMessage.SpecialOption.ERROR);
        GUIManager.Instance.ShowUIPopup(popupMessage, false);
    }

    /// <summary>
    /// Pays the stake back before leaving: an amount of exactly 100 is returned as gems, any other
    /// amount as gold, then the client disconnects and goes home.
    /// </summary>
    void EndGameDisconnect()
    {
        if(ProfileManager.Instance.playerData.betting_amount == 100)
        {
            ProfileManager.Instance.AddGem(ProfileManager.Instance.playerData.betting_amount, CURRENCY_CHANNEL.PVP, true);
        }
        else
        {
            ProfileManager.Instance.AddGold(ProfileManager.Instance.playerData.betting_amount, CURRENCY_CHANNEL.PVP, true);
        }
        PhotonNetwork.Disconnect();
        GameManager.Instance.OnHome();
    }

    void OnDestroy()
    {
        // Removes the handler added in Start so Photon events stop reaching this destroyed
        // component.
        PhotonNetwork.OnEventCall -= OnEventCall;
    }

    // Use this for initialization
    void Start()
    {

        waitingForReady.SetActive(true);
        m_PVPPlayerSpawner = new PVPPlayerSpawner();

        m_CurrentTurnType = EndlessPvPTurn.NORMAL;
        m_NextTurnType = EndlessPvPTurn.NORMAL;
        PhotonNetwork.OnEventCall += this.OnEventCall;
        gameStated = false;
        SendReady();

        // Eight groups per difficulty, one per world map; they must exist before AddWave below
        // indexes into them.
        for (int i = 0; i < 8; i++)
        {
            GroupWave normalGroup = new GroupWave();
            GroupWave hardGroup = new GroupWave();
            GroupWave crazyGroup = new GroupWave();
            m_NormalWave.Add(normalGroup);
            m_HardWave.Add(hardGroup);
            m_CrazyWave.Add(crazyGroup);
        }

        int level = ProfileManager.Instance.GetMyProfile().GetLevelPass();
        int currentPassedWorld = ProfileManager.Instance.GetMyProfile().GetCurrentPassedWorld();
        m_CurrentWorld = 0;
        int currentID = 0;
        // currentID runs on across the three arrays, e.g. four normal and three hard prefabs get
        // IDs 0-3 and 4-6; the ID is written onto the prefab's own component.
        for (int i = 0; i < m_NormalGroup.Length; i++)
        {
            GameObject prefab = m_NormalGroup[i];
            EndlessWave newWave = prefab.GetComponent<EndlessWave>();
            newWave.waveID = currentID;
            currentID++;
            AddWave(newWave, EndlessPvPWaveType.NORMAL);
          
        }


        for (int i = 0; i < m_HardGroup.Length; i++)
        {
            GameObject prefab = m_HardGroup[i];
            EndlessWave newWave = prefab.GetComponent<EndlessWave>();
            newWave.waveID = currentID;
            currentID++;
            AddWave(newWave, EndlessPvPWaveType.HARD);

        }

        for (int i = 0; i < m_CrazyGroup.Length; i++)
        {
            GameObject prefab = m_CrazyGroup[i];
            EndlessWave newWave = prefab.GetComponent<EndlessWave>();
            newWave.waveID = currentID;
            currentID++;
            AddWave(newWave, EndlessPvPWaveType.CRAZY);

        }

        m_CameraTransform = GameManager.Instance.GetMainCamera().transform;
        GameManager.Instance.m_EndlessPvPSpawner = this;

        // Every world starts at level 5.
        CreateFirstLevel(5);
    }

    private void PrepareToPlay()
    {
        // Only the master builds the shared list; it marks itself as received because its
        // FIRSTWAVE event goes to the other players only.
        if(PhotonNetwork.player.IsMasterClient)
        {
            IsReceiverFirstWave = true;
            List<int> ids = CreateWaveList();
            string data = ConvertListToString(ids);
            SendMessageToOtherPlayers((int)EVENTCODE.FIRSTWAVE, data);
            AddWaveIDs(ids);
        }
    }

    private void CreateFirstLevel(int startLevel)
    {
        m_CurrentWorldLevel.Clear();
        for (int i = 0; i < 8; i++)
        {
            m_CurrentWorldLevel.Add(startLevel);
        }
    }

    /// <summary>
    /// Reached when another client raises PVP_NEXTWORLD: this client builds the next list, sends it
    /// back under FIRSTWAVE and queues it locally, so both sides hold the same IDs.
    /// </summary>
    private void SendNewWavesToOther()
    {
        List<int> list = CreateWaveList();
        string json = ConvertListToString(list);
        SendMessageToOtherPlayers((int)EVENTCODE.FIRSTWAVE, json);
        AddWaveIDs(list);
    }

    /// <summary>
    /// The first ten IDs of the list are queued as bosses, every later one as a wave.
    /// </summary>
    private void AddWaveIDs(List<int> list)
    {
        for (int i = 0; i < list.Count; i++)
        {
            int id = list[i];
            if (i < 10)
            {
                m_PVPPlayerSpawner.AddBoss(id);
            }
            else
            {
                m_PVPPlayerSpawner.AddWave(id);
            }
        }
    }

    /// <summary>
    /// Reads the world from the prefab name, case-insensitively: each W1 to W8 check overrides the
    /// one before, so a name holding both W2 and W5 lands in world 5 and a name with none lands in
    /// world 1. The world is stored on the wave, and the wave is filed in the matching group.
    /// </summary>
    public void AddWave(EndlessWave ew,EndlessPvPWaveType ewt)
    {
        int worldMap = 1;

        string name = ew.name;
        if (name.ToUpper().Contains("W1"))
        {
            worldMap = 1;
        }

        if (name.ToUpper().Contains("W2"))
        {
            worldMap = 2;
        }

        if (name.ToUpper().Contains("W3"))
        {
            worldMap = 3;
        }

        if (name.ToUpper().Contains("W4"))
        {
            worldMap = 4;
        }

        if (name.ToUpper().Contains("W5"))
        {
            worldMap = 5;
        }

        if (name.ToUpper().Contains("W6"))
        {
            worldMap = 6;
        }

        if (name.ToUpper().Contains("W7"))
        {
            worldMap = 7;
        }

        if (name.ToUpper().Contains("W8"))
        {
            worldMap = 8;
        }

        ew.worldMapID = worldMap;
        GroupWave group = GetGroupWave(ewt, worldMap);
        group.AddWave(ew);
    }

    public GroupWave GetGroupWave(EndlessPvPWaveType ew,int worldMap)
    {
        switch (ew)
        {
            case EndlessPvPWaveType.NORMAL:
                return m_NormalWave[worldMap-1];
            case EndlessPvPWaveType.HARD:
                return m_HardWave[worldMap - 1];
            case EndlessPvPWaveType.CRAZY:
                return m_CrazyWave[ worldMap - 1];

        }

        return null;
    }

    /// <summary>
    /// Same lookup as GetGroupWave, but an empty group is replaced by one of the other two
    /// difficulties of the same world, chosen at random and checked again.
    /// </summary>
    public GroupWave GetGroupWaveToSpawn(EndlessPvPWaveType ew, int worldMap)
    {
        GroupWave group = m_NormalWave[worldMap - 1];
        switch (ew)
        {
            case EndlessPvPWaveType.NORMAL:
                group = m_NormalWave[worldMap - 1];
                break;
            case EndlessPvPWaveType.HARD:
                group = m_HardWave[worldMap - 1];
                break;
            case EndlessPvPWaveType.CRAZY:
                group = m_CrazyWave[worldMap - 1];
                break;
        }

        if(group.Count > 0)
        {
            return group;
        }

        List<EndlessPvPWaveType> possibleTypes = new List<EndlessPvPWaveType>();
        possibleTypes.Add(EndlessPvPWaveType.NORMAL);
        possibleTypes.Add(EndlessPvPWaveType.HARD);
        possibleTypes.Add(EndlessPvPWaveType.CRAZY);

        possibleTypes.Remove(ew);

        return GetGroupWaveToSpawn(possibleTypes[UnityEngine.Random.Range(0, possibleTypes.Count)], worldMap);
    }

    // Update is called once per frame
    void Update()
    {
        if (!gameStated)
        {
            // AllGetReady starts the game itself when it returns true, so play goes on in this
            // same frame.
            if (!AllGetReady()) return;
        }

        if (!IsReceiverFirstWave)
        {
            return;
        }
        // True when every spawned wave reports its spawning done; null entries for missing prefabs
        // are ignored. With no waves yet, as right after the start, it stays true, which lets the
        // first PrepareNextWave run.
        bool isAllWaveDied = true;
        for (int i = 0; i < m_EndlessWaves.Count; i++)
        {
            EndlessWave ew = m_EndlessWaves[i];
            if (ew == null)
                continue;
            if (!ew.IsSpawnDone())
            {
                isAllWaveDied = false;
            }

        }



        if (isAllWaveDied && !IngameEntityManager.Instance.HasAnyEnemyLive())
        {
            PrepareNextWave();
        }

        // Runs every frame, so IDs queued by PrepareNextWave are instantiated in the same frame.
        OnSpawningWave();

    }

    void OnSpawningWave()
    {
        if (IsBossFighting)
            return;

        // m_EndlessWaves.Count doubles as the index of the next ID, since SpawnNextWave adds
        // exactly one entry per call, null when no prefab matches.
        while (m_EndlessWaves.Count < m_GenerateWaveIDs.Count)
        {

            int waveID = m_GenerateWaveIDs[m_EndlessWaves.Count];


            SpawnNextWave(waveID);
        }

    }

    public void SpawnNextWave(int waveId)
    {
        Transform mapTransform = GameManager.Instance.m_MapGroup.transform;
        GameObject prefab = FindWavePrefabById(waveId);
        if (prefab == null)
        {
            m_EndlessWaves.Add(null);
            return;
        }

        GameObject newWave = Instantiate(prefab, Vector3.zero, Quaternion.identity, mapTransform);
        newWave.transform.localScale = new Vector3(1, 1, 1);
        // Placed at the stacking point; children keep their local offsets, so the wave extends
        // from there.
        newWave.transform.position = new Vector3(0, m_NextSpawnPointY, 0);
        float maxY = 0;
        foreach (Transform child in newWave.transform)
        {
            Spawner spawner = child.GetComponent<Spawner>();
            if (spawner == null)
            {
                continue;
            }
            string sName = spawner.m_SpawnerObject.name;
            if (!m_CurrentInwaveEnemyNames.Contains(sName))
            {
                m_CurrentInwaveEnemyNames.Add(sName);
            }

            // Every spawner gets the current world's level, and ORBIT and STRAIGHT spawners get
            // m_OffsetAmount more objects.
            int level = GetWorldLevel(m_CurrentWorld);
            spawner.m_Level = level;

            if (spawner.m_SpawnerType == SpawnerType.ORBIT ||
                spawner.m_SpawnerType == SpawnerType.STRAIGHT)
            {
                spawner.m_Amount += m_OffsetAmount;
            }
            GameManager.Instance.InitBulletByEnemyID(spawner.m_ID, 10);

            if (child.position.y > maxY)
                maxY = child.position.y;
        }

        // The next wave starts 3 above this wave's highest spawner: placed at 10 with the top
        // child at 14, the next wave goes to 17. maxY starts at 0, so a wave lying wholly below
        // zero sets it to 3.
        m_NextSpawnPointY = maxY + 3;

        EndlessWave ew = newWave.GetComponent<EndlessWave>();

        m_EndlessWaves.Add(ew);

    }

    /// <summary>
    /// Linear search through normal, hard, crazy, then boss prefabs; the first prefab with the ID
    /// wins, and null means none has it.
    /// </summary>
    GameObject FindWavePrefabById(int id)
    {
        for(int i = 0; i < m_NormalGroup.Length; i ++)
        {
            if(m_NormalGroup[i].GetComponent<EndlessWave>().waveID == id)
            {
                return m_NormalGroup[i];
            }
        }

        for (int i = 0; i < m_HardGroup.Length; i++)
        {
            if (m_HardGroup[i].GetComponent<EndlessWave>().waveID == id)
            {
                return m_HardGroup[i];
            }
        }

        for (int i = 0; i < m_CrazyGroup.Length; i++)
        {
            if (m_CrazyGroup[i].GetComponent<EndlessWave>().waveID == id)
            {
                return m_CrazyGroup[i];
            }
        }

        for(int i = 0; i < m_BossWavePrefab.Length; i++)
        {
            if (m_BossWavePrefab[i].GetComponent<EndlessWave>().waveID == id)
            {
                return m_BossWavePrefab[i];
            }
        }

        return null;
    }

    /// <summary>
    /// This will send some information to other side and make them be ready for new race
    /// </summary>
    public void SendNextWorld()
    {
        // Sent reliably to the other players only; the string payload is not read by OnEventCall,
        // which acts on the event code alone.
        RaiseEventOptions options = new RaiseEventOptions();
        options.Receivers = ReceiverGroup.Others;
        PhotonNetwork.RaiseEvent((byte)EVENTCODE.PVP_NEXTWORLD, "SendNextWorld", true, options);
    }

    /// <summary>
    /// Builds the list exchanged between players: worlds 1 to 8 shuffled, four random values from 1
    /// to 6 (Random.Range excludes 7), then 120 wave IDs, 132 entries in all.
    /// </summary>
    public List<int> CreateWaveList()
    {
        List<int> list = new List<int>();
        List<int> bossList = new List<int>();
        for (int i = 1; i <= 8; i++)
        {
            list.Add(i);
        }
        Utilss.Shuffle(list);

        for (int j = 0; j < 4; j++)
        {
            list.Add(UnityEngine.Random.Range(1, 7));
        }

        int currentWorld = 1;
        int loopCompletedCount = 0;

        string random = string.Empty;

        // Each ID comes from a random difficulty of currentWorld; the world advances every six IDs
        // and wraps after 8, so the first six come from world 1 and the next six from world 2, and
        // the 120 cover worlds 1-8 twice, then 1-4.
        for (int i = 0; i < 120; i++)
        {
            EndlessPvPWaveType waveType = (EndlessPvPWaveType)UnityEngine.Random.Range(0, 3);
            GameObject prefab = GetRandomWavePrefabByType(waveType,currentWorld);
            EndlessWave ew = prefab.GetComponent<EndlessWave>();

            list.Add(ew.waveID);

            loopCompletedCount++;

            random +=  ew.waveID + " " ;

            if (loopCompletedCount ==   6)
            {
                loopCompletedCount = 0;
                currentWorld++;

                if (currentWorld > 8)
                    currentWorld = 1;
            }
        }

        return list;
    }

    /// <summary>
    /// Serialises the IDs as a JSON array through LitJson, e.g. [3,1,7]; ConvertStringToList reads
    /// that back with SimpleJSON.
    /// </summary>
    string ConvertListToString(List<int> list)
    {
          JsonData itemData = new JsonData();
        for (int i = 0; i < list.Count; i++)
        {
            itemData.Add(list[i]);
        }

        string json = itemData.ToJson();
        return json;
    }

    List<int> ConvertStringToList(string json)
    {
        JSONNode root = JSONNode.Parse(json);
        List <int> ids = new List<int>();
        for (int i = 0; i < root.Count; i++)
        {
            int id;
            // An entry that does not parse as an integer is added as 0, since TryParse sets its
            // output to 0 on failure.
            int.TryParse(root[i], out id);
            ids.Add(id);
        }

        return ids;
    }

    /// <summary>
    /// Spawn boss here
    /// </summary>
    /// <param name="id"></param>
    public void SpawnBossWave(int id)
    {
        Transform mapTransform = GameManager.Instance.m_MapGroup.transform;
       GameObject prefab = null;
        // id is 1-based: 1 selects the first boss prefab, and anything outside 1 to the array
        // length spawns nothing.
        if (id < 1 || id > m_BossWavePrefab.Length)
            return;
      prefab = m_BossWavePrefab[id-1];
        if (prefab == null)
            return;

        GameObject newWave = Instantiate(prefab, Vector3.zero, Quaternion.identity, mapTransform);
        newWave.transform.localScale = new Vector3(1, 1, 1);
        // Boss waves appear 5 above the camera rather than at the stacking point.
        newWave.transform.position = new Vector3(0, m_CameraTransform.position.y + 5, 0);
        float maxY = 0;
        foreach (Transform child in newWave.transform)
        {
            Spawner spawner = child.GetComponent<Spawner>();
            if (spawner == null)
            {
                continue;
            }
            string sName = spawner.m_SpawnerObject.name;
            if (!m_CurrentInwaveEnemyNames.Contains(sName))
            {
                m_CurrentInwaveEnemyNames.Add(sName);
            }

            // Boss level is half the normal maps started, rounded down: after 4 maps it is 2.
            int countTime = m_TotalGenerateMap >> 1;
            spawner.m_Level = countTime;
            GameManager.Instance.InitBulletByEnemyID(spawner.m_ID, 10);

            if (child.position.y > maxY)
                maxY = child.position.y;
        }

        EndlessWave ew = newWave.GetComponent<EndlessWave>();

        m_EndlessWaves.Add(ew);
    }


    /// <summary>
    /// Picks a random wave from the world's group of that difficulty, or of a fallback difficulty
    /// when that group is empty.
    /// </summary>
    public GameObject GetRandomWavePrefabByType(EndlessPvPWaveType ewt, int worldMap)
    {
        GroupWave group = GetGroupWaveToSpawn(ewt, worldMap);
        int rand = UnityEngine.Random.Range(0, group.Count);
        EndlessWave ew = group.GetWave(rand);
        if (ew != null)
        {
            return ew.gameObject;
        }
        return null;
    }

    /// <summary>
    /// Called by Update when the current map is cleared. A boss turn blocks normal spawning and
    /// spawns one boss wave; a normal turn clears the old waves, takes the next IDs from
    /// PVPPlayerSpawner, switches world and starts the background change.
    /// </summary>
    public void PrepareNextWave()
    {
        JudgeNextTurnType();
     
        if (m_NextTurnType == EndlessPvPTurn.BOSS )
        {
            IsBossReady = false;

            IsBossFighting = true;

            int bossId = m_PVPPlayerSpawner.GetBossToGenerate();
            SpawnBossWave(bossId);

        }
        else if (m_NextTurnType == EndlessPvPTurn.NORMAL)
        {


            m_PreviousWorld = m_CurrentWorld;
            ClearPreviousWaves();



            IncreaseWorldLevel(m_PreviousWorld);



            m_GenerateWaveIDs = m_PVPPlayerSpawner.GetWavesToGenerate();

            // When the queue is used up, this client builds a new list, queues it and sends it to
            // the others, then reads the queue again.
            if(m_GenerateWaveIDs == null)
            {
                List<int> nMap = CreateWaveList();
                AddWaveIDs(nMap);
                SendMessageToOtherPlayers((int)EVENTCODE.FIRSTWAVE, ConvertListToString(nMap));
                m_GenerateWaveIDs = m_PVPPlayerSpawner.GetWavesToGenerate();
            }

            string k = string.Empty;
            for (int i = 0; i < m_GenerateWaveIDs.Count; i++)
            {
                k += m_GenerateWaveIDs[i] + " ";
            }

            // The map's world is the world of its first wave's prefab, or 1 when no prefab has
            // that ID.
            m_CurrentWorld = GetWorldByWaveID(m_GenerateWaveIDs[0]); 



            GameManager.Instance.CloudOut();

            // New waves start 10 above the camera, ahead of the view.
            m_NextSpawnPointY = m_CameraTransform.position.y + 10;

            m_OffsetAmount--;
            if (m_OffsetAmount < -4)
                m_OffsetAmount = -4;

            m_TotalGenerateMap++;

            IsBossFighting = false;

            StartCoroutine(OnWaitingChangeMap());

        }




        m_NextSpawnPointOffsetY -= 0.5f;
        if (m_NextSpawnPointOffsetY < -2)
            m_NextSpawnPointOffsetY = -2;

        m_CurrentTurnType = m_NextTurnType;
        // m_OffsetAmount becomes maps started minus one, clamped to 0..5: after the third normal
        // map it is 2.
        m_OffsetAmount = Mathf.Clamp(m_TotalGenerateMap - 1, 0, 5);

    }

    /// <summary>
    /// On even, non-zero counts this toggles between NORMAL and BOSS, otherwise it picks NORMAL. As
    /// a boss turn does not raise m_TotalGenerateMap, the count stays even and the next call flips
    /// back to NORMAL, giving normal, normal, boss, normal, normal, boss.
    /// </summary>
    void JudgeNextTurnType()
    {
        if (m_TotalGenerateMap > 0 && m_TotalGenerateMap % 2 == 0)
        {
            if (m_CurrentTurnType == EndlessPvPTurn.NORMAL)
            {
                m_NextTurnType = EndlessPvPTurn.BOSS;
            }
            else
            {
                m_NextTurnType = EndlessPvPTurn.NORMAL;
            }
        }
        else
        {
            m_NextTurnType = EndlessPvPTurn.NORMAL;
        }
    }

    /// <summary>
    /// Releases the sprite pools of the enemies named in m_PreviousInwaveEnemyNames.
    /// </summary>
    void RemoveUnusedPool()
    {
        for(int i =0; i < m_PreviousInwaveEnemyNames.Count; i ++)
        {
            string name = m_PreviousInwaveEnemyNames[i];
            SpriteManager.Instance.ReleasePools(name);
        }


    }

    #region generator

    /// <summary>
    /// Gives each of six entries in m_GenerateWaveIDs a starting value of 1 and takes those points
    /// from the total. It then walks the entries adding random amounts while points remain, and
    /// shuffles the result.
    /// </summary>
    public void CalculateDifficultPoints(int totalDifficultPoint)
    {
		int min = 1;
		int max = 3;
		int waveAmount = 6;
        int tDP = totalDifficultPoint;


        m_GenerateWaveIDs.Clear();
		for(int i = 0 ; i < waveAmount; i ++)
		{
			m_GenerateWaveIDs.Add(min);
			tDP -= min;
		}


        int point = 0;
        while (tDP > 0)
        {
            int waveDifficulty = m_GenerateWaveIDs[point];
            int dif = max - waveDifficulty;

            if (dif > 0)
            {
                int rand = UnityEngine.Random.Range(min, dif);
                waveDifficulty += rand;
                m_GenerateWaveIDs[point] = waveDifficulty;

                tDP -= rand;
            }
            point++;

        }

        Utilss.Shuffle(m_GenerateWaveIDs);

    }



    /// <summary>
    /// Runs after a normal map starts. It requests the new world's background each frame until its
    /// material has a texture, waits 2 seconds, then releases the previous enemies' pools. After 1
    /// more second it unloads the previous world's background unless m_PreviousWorld is -1, then
    /// has the environment build the new world map.
    /// </summary>
    IEnumerator OnWaitingChangeMap()
    {
        Material mt = SpineTextureManager.Instance.GetBackgroundMaterial(m_CurrentWorld);

        while (mt.mainTexture == null)
        {
            SpineTextureManager.Instance.LoadBackgroundMaterialByName(m_CurrentWorld);

            yield return Yielders.EndOfFrame;
        }
        yield return Yielders.Get(2);
        
        RemoveUnusedPool();
        
        yield return Yielders.Get(1);
        if (m_PreviousWorld != -1)
        {
            SpineTextureManager.Instance.UnloadBackgroundMaterialByName(m_PreviousWorld);
        }

        EnviromentController ec = GameManager.Instance.GetEnviromentController();
        ec.SetupWorldMap(m_CurrentWorld);
    }


    int GetWorldLevel(int world)
    {
        if (m_CurrentWorldLevel.Count >= world)
        {
            return m_CurrentWorldLevel[m_CurrentWorldLevel.Count - 1];
        }
        return 1;
    }

    void IncreaseWorldLevel(int world)
    {
        int level = GetWorldLevel(world);

        SetWorldLevel(world, level + 5);
    }

    void SetWorldLevel(int world, int level)
    {
        int index = Mathf.Clamp(world - 1, 0, m_CurrentWorldLevel.Count);
        m_CurrentWorldLevel[index] = level;
    }


    /// <summary>
    /// Keeps the names of this map's enemies for the later pool release, then empties the list of
    /// spawned waves so indexing restarts at 0 for the next map.
    /// </summary>
    public void ClearPreviousWaves()
    {
        m_PreviousInwaveEnemyNames.Clear();
        for(int i =0; i < m_CurrentInwaveEnemyNames.Count; i ++)
        {
            m_PreviousInwaveEnemyNames.Add(m_CurrentInwaveEnemyNames[i]);
        }

        for (int i = 0; m_EndlessWaves.Count > i; i++)
        {

            GameObject.Destroy(m_EndlessWaves[i]);
        }

        m_EndlessWaves.Clear();
    }

    int GetWorldByWaveID(int id)
    {
        GameObject prefab = FindWavePrefabById(id);
        if(prefab != null)
        {
            return prefab.GetComponent<EndlessWave>().worldMapID;
        }
        return 1;
    }




    #endregion


    #region Network

    /// <summary>
    /// Sends to the other players only, through the project's Photon manager.
    /// </summary>
    void SendMessageToOtherPlayers(int code, string data)
    {
        PhotonNetworkManager.Instance.RaiseEvent((byte)code, data, ReceiverGroup.Others);
    }

    /// <summary>
    /// Stores a freshly built wave list and a lock entry in the room's custom properties, which
    /// Photon shares with everyone in the room.
    /// </summary>
    void PushData()
    {
        ExitGames.Client.Photon.Hashtable p = new ExitGames.Client.Photon.Hashtable();
        List<int> nMap = CreateWaveList();
        p.Add("WaveIDs", ConvertListToString(nMap));
        p.Add("LockerID", "1"); // your global lock ID
        PhotonNetwork.room.SetCustomProperties(p);


    }

    void PullData()
    {
        ExitGames.Client.Photon.Hashtable p = PhotonNetwork.room.CustomProperties;
    }
    #endregion

    void OnGUI()
    {
    }

}
