using System;
using System.Collections;
using System.Collections.Generic;
using Defender;
using Facebook.MiniJSON;
using Facebook.Unity;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

// Starts the game and runs each match: scene changes, the game data, settings, the state of the
// match (pause, win, loss, score, time), drops, and the references that scene objects register.
// It lives in the loading scene and is kept across scenes.
public class GameManager : MonoBehaviour
{
    private static GameManager m_Instance;

    public static GameManager Instance
    {
        get
        {
            return m_Instance;
        }
    }

    // Set by the loading scene.
    public AnalyticsManager m_AnalyticsManager;
    public AppsFlyerManager m_AppsFlyerManager;
    public Sprite m_GoldIcon;
    public Sprite m_GemIcon;
    public Sprite m_StarIcon;
    public Sprite m_LifeIcon;
    public Sprite m_ErrorIcon;
    // Where currency rewards fly to; the main menu HUD replaces them with its own icons.
    public Transform m_GoldPos;
    public Transform m_GemPos;
    public Transform m_StarPos;

    // Registered at run time by the objects of the play scenes.
    [NonSerialized] public Player m_Player;
    [NonSerialized] public CameraController m_CameraController;
    [NonSerialized] public HpBarManager m_HpBarManager;
    [NonSerialized] public MapGroup m_MapGroup;
    [NonSerialized] public EndlessSpawner m_EndlessSpawner;
    [NonSerialized] public EndlessSpawnerEditor m_EndlessSpawnerEditor;
    [NonSerialized] public EndlessPvPSpawner m_EndlessPvPSpawner;
    [NonSerialized] public BossInfor m_bossInfor;
    [NonSerialized] public PvPNextMatch pvpNextMatch;
    [NonSerialized] public GameData m_GameData;

    public bool isPlayingBossEvent;
    // Boss event points: the saved total, and what the current match has added so far.
    public float m_bossEventPoint;
    public float m_bossEventPointTemp;
    // The time read by the daily checks (LoadTimeCurrent).
    public DateTime dCurrent;

    // There is no debug, cheat or test build here.
    private bool m_IsDebugMode = false;
    private bool m_IsGodMode = false;
    private bool m_IsImmortal = false;
    private bool m_IsTestDevice = false;

    private const string KEY_SOUND = "key_sound";
    private const string KEY_MUSIC = "key_music";
    private const string KEY_VIBRATE = "key_vibrate";
    private const string KEY_LANGUAGE = "key_language";
    private const string KEY_BOSS_EVENT_POINT = "BossEventPoint";
    private const float SLOW_TIME_SCALE = 0.2f;
    private const float RESULT_DELAY = 3f;
    private const float MAGNET_SPEED = 15f;
    private const int HP_BAR_AMOUNT = 20;

    private string m_SceneName = string.Empty;
    private EnviromentController m_EnviromentController;

    private bool m_IsGameStarted;
    private bool m_IsPaused;
    private bool m_IsWon;
    private bool m_IsLoss;
    private bool m_IsPreLose;
    private double m_CurrentScores;
    private double m_InStageTime;
    private int m_PassedWave;

    private bool m_IsWinDetecting;
    private int m_ReviveCount;
    private Vector3 m_WinDetectingPosition;

    private float m_MediumDropChance = 90f;
    private float m_DropMainWeaponCooldown;

    public bool IsWon
    {
        get
        {
            return m_IsWon;
        }
    }

    public bool IsLoss
    {
        get
        {
            return m_IsLoss;
        }
    }

    void Awake()
    {
        if (m_Instance != null && m_Instance != this)
        {
            Destroy(gameObject);
            return;
        }
        m_Instance = this;
        DontDestroyOnLoad(gameObject);
        m_bossEventPoint = PlayerPrefs.GetFloat(KEY_BOSS_EVENT_POINT, 0f);
        GetGameData();
    }

    void Update()
    {
        if (m_DropMainWeaponCooldown > 0f)
        {
            m_DropMainWeaponCooldown -= Time.deltaTime;
        }
        if (!IsGoodToPause() || m_IsPaused)
        {
            return;
        }
        m_InStageTime += Time.deltaTime;
        // The win line is passed when the fighter, which follows the camera, reaches it.
        if (m_IsWinDetecting && m_Player != null && m_Player.m_Fighter.transform.position.y >= m_WinDetectingPosition.y)
        {
            m_IsWinDetecting = false;
            Win();
        }
    }

    #region Scenes
    public string GetScenename()
    {
        return m_SceneName;
    }

    public void SetSceneName(string sceneName)
    {
        m_SceneName = sceneName;
    }

    // InitScene is active: its start menu panel waits for a tap and loads the next scene itself.
    public void ChangeToStartMenu()
    {
        SetSceneName("InitScene");
        GUIManager.Instance.FindMainCanvas();
        PanelStartMenu startMenu = FindObjectOfType<PanelStartMenu>();
        GUIManager.Instance.ShowUIPanel(startMenu);
    }

