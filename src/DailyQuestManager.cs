/*
 * Builds or restores the player's daily quests, keeps them registered as the observers that
 * receive mission progress, and assigns each a reward by rank. JudgeDailyQuest asks the profile
 * whether a reset is due and then either rolls a fresh list with CreateNewQuestList or rebuilds
 * the stored one with LoadDailyQuest. Both clear the observers and m_CurrentDailyQuests before
 * re-adding, so the two lists hold the same quests in the same order. UpdateQuest, also run on the
 * "UpdateQuest" event, appends a fifth crazy quest once the profile allows it. The constructor
 * fills the reward pools first, because every Accept call draws from them.
 */
using UnityEngine;
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine.Events;

public class DailyQuestManager : Subject
{
    /// <summary>
    /// Reward pools for ranks 1, 2 and 3. Entries are handed out by reference, so quests that draw
    /// the same entry share one ItemPackage object.
    /// </summary>
    List<ItemPackage> m_NormalRewards = new List<ItemPackage>();
    List<ItemPackage> m_HardRewards = new List<ItemPackage>();
    List<ItemPackage> m_CrazyRewards = new List<ItemPackage>();

    /// <summary>
    /// Index i here matches the quest's inUserID and its slot in the profile's list.
    /// </summary>
    List<BaseQuest> m_CurrentDailyQuests = new List<BaseQuest>();

    public DailyQuestManager()
    {
        CreateRewards();

        // Subscribing in the constructor means each new manager registers its own listener.
        EventManager.StartListening("UpdateQuest", UpdateQuest);
    }

    public void JudgeDailyQuest()
    {
        if(ProfileManager.Instance.GetMyProfile().IsGoodToResetDailyQuest())
        {
            CreateNewQuestList();
        }
        else
        {
            LoadDailyQuest();
        }
    }

    public void LoadDailyQuest()
    {
        // Clearing both lists first stops a repeated load from notifying stale or duplicate
        // quests.
        clearObserver();
        m_CurrentDailyQuests.Clear();
        // Read once per load; with it active, every quest whose reward item is GEM gets a 50
        // percent bonus.
        bool isHasSub1 = ProfileManager.Instance.GetMyProfile().IsActivedPremiumSub1();

        List<BaseQuest> quests = ProfileManager.Instance.GetMyProfile().GetDailyQuests();
        int count = quests.Count;
        for (int i = 0; i < count; i++)
        {
            BaseQuest q = quests[i];
            // BaseQuest.OnCollect and Claim write back into the profile list at this index.
            q.inUserID = i;
            // Stored entries are rebuilt as their concrete subclasses so their own overrides
            // handle notifications and Reload.
            BaseQuest triggerQuest = ReloadDailyQuest(q);
            triggerQuest.Reload();

            // An amount of 0 is treated as no reward yet, so one is drawn from the pool for the
            // quest's rank.
            if (triggerQuest.rewards.amount == 0)
            {
                triggerQuest.Accept(GetRewardsByDifficulty(triggerQuest.rank));
            }

            if (isHasSub1 && triggerQuest.rewards.item == Item.GEM)
            {
                triggerQuest.SetBonusPercent(50);
            }

            addObserver(triggerQuest);
            m_CurrentDailyQuests.Add(triggerQuest);
        }

        // Runs after loading so a list stored with four quests can gain its fifth slot.
        UpdateQuest();
    }