    // Loads a scene and calls onLoaded once it is active. Every campaign level is played in
    // Level_Scene, so "Level_<n>" names load that scene.
    public void ChangeScene(string sceneName, UnityAction onLoaded)
    {
        if (sceneName.StartsWith("Level_"))
        {
            sceneName = "Level_Scene";
        }
        StartCoroutine(LoadScene(sceneName, onLoaded));
    }

    IEnumerator LoadScene(string sceneName, UnityAction onLoaded)
    {
        GUIManager.Instance.ShowLoading(true);
        GUIManager.Instance.CleanOpenPopup();
        GUIManager.Instance.HideAllUIPopup();
        GUIManager.Instance.ClearAllOpenedPanelList();
        ResetMatch();
        IngameEntityManager.Instance.ClearCharacterMap();
        // The new scene's objects read the scene name as they start; the old scene's player, map
        // and environment are gone with it, and the new ones register themselves.
        SetSceneName(sceneName);
        AsyncOperation async = SceneManager.LoadSceneAsync(sceneName, LoadSceneMode.Single);
        while (!async.isDone)
        {
            yield return null;
        }
        GUIManager.Instance.FindMainCanvas();
        m_AnalyticsManager.LogScene(sceneName);
        if (onLoaded != null)
        {
            onLoaded();
        }
        GUIManager.Instance.ShowLoading(false);
    }

    // Back to the main menu, as the start menu arrives there.
    public void OnHome()
    {
        GoHome(delegate
        {
            GUIManager.Instance.ShowUIPanel(UIID.MAIN_MENU);
            GUIManager.Instance.ShowUIPanel(UIID.MAIN_QUEST);
            EventManager.TriggerEvent("UpdateMainQuestContent");
        });
    }

    // Back to the main menu, then straight into the queued PvP match.
    public void OnHomeNextMatch()
    {
        GoHome(delegate
        {
            GUIManager.Instance.ShowUIInPanel(UIID.MAIN_MENU, pvpNextMatch);
            GUIManager.Instance.ShowUIPanel(UIID.MAIN_QUEST);
        });
    }

    private void GoHome(UnityAction onLoaded)
    {
        isPlayingBossEvent = false;
        if (PhotonNetwork.inRoom)
        {
            PhotonNetwork.LeaveRoom();
            // No lobby is in the match scene to refresh the player's data as its OnLeftRoom does; the
            // next room's SetPlayerData publishes it.
            if (GetCurrentPlayMode() == PlayMode.PM_PVP)
            {
                ProfileManager.Instance.InitialPhotonData();
            }
        }
        SoundManager.Instance.StopIngameBG();
        SoundManager.Instance.PlayMenuBG();
        ChangeScene("MainMenu", onLoaded);
    }
    #endregion

    #region Data and settings
    // The game data is loaded once, on first use.
    public GameData GetGameData()
    {
        if (m_GameData == null)
        {
            m_GameData = new GameData();
            m_GameData.Load();
        }
        return m_GameData;
    }

    public string GetGameTextByID(int id)
    {
        return GetGameData().GetGameTextByID(id);
    }

    public LANGUAGE_ID GetCurrentLanguage()
    {
        return (LANGUAGE_ID)PlayerPrefs.GetInt(KEY_LANGUAGE, (int)LANGUAGE_ID.EN);
    }

    public void SetCurrentLanguage(LANGUAGE_ID languageID)
    {
        PlayerPrefs.SetInt(KEY_LANGUAGE, (int)languageID);
    }

    // Sound, music and vibration are 1 when on and -1 when off.
    public int GetSoundState()
    {
        return PlayerPrefs.GetInt(KEY_SOUND, 1);
    }

    public void SetSoundState(int state)
    {
        PlayerPrefs.SetInt(KEY_SOUND, state);
        EventManager.TriggerEvent("SoundChange");
    }

    public int GetMusicState()
    {
        return PlayerPrefs.GetInt(KEY_MUSIC, 1);
    }

    public void SetMusicState(int state)
    {
        PlayerPrefs.SetInt(KEY_MUSIC, state);
        EventManager.TriggerEvent("MusicChange");
    }

    public int GetVibrateState()
    {
        return PlayerPrefs.GetInt(KEY_VIBRATE, 1);
    }

    public void SetVibrateState(int state)
    {
        PlayerPrefs.SetInt(KEY_VIBRATE, state);
    }

    public void LoadTimeCurrent()
    {
        dCurrent = DateTime.Now;
    }

    public string GetDeviceID()
    {
        return SystemInfo.deviceUniqueIdentifier;
    }

    public bool IsInDebugMode()
    {
        return m_IsDebugMode;
    }

    public bool IsInGodMode()
    {
        return m_IsGodMode;
    }

    public bool IsImmortal()
    {
        return m_IsImmortal;
    }

    public bool IsTestDevice()
    {
        return m_IsTestDevice;
    }

    public int GetCurrentLevel()
    {
        return ProfileManager.Instance.GetMyProfile().GetSelectedLevel();
    }

    public GameMode GetCurrentGameMode()
    {
        return ProfileManager.Instance.GetMyProfile().GetCurrentGameMode();
    }

    public PlayMode GetCurrentPlayMode()
    {
        return ProfileManager.Instance.GetCurrentPlayMode();
    }

    public bool IsUsingPreBooster(PreBoosterType pbt)
    {
        return ProfileManager.Instance.IsUsingPreBooster(pbt);
    }

    public bool IsUsingPreBooster(int index)
    {
        return ProfileManager.Instance.GetMyProfile().IsUsingPreBooster(index);
    }

    public int GetFreeSpin()
    {
        return ProfileManager.Instance.GetMyProfile().GetFreeSpin();
    }

    // Upgrade price of a part at its level, less the player's upgrade discount.
    public int GetUpgradePrice(int id, int level, PartType pt)
    {
        int price = GetGameData().GetShopPrice(id, level, pt);
        int discount = ProfileManager.Instance.GetMyProfile().GetUpgradeDiscountPer();
        return price - price * discount / 100;
    }

    // Remote config: extra enemy HP in percent for the current game mode and the enemy's size.
    public double GetEnemyHPConfig(EnemyType et)
    {
        string mode = "normal";
        switch (GetCurrentGameMode())
        {
            case GameMode.HARD:
                mode = "hard";
                break;
            case GameMode.CRAZY:
                mode = "crazy";
                break;
        }
        string size = "small";
        switch (et)
        {
            case EnemyType.MEDIUM:
            case EnemyType.TOWER:
                size = "medium";
                break;
            case EnemyType.BOSS:
                size = "boss";
                break;
        }
        return FirebaseManager.Instance.GetConfigValue(mode + "_hp_" + size).DoubleValue;
    }

    // Remote config: the factor applied to the amounts of in-app packs.
    public double GetKIAPConfig()
    {
        return FirebaseManager.Instance.GetConfigValue(FirebaseManager.key_k_iap_config).DoubleValue;
    }

    // Remote config: the four betting options, then the opponent power ranges.
    public List<PVPModeConfig> GetPvPModeConfigs()
    {
        List<PVPModeConfig> configs = new List<PVPModeConfig>();
        for (int i = 1; i <= 4; i++)
        {
            configs.Add(new PVPModeConfig(FirebaseManager.Instance.GetConfigValue("pvp_betting_option_" + i).StringValue));
        }
        configs.Add(new PVPModeConfig(FirebaseManager.Instance.GetConfigValue("pvpOpponentRange").StringValue));
        return configs;
    }
    #endregion

    #region Sprites
    public Sprite GetItemSpriteByID(Item it)
    {
        switch (it)
        {
            case Item.GOLD:
            case Item.COIN:
                return m_GoldIcon;
            case Item.GEM:
                return m_GemIcon;
            case Item.STAR:
                return m_StarIcon;
        }
        return Resources.Load<Sprite>("UI/Items/" + it);
    }

    // Pieces use the part's letter as in game: M main ship, F sub ship, S core power.
    public Sprite GetPieceSprite(int id, Item pieceType)
    {
        string letter = "M";
        switch (pieceType)
        {
            case Item.SUB_PIECE:
                letter = "F";
                break;
            case Item.CORE_PIECE:
                letter = "S";
                break;
        }
        return Resources.Load<Sprite>("UI/Pieces/" + letter + id);
    }

    public Sprite GetUIDeviceSprite(int id, int rank, int milestone, PartType pt)
    {
        return Resources.Load<Sprite>(string.Format("UI/Devices/{0}_{1}_{2}_{3}", pt, id, rank, milestone));
    }
    #endregion

    #region Random parts and pieces
    public int GetRandomMainShipID()
    {
        List<CharacterInfo> list = GetGameData().m_FighterInfoList;
        return list[UnityEngine.Random.Range(0, list.Count)].id;
    }

    public int GetRandomSubShipID()
    {
        List<PartInfo> list = GetGameData().m_SubPartInfoList;
        return list[UnityEngine.Random.Range(0, list.Count)].id;
    }

    public int GetRandomCorePowerID()
    {
        ChanceTable<int> chanceTable = new ChanceTable<int>();
        chanceTable.addItem(1, 35);
        chanceTable.addItem(2, 35);
        chanceTable.addItem(3, 30);
        return chanceTable.GetRandomItem();
    }

    public Item GetRandomDevicePieceItem()
    {
        Item[] pieces = new Item[] { Item.MAIN_PIECE, Item.SUB_PIECE, Item.CORE_PIECE };
        return pieces[UnityEngine.Random.Range(0, pieces.Length)];
    }

    public int GetRandomPieceIDByPart(Item pieceType)
    {
        switch (pieceType)
        {
            case Item.SUB_PIECE:
                return GetRandomSubShipID();
            case Item.CORE_PIECE:
                return GetRandomCorePowerID();
        }
        return GetRandomMainShipID();
    }
    #endregion

    #region Scene objects
    public void RegisterPlayer(Player player)
    {
        m_Player = player;
    }

    public Player GetPlayer()
    {
        return m_Player;
    }

    public void SetCameraController(CameraController cameraController)
    {
        m_CameraController = cameraController;
    }

    public CameraController GetCameraController()
    {
        return m_CameraController;
    }

    public Camera GetMainCamera()
    {
        return Camera.main;
    }