    BaseQuest ReloadDailyQuest(BaseQuest dq)
    {
        // Round-trips the quest through JSON, deserializing into the class chosen by id, so the
        // result is a new object rather than dq itself.
        string rawData = JsonConvert.SerializeObject(dq);
        switch (dq.id)
        {
            case (int)QuestID.DESTROY_ENEMY:
                {
                    Quest_DestroyEnemy quest = JsonConvert.DeserializeObject<Quest_DestroyEnemy>(rawData);
                    return quest;
                }
 
            case (int)QuestID.DESTROY_BOSS:
                {
                    Quest_DestroyBoss quest = JsonConvert.DeserializeObject<Quest_DestroyBoss>(rawData);
                    return quest;
                }

            case (int)QuestID.WIN_LEVEL:
                {
                    Quest_WinLevel quest = JsonConvert.DeserializeObject<Quest_WinLevel>(rawData);
                    return quest;
                }

            case (int)QuestID.USE_BOOSTER:
                {
                    Quest_UseBooster quest = JsonConvert.DeserializeObject<Quest_UseBooster>(rawData);
                    return quest;
                }

            case (int)QuestID.USE_SUPER_BOOSTER:
                {
                    Quest_UseSuperBooster quest = JsonConvert.DeserializeObject<Quest_UseSuperBooster>(rawData);
                    return quest;
                }

            case (int)QuestID.PLAY_ENDLESS_MODE:
                {
                    Quest_PlayEndlessMode quest = JsonConvert.DeserializeObject<Quest_PlayEndlessMode>(rawData);
                    return quest;
                }

            case (int)QuestID.DESTROY_ENEMY_ENDLESS_MODE:
                {
                    Quest_ReachDestroyedEnemyEndlessMode quest = JsonConvert.DeserializeObject<Quest_ReachDestroyedEnemyEndlessMode>(rawData);
                    return quest;
                }

            case (int)QuestID.UPGRADE_MAIN_SHIP:
                {
                    Quest_UpgradeMainShip quest = JsonConvert.DeserializeObject<Quest_UpgradeMainShip>(rawData);
                    return quest;
                }

            case (int)QuestID.UPGRADE_TINY_SHIP:
                {
                    Quest_UpgradeTinyShip quest = JsonConvert.DeserializeObject<Quest_UpgradeTinyShip>(rawData);
                    return quest;
                }

            case (int)QuestID.UPGRADE_POWER_CORE:
                {
                    Quest_UpgradePowerCore quest = JsonConvert.DeserializeObject<Quest_UpgradePowerCore>(rawData);
                    return quest;
                }

            // An id with no case returns the stored object unchanged, keeping its current runtime
            // type.
            default: return dq;
        }
    }

    /// <summary>
    /// Rolls two normal quests with different ids, one hard and one crazy, plus a second crazy when
    /// the profile unlocks it: four or five quests.
    /// </summary>
    public void CreateNewQuestList()
    {
        List<BaseQuest> newQuests = new List<BaseQuest>();
        BaseQuest normalQuest = GetRandomNormalQuest();
        newQuests.Add(normalQuest);
        BaseQuest normalQuest2 = GetRandomNormalQuest();
        // Each call builds a new chance table, so this redraws until the second normal quest's id
        // differs from the first.
        while (normalQuest2.id == normalQuest.id)
        {
            normalQuest2 = GetRandomNormalQuest();
        }
        newQuests.Add(normalQuest2);

        BaseQuest hard = GetRandomHardQuest();
        newQuests.Add(hard);

        BaseQuest crazy = GetRandomCrazyQuest();
        newQuests.Add(crazy);

        if(ProfileManager.Instance.GetMyProfile().IsGoodToUnlockLastDailyQuest())
        {
            BaseQuest crazy2 = GetRandomCrazyQuest();
            newQuests.Add(crazy2);
        }
        
        clearObserver();
        m_CurrentDailyQuests.Clear();
        int count = newQuests.Count;
        for (int i = 0; i < count; i++)
        {
            BaseQuest q = newQuests[i];
            // Both indices are the list position; inUserID drives write-back and subID is what
            // ClaimDailyQuest matches.
            q.inUserID = i;
            q.subID = i;
            q.Accept(GetRewardsByDifficulty(q.rank));
            addObserver(q);
            m_CurrentDailyQuests.Add(q);
        }

        // Hands the finished list to the profile, which stores it as the day's quests.
        ProfileManager.Instance.GetMyProfile().AcceptDailyQuest(m_CurrentDailyQuests);
    }

    public void UpdateQuest()
    {
        // The Count below 5 check keeps this from appending twice; with four quests present, the
        // fixed index 4 is the new fifth slot.
        if(ProfileManager.Instance.GetMyProfile().IsGoodToUnlockLastDailyQuest() && m_CurrentDailyQuests.Count < 5)
        {
            BaseQuest crazy2 = GetRandomCrazyQuest();
            crazy2.inUserID = 4;
            crazy2.subID = 4;
            crazy2.Accept(GetRewardsByDifficulty(crazy2.rank));
            addObserver(crazy2);
            m_CurrentDailyQuests.Add(crazy2);

            // Added to the profile as well as here so the stored list and this manager grow
            // together.
            ProfileManager.Instance.GetMyProfile().AddDailyQuest(crazy2);
        }
    }
 