    public void SetEnviromentController(EnviromentController enviromentController)
    {
        m_EnviromentController = enviromentController;
    }

    public EnviromentController GetEnviromentController()
    {
        return m_EnviromentController;
    }

    public bool CheckInsideCamera(Transform target)
    {
        Vector3 p = GetMainCamera().WorldToViewportPoint(target.position);
        return p.x >= 0f && p.x <= 1f && p.y >= 0f && p.y <= 1f;
    }

    public void ShakeCamera(float force)
    {
        GetCameraController().Shake(force);
    }

    // The cloud curtain shown while an endless map changes world.
    public void CloudOut()
    {
        m_EnviromentController.m_ChangingCloud.play();
    }

    public GameObject PutEffect(string effectName, Vector3 position)
    {
        GameObject effect = SpriteManager.Instance.SpawnPool(effectName);
        effect.transform.position = position;
        return effect;
    }

    // An explosion for a character size (0 small, 1 medium, 2 large...); its sound and effect count
    // sizes from 1.
    public GameObject PutEffect(Vector3 position, int size)
    {
        SoundManager.Instance.PlayExplosionFx(size + 1, position);
        return PutEffect("Explosion_" + (size + 1), position);
    }

    public EnemyType GetEnemyType(int enemyID)
    {
        return GetGameData().GetEnemyType(enemyID);
    }

    public bool IsBossEnemy(int enemyID)
    {
        return GetEnemyType(enemyID) == EnemyType.BOSS;
    }

    public bool IsHasBoss()
    {
        return m_MapGroup != null && m_MapGroup.IsHasBoss;
    }

    // Fills the bullet pools of an enemy's weapons ahead of its wave.
    public void InitBulletByEnemyID(int enemyID, int amount)
    {
        CharacterInfo info = GetGameData().GetEnemyInfo(enemyID);
        for (int i = 0; i < info.weapons.Count; i++)
        {
            PartInfo weapon = GetGameData().GetPartInfo(info.weapons[i], PartType.MAIN);
            if (weapon == null || string.IsNullOrEmpty(weapon.bulletName))
            {
                continue;
            }
            List<GameObject> bullets = new List<GameObject>();
            for (int j = 0; j < amount; j++)
            {
                bullets.Add(SpriteManager.Instance.SpawnPool(weapon.bulletName));
            }
            for (int j = 0; j < bullets.Count; j++)
            {
                SpriteManager.Instance.DespawnPool(bullets[j]);
            }
        }
    }

    public float GetMagnetPowerSpeed()
    {
        return MAGNET_SPEED;
    }
    #endregion

    #region Match
    private void ResetMatch()
    {
        m_IsGameStarted = false;
        m_IsPaused = false;
        m_IsWon = false;
        m_IsLoss = false;
        m_IsPreLose = false;
        m_IsWinDetecting = false;
        m_CurrentScores = 0;
        m_InStageTime = 0;
        m_PassedWave = 0;
        m_ReviveCount = 0;
        m_bossEventPointTemp = 0f;
        m_DropMainWeaponCooldown = 0f;
        Time.timeScale = 1f;
    }

    // Called by the player when a play scene starts: sets up the level and the fighter.
    public void StartGame()
    {
        ResetMatch();
        PlayerProfile profile = ProfileManager.Instance.GetMyProfile();
        PlayMode pm = GetCurrentPlayMode();
        int level = GetCurrentLevel();
        GameMode gm = GetCurrentGameMode();

        profile.ResetGoldEarn();
        profile.ResetLastDestroyedEnemyAmount();
        profile.IncreasePlayedGame();
        ProfileManager.Instance.NotifiAchievement(MissionTargetID.PLAY_TIME, string.Empty);
        ProfileManager.Instance.NotifOutsideQuest(MissionTargetID.PLAY_TIME, ((int)pm).ToString());
        m_AnalyticsManager.LogEventPlayGameMode(pm);

        if (pm == PlayMode.PM_CAMPAIGN || pm == PlayMode.PM_TRIAL)
        {
            // Every level's map is a prefab of its own.
            Instantiate(Resources.Load<GameObject>("Maps/Level_" + level));
            m_AnalyticsManager.LogEventPlayLevel(level);
        }
        else if (pm == PlayMode.PM_ENDLESS)
        {
            m_AnalyticsManager.LogEventEndless();
        }
        else if (pm == PlayMode.PM_PVP)
        {
            ProfileManager.Instance.playerData.isDead = false;
            ProfileManager.Instance.playerData.isWaittingForWin = false;
            ProfileManager.Instance.playerData.match_point = 0;
        }

        int totalEnemy = m_MapGroup != null ? m_MapGroup.GetTotalEnemy() : 0;
        ProfileManager.Instance.questManager.Setup(profile.GetStarProgressByLevelAndMode(level, gm), totalEnemy);

        // The chosen pre-boosters are spent now; the super boosters carried in are taken from
        // the owned ones.
        for (int i = 0; i < 4; i++)
        {
            if (profile.IsUsingPreBooster(i) && profile.GetTotalPreBooster(i) > 0)
            {
                profile.ConsumePreBooster(i);
                m_AnalyticsManager.LogUseBooster(i + 1);
            }
        }
        Dictionary<SuperPreBoosterType, int> superBoosters = profile.GetUsingSuperPreBooster();
        foreach (KeyValuePair<SuperPreBoosterType, int> pair in superBoosters)
        {
            profile.ConsumeSuperBooster(pair.Key, pair.Value);
        }

        if (m_HpBarManager != null)
        {
            m_HpBarManager.Init(HP_BAR_AMOUNT);
        }

        TRIAL_TYPE trialType = pm == PlayMode.PM_TRIAL ? profile.GetTrialType() : TRIAL_TYPE.NONE;
        m_Player.Init(profile.GetUsingPartID(PartType.MAIN), profile.GetUsingPartID(PartType.COREPOWER), profile.GetUsingPartID(PartType.SUB), trialType);
        if (pm == PlayMode.PM_BOSS_EVENT && m_MapGroup != null)
        {
            // The event's boss does not wait for the camera's border: its spawner starts now.
            foreach (Spawner spawner in m_MapGroup.GetComponentsInChildren<Spawner>())
            {
                spawner.StartSpawn();
            }
        }

        SoundManager.Instance.StopMenuBG();
        SoundManager.Instance.PlayIngameBG();
        m_IsGameStarted = true;
    }