    /// <summary>
    /// Clearing first keeps repeated calls from stacking duplicate entries in the pools.
    /// </summary>
    public void CreateRewards()
    {
        m_NormalRewards.Clear();
        m_HardRewards.Clear();
        m_CrazyRewards.Clear();

        //normal
        ItemPackage normalReward1 = new ItemPackage();
        normalReward1.init(Item.GOLD, 5000);
        m_NormalRewards.Add(normalReward1);
        //hard
        ItemPackage hardReward1 = new ItemPackage();
        hardReward1.init(Item.GOLD, 10000);
        m_HardRewards.Add(hardReward1);

        ItemPackage hardReward2 = new ItemPackage();
        hardReward2.init(Item.NORMAL_BOX, 1);
        m_HardRewards.Add(hardReward2);

        //crazy
        ItemPackage crazyReward1 = new ItemPackage();
        crazyReward1.init(Item.GOLD, 15000);
        m_CrazyRewards.Add(crazyReward1);

        ItemPackage crazyReward2 = new ItemPackage();
        crazyReward2.init(Item.NORMAL_BOX, 1);
        m_CrazyRewards.Add(crazyReward2);
    }

    /// <summary>
    /// All ten candidates have weight 1, so each has an equal chance. Their second constructor
    /// argument is 1 here, 2 in GetRandomHardQuest and 3 in GetRandomCrazyQuest.
    /// </summary>
    public BaseQuest GetRandomNormalQuest()
    {
        BaseQuest randomQuest;
        ChanceTable<BaseQuest> chaneTable = new ChanceTable<BaseQuest>();

        Quest_DestroyEnemy q = new Quest_DestroyEnemy(100, 1);
        chaneTable.addItem(q, 1);

        Quest_DestroyBoss q1 = new Quest_DestroyBoss(1, 1);
        chaneTable.addItem(q1, 1);
        
        Quest_WinLevel q2 = new Quest_WinLevel(5, 1, 2, 9);
        chaneTable.addItem(q2, 1);

        List<PreBoosterType> boosterTypes = new List<PreBoosterType>();
        boosterTypes.Add(PreBoosterType.B_BOOSTER);
        boosterTypes.Add(PreBoosterType.DOUBLE_COIN);
        boosterTypes.Add(PreBoosterType.MAGNET);
        boosterTypes.Add(PreBoosterType.MAX_HP);
        // The booster type is drawn while the table is built, so it is fixed before the table
        // picks a quest.
        Quest_UseBooster q3 = new Quest_UseBooster(1, 1, boosterTypes[UnityEngine.Random.Range(0, boosterTypes.Count)]);
        chaneTable.addItem(q3, 1);

        List<SuperPreBoosterType> superBoosterTypes = new List<SuperPreBoosterType>();
        superBoosterTypes.Add(SuperPreBoosterType.SUPER_BOOM);
        superBoosterTypes.Add(SuperPreBoosterType.SUPER_SHIELD);
        Quest_UseSuperBooster q4 = new Quest_UseSuperBooster(1, 1, superBoosterTypes[UnityEngine.Random.Range(0, superBoosterTypes.Count)]);
        chaneTable.addItem(q4, 1);

        Quest_PlayEndlessMode q5 = new Quest_PlayEndlessMode(2, 1);
        chaneTable.addItem(q5, 1);

        Quest_ReachDestroyedEnemyEndlessMode q6 = new Quest_ReachDestroyedEnemyEndlessMode(100, 1);
        chaneTable.addItem(q6, 1);

        Quest_UpgradeMainShip q7 = new Quest_UpgradeMainShip(3, 1);
        chaneTable.addItem(q7, 1);

        Quest_UpgradeTinyShip q8 = new Quest_UpgradeTinyShip(3, 1);
        chaneTable.addItem(q8, 1);

        Quest_UpgradePowerCore q9 = new Quest_UpgradePowerCore(3, 1);
        chaneTable.addItem(q9, 1);

        randomQuest = chaneTable.GetRandomItem();
        return randomQuest;
    }