    // A match is running: started and not yet won, lost or waiting on the fighter's death.
    public bool IsGoodToPause()
    {
        return m_IsGameStarted && !m_IsWon && !m_IsLoss && !m_IsPreLose;
    }

    public bool IsPauseGame()
    {
        return m_IsPaused;
    }

    public void SetPauseGame(bool isPause)
    {
        m_IsPaused = isPause;
        Time.timeScale = isPause ? 0f : 1f;
    }

    // Slow motion while the player does not steer the fighter.
    public void SlowDown()
    {
        if (!m_IsPaused)
        {
            Time.timeScale = SLOW_TIME_SCALE;
        }
    }

    public void NormalUp()
    {
        if (!m_IsPaused)
        {
            Time.timeScale = 1f;
        }
    }

    public bool IsPreLoseGame()
    {
        return m_IsPreLose;
    }

    public void AddScoresByHP(int hp)
    {
        m_CurrentScores += hp;
    }

    public double GetCurrentScores()
    {
        return m_CurrentScores;
    }

    public double GetInStageTime()
    {
        return m_InStageTime;
    }

    public void IncreasePassedWave(int amount)
    {
        m_PassedWave += amount;
    }

    public void ActiveSkill()
    {
        m_Player.ActiveSkill();
    }

    public void ActiveSuperShield()
    {
        PreBoosterPackageInfo info = GetGameData().m_SuperPreBoosterPackageInfos[SuperPreBoosterType.SUPER_SHIELD];
        m_Player.m_Fighter.ActiveBlueShield(info.value);
    }

    public void ActiveSuperBoom()
    {
        m_Player.m_Fighter.ActiveSuperBoom();
    }

    // The win line: a campaign, trial or boss event match is won when the fighter passes it.
    // A boss turns it off while it fights and places it when it dies.
    public void SetActiveWinDetectingCollider(bool isActive)
    {
        m_IsWinDetecting = isActive && IsWinByLine();
    }

    public void ActiveWinDetectingCollider(Vector3 position)
    {
        m_WinDetectingPosition = position;
        m_IsWinDetecting = IsWinByLine();
    }

    private bool IsWinByLine()
    {
        PlayMode pm = GetCurrentPlayMode();
        return pm == PlayMode.PM_CAMPAIGN || pm == PlayMode.PM_TRIAL || pm == PlayMode.PM_BOSS_EVENT;
    }

    // The last enemy of the map is down: the line is placed just below the camera's centre.
    public void StartWin()
    {
        ActiveWinDetectingCollider(GetMainCamera().transform.position + new Vector3(0f, -1f, 0f));
    }

    public void Win()
    {
        if (m_IsWon || m_IsLoss)
        {
            return;
        }
        m_IsWon = true;
        m_IsWinDetecting = false;
        Time.timeScale = 1f;
        PlayerProfile profile = ProfileManager.Instance.GetMyProfile();
        PlayMode pm = GetCurrentPlayMode();
        int level = GetCurrentLevel();
        GameMode gm = GetCurrentGameMode();
        int rewardAmount = 0;

        m_Player.m_Fighter.Win();
        PanelIngame panel = GUIManager.Instance.GetPanelIngame();
        panel.ShowPauseButton(false);
        panel.ShowWin();

        switch (pm)
        {
            case PlayMode.PM_CAMPAIGN:
                RecordMissions(level, gm);
                profile.PassedLevel(level);
                if (m_CurrentScores > profile.GetScoresByLevel(level, gm))
                {
                    profile.SetScoresByLevel(level, gm, m_CurrentScores);
                }
                profile.ClearLoseStreak();
                ProfileManager.Instance.NotifOutsideQuest(MissionTargetID.PASSED_LEVEL, level.ToString());
                m_AnalyticsManager.LogEventWinLevel(level, gm);
                break;
            case PlayMode.PM_PVP:
                rewardAmount = EndPvP(true);
                break;
            case PlayMode.PM_BOSS_EVENT:
                rewardAmount = EndBossEvent();
                break;
        }
        profile.SaveDataToLocal(false);
        StartCoroutine(ShowResult(true, rewardAmount, RESULT_DELAY));
    }

    // The player died and no one else decides the match: a revive is offered as many times a
    // match as the profile allows, then the match is lost.
    public void Judge()
    {
        if (!m_IsWon)
        {
            m_Player.Explode();
            m_IsPreLose = true;
            if (m_ReviveCount < ProfileManager.Instance.GetMyProfile().m_MaxReviveTime)
            {
                GUIManager.Instance.ShowUIPopup(UIID.ASK_REVIVE, true);
            }
            else
            {
                Lose(RESULT_DELAY);
            }
        }
    }

    // type, as the analytics count revives: 2 by a watched video, 0 a free one.
    public void Revive(int type)
    {
        m_ReviveCount++;
        m_IsPreLose = false;
        m_Player.Revive();
        m_AnalyticsManager.LogEventRevive(GetCurrentLevel(), type);
    }

    // PvP: the fighter is out and waits for the others; the PvP manager decides. Boss event:
    // the player's part of the fight is over.
    public void WaitForWinner()
    {
        m_Player.Explode();
        m_IsPreLose = true;
        if (GetCurrentPlayMode() == PlayMode.PM_PVP)
        {
            ProfileManager.Instance.playerData.isDead = true;
            ProfileManager.Instance.playerData.isWaittingForWin = true;
            PhotonEndlessPvPManager.Instance.EndPvpMatch();
            PhotonNetworkManager.Instance.RaiseEvent((byte)EVENTCODE.PVP_WARNING, null, ReceiverGroup.Others);
            GUIManager.Instance.GetPanelIngame().TurnOnPvPWarning(PhotonEndlessPvPManager.Instance.IsHighestMatchPoint());
        }
        else
        {
            Lose(RESULT_DELAY);
        }
    }

    // delay: seconds before the result shows.
    public void Lose(float delay)
    {
        if (m_IsWon || m_IsLoss)
        {
            return;
        }
        m_IsLoss = true;
        m_IsWinDetecting = false;
        Time.timeScale = 1f;
        PlayerProfile profile = ProfileManager.Instance.GetMyProfile();
        int rewardAmount = 0;

        GUIManager.Instance.GetPanelIngame().ShowLose();

        switch (GetCurrentPlayMode())
        {
            case PlayMode.PM_CAMPAIGN:
                profile.AddLoseStreak();
                m_AnalyticsManager.LogEventLoseLevel(GetCurrentLevel(), GetCurrentGameMode());
                break;
            case PlayMode.PM_ENDLESS:
                m_AnalyticsManager.LogEventLoseEndless(m_InStageTime);
                m_AnalyticsManager.LogPlayEndlessTotalWave(m_PassedWave);
                break;
            case PlayMode.PM_PVP:
                rewardAmount = EndPvP(false);
                break;
            case PlayMode.PM_BOSS_EVENT:
                rewardAmount = EndBossEvent();
                break;
        }
        profile.SaveDataToLocal(false);
        StartCoroutine(ShowResult(false, rewardAmount, delay));
    }

    // Stars and gold for the level's missions that are done for the first time.
    private void RecordMissions(int level, GameMode gm)
    {
        List<IngameQuest> quests = ProfileManager.Instance.questManager.GetQuests();
        for (int i = 0; i < quests.Count; i++)
        {
            IngameQuest quest = quests[i];
            if (quest.Judge() && quest.IsJustFinished())
            {
                ProfileManager.Instance.GetMyProfile().SetStar(i, 1, level, gm);
                int reward = GetGameData().GetMissionReward(level, gm, quest.targetID);
                ProfileManager.Instance.AddGold(reward, CURRENCY_CHANNEL.NONE, true);
            }
        }
    }

    // Settles the bet and the rank points. A winner takes every player's stake.
    private int EndPvP(bool isWin)
    {
        PhotonPlayerData data = ProfileManager.Instance.playerData;
        int stake = data.betting_amount;
        int reward = stake;
        if (isWin)
        {
            reward = stake * PhotonNetwork.playerList.Length;
            if ((BettingMode)data.betting_mode == BettingMode.DIAMOND)
            {
                ProfileManager.Instance.AddGem(reward, CURRENCY_CHANNEL.PVP, true);
            }
            else
            {
                ProfileManager.Instance.AddGold(reward, CURRENCY_CHANNEL.PVP, true);
            }
            ProfileManager.Instance.GetMyProfile().SavePvPInformation(data.estimated_point_win, true);
            ProfileManager.Instance.GetMyProfile().IncreaseWonPvPGame();
            ProfileManager.Instance.NotifiAchievement(MissionTargetID.WON_PVP, string.Empty);
            m_AnalyticsManager.LogWinPvP();
        }
        else
        {
            ProfileManager.Instance.GetMyProfile().SavePvPInformation(-data.estimated_point_lose, false);
            m_AnalyticsManager.LogLosePvP();
        }
        FirebaseDB.Instance.UpdateRanking(false);
        return reward;
    }