    public BaseQuest GetRandomHardQuest()
    {
        BaseQuest randomQuest;
        ChanceTable<BaseQuest> chaneTable = new ChanceTable<BaseQuest>();

        Quest_DestroyEnemy q = new Quest_DestroyEnemy(200, 2);
        chaneTable.addItem(q, 1);

        Quest_DestroyBoss q1 = new Quest_DestroyBoss(3, 2);
        chaneTable.addItem(q1, 1);

        Quest_WinLevel q2 = new Quest_WinLevel(5, 2, 6, 15);
        chaneTable.addItem(q2, 1); 

        List<PreBoosterType> boosterTypes = new List<PreBoosterType>();
        boosterTypes.Add(PreBoosterType.B_BOOSTER);
        boosterTypes.Add(PreBoosterType.DOUBLE_COIN);
        boosterTypes.Add(PreBoosterType.MAGNET);
        boosterTypes.Add(PreBoosterType.MAX_HP);
        Quest_UseBooster q3 = new Quest_UseBooster(2, 2, boosterTypes[UnityEngine.Random.Range(0, boosterTypes.Count)]);
        chaneTable.addItem(q3, 1);

        List<SuperPreBoosterType> superBoosterTypes = new List<SuperPreBoosterType>();
        superBoosterTypes.Add(SuperPreBoosterType.SUPER_BOOM);
        superBoosterTypes.Add(SuperPreBoosterType.SUPER_SHIELD);
        Quest_UseSuperBooster q4 = new Quest_UseSuperBooster(2, 2, superBoosterTypes[UnityEngine.Random.Range(0, superBoosterTypes.Count)]);
        chaneTable.addItem(q4, 1);

        Quest_PlayEndlessMode q5 = new Quest_PlayEndlessMode(5, 2);
        chaneTable.addItem(q5, 1);

        Quest_ReachDestroyedEnemyEndlessMode q6 = new Quest_ReachDestroyedEnemyEndlessMode(200, 2);
        chaneTable.addItem(q6, 1);

        Quest_UpgradeMainShip q7 = new Quest_UpgradeMainShip(7, 2);
        chaneTable.addItem(q7, 1);

        Quest_UpgradeTinyShip q8 = new Quest_UpgradeTinyShip(7, 2);
        chaneTable.addItem(q8, 1);

        Quest_UpgradePowerCore q9 = new Quest_UpgradePowerCore(7, 2);
        chaneTable.addItem(q9, 1);

        randomQuest = chaneTable.GetRandomItem();
        return randomQuest;
    }

    public BaseQuest GetRandomCrazyQuest()
    {
        BaseQuest randomQuest;
        ChanceTable<BaseQuest> chaneTable = new ChanceTable<BaseQuest>();

        Quest_DestroyEnemy q = new Quest_DestroyEnemy(500, 3);
        chaneTable.addItem(q, 1);

        Quest_DestroyBoss q1 = new Quest_DestroyBoss(5, 3);
        chaneTable.addItem(q1, 1);

        // Steps i from 1 by 5 until it passes the player's level progress or reaches 30, then
        // clamps. Progress 0 leaves i at 1, giving levels 6 to 10; progress 12 stops i at 16,
        // giving 16 to 20; progress 40 stops i at 31, clamped to 26, giving 26 to 30.
        int levelProgress = ProfileManager.Instance.GetLevelPass();
        int levelStart = 1;
        int i = 1;
        while (i < 30 && i <= levelProgress)
        {
            i += 5;
        }
        levelStart = Mathf.Clamp(i, 6, 26);
        int levelEnd = levelStart + 4;
        // levelStart is at least 6, so the lower bound of 5 never applies; only the cap of 30 can
        // change the result.
        levelEnd = Mathf.Clamp(levelEnd, 5, 30);

        Quest_WinLevel q2 = new Quest_WinLevel(5, 3, levelStart, levelEnd);
        chaneTable.addItem(q2, 1); 

        List<PreBoosterType> boosterTypes = new List<PreBoosterType>();
        boosterTypes.Add(PreBoosterType.B_BOOSTER);
        boosterTypes.Add(PreBoosterType.DOUBLE_COIN);
        boosterTypes.Add(PreBoosterType.MAGNET);
        boosterTypes.Add(PreBoosterType.MAX_HP);
        Quest_UseBooster q3 = new Quest_UseBooster(3, 3, boosterTypes[UnityEngine.Random.Range(0, boosterTypes.Count)]);
        chaneTable.addItem(q3, 1);

        List<SuperPreBoosterType> superBoosterTypes = new List<SuperPreBoosterType>();
        superBoosterTypes.Add(SuperPreBoosterType.SUPER_BOOM);
        superBoosterTypes.Add(SuperPreBoosterType.SUPER_SHIELD);
        Quest_UseSuperBooster q4 = new Quest_UseSuperBooster(3, 3, superBoosterTypes[UnityEngine.Random.Range(0, superBoosterTypes.Count)]);
        chaneTable.addItem(q4, 1);

        Quest_PlayEndlessMode q5 = new Quest_PlayEndlessMode(10, 3);
        chaneTable.addItem(q5, 1);
        
        Quest_ReachDestroyedEnemyEndlessMode q6 = new Quest_ReachDestroyedEnemyEndlessMode(500, 3);
        chaneTable.addItem(q6, 1);
        
        Quest_UpgradeMainShip q7 = new Quest_UpgradeMainShip(10, 3);
        chaneTable.addItem(q7, 1);

        Quest_UpgradeTinyShip q8 = new Quest_UpgradeTinyShip(10, 3);
        chaneTable.addItem(q8, 1);

        Quest_UpgradePowerCore q9 = new Quest_UpgradePowerCore(10, 3);
        chaneTable.addItem(q9, 1);

        randomQuest = chaneTable.GetRandomItem();
        return randomQuest;
    }