    // The damage dealt in this boss event match is added to the saved points.
    private int EndBossEvent()
    {
        m_bossEventPoint += m_bossEventPointTemp;
        m_bossEventPointTemp = 0f;
        PlayerPrefs.SetFloat(KEY_BOSS_EVENT_POINT, m_bossEventPoint);
        isPlayingBossEvent = false;
        return (int)m_bossEventPoint;
    }

    IEnumerator ShowResult(bool isWin, int rewardAmount, float delay)
    {
        yield return new WaitForSecondsRealtime(delay);
        UICanvas result;
        switch (GetCurrentPlayMode())
        {
            case PlayMode.PM_PVP:
                PopupPvPResult pvpResult = GUIManager.Instance.GetUICanvasByID(UIID.PVP_RESULT) as PopupPvPResult;
                pvpResult.Setup(isWin, rewardAmount);
                result = pvpResult;
                break;
            case PlayMode.PM_BOSS_EVENT:
                PopupBossModeResult bossResult = GUIManager.Instance.GetUICanvasByID(UIID.BOSS_MODE_RESULT) as PopupBossModeResult;
                bossResult.Setup(isWin, rewardAmount);
                result = bossResult;
                break;
            case PlayMode.PM_ENDLESS:
            case PlayMode.PM_ENDLESS_EDITOR:
                result = GUIManager.Instance.GetUICanvasByID(UIID.RESULT_ENDLESS);
                PopupResult endlessResult = result as PopupResult;
                if (endlessResult != null)
                {
                    endlessResult.Setup(isWin);
                }
                break;
            default:
                PopupResult levelResult = GUIManager.Instance.GetUICanvasByID(UIID.RESULT) as PopupResult;
                levelResult.Setup(isWin);
                result = levelResult;
                break;
        }
        GUIManager.Instance.ShowUIPopup(result, true);
        GUIManager.Instance.UpdateUIMainFunctionIngame();
    }
    #endregion

    #region Drops
    // A medium enemy drops a booster with the remote rate while the fighter has no booster,
    // less and less as its booster level rises (none at level 7, the super state).
    public void UpdateMediumDropChance(int booster)
    {
        double rate = FirebaseManager.Instance.GetConfigValue("medium_drop_rate").DoubleValue;
        m_MediumDropChance = Mathf.Max(0f, (float)rate * (7 - booster) / 7f);
    }

    public bool IsGoodToDropFromMediumEnemy()
    {
        return UnityEngine.Random.Range(0f, 100f) < m_MediumDropChance;
    }

    // After a ship part falls away unpicked, no ship part drops for this many seconds.
    public void SetDropMainWeaponCooldown(float seconds)
    {
        m_DropMainWeaponCooldown = seconds;
    }

    // A killed enemy: its gold in pieces (unless a booster took the gold's place), and a booster
    // if its dead-drop roll says so.
    public void DeadDropItem(Character character, Vector3 position, int goldPieces, bool isDropGold)
    {
        if (isDropGold && goldPieces > 0)
        {
            int amount = Mathf.Max(1, character.GetEarningGold() / goldPieces);
            for (int i = 0; i < goldPieces; i++)
            {
                IngameItem gold = SpawnItem("GoldItem", position);
                gold.m_Amount = amount;
            }
        }
        if (character.IsGoodToDeadDrop())
        {
            DropPowerBoosterItem(position, 1);
        }
    }

    // powerID 1 raises the fighter's booster by one level, 2 makes it super.
    public void DropPowerBoosterItem(Vector3 position, int powerID)
    {
        PowerBoosterItem booster = SpawnItem("PowerBoosterItem", position).GetComponent<PowerBoosterItem>();
        booster.Setup(powerID);
        ItemManager.Instance.AddActiveBooster(booster);
    }

    // A part of the player's own: one at a time, and no ship part during the cooldown.
    public void DropPartItem(Vector3 position)
    {
        if (ItemManager.Instance.GetActivePartItems().Count > 0)
        {
            return;
        }
        List<PartType> types = new List<PartType>() { PartType.SUB, PartType.COREPOWER };
        if (m_DropMainWeaponCooldown <= 0f)
        {
            types.Add(PartType.MAIN);
        }
        PartType pt = types[UnityEngine.Random.Range(0, types.Count)];
        List<int> ids = ProfileManager.Instance.GetMyProfile().GetAllMachinePartID(pt);
        if (ids.Count == 0)
        {
            return;
        }
        PartItem part = SpawnItem("PartItem", position).GetComponent<PartItem>();
        part.SetPart(ids[UnityEngine.Random.Range(0, ids.Count)], pt);
        ItemManager.Instance.AddActivePartItem(part);
    }

    // A destroyed weapon part always leaves a booster behind.
    public void ForceDrop(Vector3 position)
    {
        DropPowerBoosterItem(position, 1);
    }

    // The epic box reward of the boss event.
    public void ForceDropBossMode(Vector3 position)
    {
        IngameItem reward = SpawnItem("BossModeReward", position);
        ItemManager.Instance.AddActiveBooster(reward);
    }

    private IngameItem SpawnItem(string poolName, Vector3 position)
    {
        GameObject go = SpriteManager.Instance.SpawnPool(poolName);
        go.transform.position = position;
        IngameItem item = go.GetComponent<IngameItem>();
        item.RegisterInScene();
        ItemManager.Instance.AddActiveItem(item);
        item.StartCharge(Vector3.zero);
        return item;
    }
    #endregion

    #region Offers
    // An interstitial slot used for a sale: the special offer while a sale is on, else the first
    // starter pack not bought yet. callback runs when it closes. The double-gem sale (19) opens
    // the shop's gem tab instead, as the main menu's sale button does.
    public void ShowSalePack(UnityAction callback)
    {
        PlayerProfile profile = ProfileManager.Instance.GetMyProfile();
        if (profile.GetSaleIdCurrent() == 19)
        {
            PopupInAppManager shop = GUIManager.Instance.GetIAPPopup();
            shop.Setup();
            shop.CloseCallback = callback;
            GUIManager.Instance.ShowUIPopup(shop, false);
            shop.OpenTabGem();
            return;
        }
        if (profile.GetSaleIdCurrent() != -1)
        {
            PopupSpecialOffer offer = GUIManager.Instance.GetUICanvasByID(UIID.SpecialOffer) as PopupSpecialOffer;
            offer.LoadPack();
            offer.CloseCallback = callback;
            GUIManager.Instance.ShowUIPopup(offer, false);
            return;
        }
        List<IAPPackage> packs = GetGameData().GetStarterPackages();
        for (int i = 0; i < packs.Count; i++)
        {
            if (!profile.IsBoughtPack(packs[i].packID))
            {
                StarterPack starter = GUIManager.Instance.GetUICanvasByID(UIID.IAPStarterPack) as StarterPack;
                starter.SetRootManager(null);
                starter.InitPack();
                starter.SelectPack(packs[i], true);
                starter.CloseCallback = callback;
                GUIManager.Instance.ShowUIPopup(starter, false);
                return;
            }
        }
        callback();
    }

    // An interstitial slot used for a video offer: gold plus a bonus for watching.
    public void ShowRewardVideoOffer(UnityAction callback)
    {
        RewardVideoPackage package = new RewardVideoPackage();
        ItemPackage gold = new ItemPackage();
        gold.init(Item.GOLD, 1000);
        package.AddReward(gold);

        ChanceTable<Item> bonusTable = new ChanceTable<Item>();
        bonusTable.addItem(Item.GEM, 40);
        bonusTable.addItem(Item.NORMAL_BOX, 30);
        bonusTable.addItem(Item.MAIN_PIECE, 10);
        bonusTable.addItem(Item.SUB_PIECE, 10);
        bonusTable.addItem(Item.CORE_PIECE, 10);
        Item bonusItem = bonusTable.GetRandomItem();
        ItemPackage bonus = new ItemPackage();
        bonus.init(bonusItem, bonusItem == Item.NORMAL_BOX ? 1 : 5);
        package.AddReward(bonus);

        PopupRewardVideo popup = GUIManager.Instance.GetUICanvasByID(UIID.REWARD_VIDEO) as PopupRewardVideo;
        popup.Setup(package, callback);
        GUIManager.Instance.ShowUIPopup(popup, false);
    }
    #endregion

    #region Friends
    // invitable: friends who do not play yet instead of those who do.
    public void GetFriends(int limit, bool invitable, UnityAction<List<FbUserInfo>> onSuccess, UnityAction<string> onFail)
    {
        string query = (invitable ? "/me/invitable_friends" : "/me/friends") + "?fields=id,name,picture&limit=" + limit;
        FB.API(query, HttpMethod.GET, delegate (IGraphResult result)
        {
            if (!string.IsNullOrEmpty(result.Error))
            {
                onFail(result.Error);
                return;
            }
            List<FbUserInfo> friends = new List<FbUserInfo>();
            Dictionary<string, object> answer = Json.Deserialize(result.RawResult) as Dictionary<string, object>;
            List<object> data = answer["data"] as List<object>;
            for (int i = 0; i < data.Count; i++)
            {
                Dictionary<string, object> friend = (Dictionary<string, object>)data[i];
                string url = string.Empty;
                object picture;
                if (friend.TryGetValue("picture", out picture))
                {
                    Dictionary<string, object> pictureData = (Dictionary<string, object>)((Dictionary<string, object>)picture)["data"];
                    url = (string)pictureData["url"];
                }
                friends.Add(new FbUserInfo((string)friend["id"], (string)friend["name"], url));
            }
            onSuccess(friends);
        });
    }

    public void InviteFriends(List<string> friendIDs)
    {
        FB.AppRequest(GetGameTextByID(820), friendIDs, null, null, null, string.Empty, string.Empty, delegate (IAppRequestResult result)
        {
            Debug.Log("Invite sent to " + friendIDs.Count + " friends");
        });
    }

    // Pictures are not downloaded: the image keeps its placeholder.
    public void GetProfilePicture(string url, Image target)
    {
    }

    public void GetProfilePictureById(string userID, Image target)
    {
    }
    #endregion
}