    /// <summary>
    /// Claims every quest whose subID matches; when none matches, nothing happens.
    /// </summary>
    public void ClaimDailyQuest(int subID)
    {
        int count = m_CurrentDailyQuests.Count;
        for (int i = 0; i < count; i++)
        {
            BaseQuest q = m_CurrentDailyQuests[i];
            if(subID == q.subID)
            {
                q.Claim();
            }           
        }
    }

    public ItemPackage GetRewardsByDifficulty(int difficultRate)
    {
        // Falls back to the normal pool for any rank other than 1, 2 or 3. For ranks 1 to 3 this
        // first draw is replaced in the switch.
        ItemPackage package = m_NormalRewards[UnityEngine.Random.Range(0, m_NormalRewards.Count)];
        switch(difficultRate)
        {
            case 1: package = m_NormalRewards[UnityEngine.Random.Range(0, m_NormalRewards.Count)]; break;
            case 2: package = m_HardRewards[UnityEngine.Random.Range(0, m_HardRewards.Count)]; break;
            case 3: package = m_CrazyRewards[UnityEngine.Random.Range(0, m_CrazyRewards.Count)]; break;
        }
        return package;
    }

    /// <summary>
    /// True when at least one quest is completed but not yet claimed.
    /// </summary>
    public bool HasAnyQuestToClaim()
    {
        int count = m_CurrentDailyQuests.Count;
        for (int i = 0; i < count; i++)
        {
            BaseQuest q = m_CurrentDailyQuests[i];
            if (q.IsCompleted() && !q.isClaimed)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Counts only quests that are both completed and claimed.
    /// </summary>
    public int GetTotalCompletedQuest()
    {
        int result = 0;
        int count = m_CurrentDailyQuests.Count;
        for (int i = 0; i < count; i++)
        {
            BaseQuest q = m_CurrentDailyQuests[i];
            if (q.IsCompleted() && q.isClaimed)
            {
                result++;
            }
        }
        return result;
    }

    public List<BaseQuest> GetDailyQuests()
    {
        // Returns the live list, so changes made by callers affect this manager directly.
        return m_CurrentDailyQuests;
    }

    /// <summary>
    /// Copies entries by index across the profile list's length, so m_CurrentDailyQuests needs at
    /// least that many entries or the indexer throws.
    /// </summary>
    public void SaveDailyQuestToUser()
    {
        List<BaseQuest> userDailyQuest = ProfileManager.Instance.GetMyProfile().GetDailyQuests();

        for (int i = 0; i < userDailyQuest.Count; i++)
        {
            userDailyQuest[i] = m_CurrentDailyQuests[i];
        }

        ProfileManager.Instance.GetMyProfile().SaveDataToLocal(true);
    }
}
