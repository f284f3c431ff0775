/*
 * Keeps the player's three main quests, each in the slot given by its inUserID, and refills slots
 * as quests are loaded or claimed. LoadMainQuest rebuilds the list from saved quests, turning each
 * into its concrete quest class by id and topping the list up to three. ClaimMainQuest replaces
 * one slot with a fresh random quest. Every held quest is registered as an observer of this
 * subject, and each change ends with the list being written back through the profile. Rewards come
 * from a weighted draw of item kind, then an amount scaled by quest level and difficulty.
 */
using UnityEngine;
using System.Collections.Generic;
using Newtonsoft.Json;

public class MainQuestManager : Subject
{
    bool IsNewPlayer;
    /// <summary>
    /// Slot order matters: index i holds the quest whose inUserID is i, and ClaimMainQuest writes
    /// the replacement back at that index.
    /// </summary>
    public List<BaseQuest> m_MainQuests = new List<BaseQuest>();

    /// <summary>
    /// Replaces a claimed quest with a new random one in the same slot. IDs of all current quests,
    /// the claimed one included, are excluded from the draw, so the new quest's id differs from
    /// every quest being shown. bq.inUserID must be a valid index into m_MainQuests.
    /// </summary>
    public BaseQuest ClaimMainQuest(BaseQuest bq)
    {
        int rank = bq.rank;
        List<int> listID = new List<int>();
        for(int i = 0; i< m_MainQuests.Count; i++)
        {
            BaseQuest dq = m_MainQuests[i];
            listID.Add(dq.id);
        }
        // Detach the claimed quest first so it stops receiving notifications once it leaves the
        // list.
        removeObserver(bq);

        ProfileManager.Instance.GetMyProfile().OnClaimMainQuest(bq);

        // The new quest is sized from the profile's main quest level as read after
        // OnClaimMainQuest has run.
        int level = ProfileManager.Instance.GetMyProfile().m_MainQuestLevel;
        BaseQuest newDail = GetRandomMainQuest(rank, listID);
        newDail.GenerateMainQuestByLevel(level);
        newDail.inUserID = bq.inUserID;
        // Rewards use the new quest's generated level together with the claimed quest's rank.
        ItemPackage rewards = GetRewards(newDail.level, rank);
        newDail.Accept(rewards);
        // Overwrites in place, so the other two slots and their order are untouched.
        m_MainQuests[bq.inUserID] = newDail;
        addObserver(newDail);
        ProfileManager.Instance.GetMyProfile().SetMainQuests(m_MainQuests);
        return newDail;
    }

    /// <summary>
    /// Rebuilds quests and observers from saved data. With fewer than three saved quests, each is
    /// reloaded into its slot and new ones are appended until there are three. With three or more,
    /// all are reloaded and any with a zero reward amount gets a fresh reward. New quests are also
    /// added to the mainQuests argument itself, which is what ends the while loops, so the caller's
    /// list grows too.
    /// </summary>
    public void LoadMainQuest(List<BaseQuest> mainQuests)
    {
        // Clearing both first lets this run again without stacking duplicate observers or quests.
        clearObserver();
        m_MainQuests.Clear();
        List<int> listID = new List<int>();
        if (mainQuests.Count < 3)
        {
            for (int i = 0; i < mainQuests.Count; i++)
            {
                BaseQuest savedQuest = mainQuests[i];
                BaseQuest dq = ReloadMainQuest(savedQuest);
                // Slot number follows saved order, so list index and inUserID agree.
                dq.inUserID = i;
                dq.Reload();
                // Saved ids feed the random draw below so topped-up quests avoid ids already held.
                listID.Add(savedQuest.id);
                addObserver(dq);
                m_MainQuests.Add(dq);
            }

            int level = ProfileManager.Instance.GetMyProfile().m_MainQuestLevel;
            bool isNewPlayer = ProfileManager.Instance.GetMyProfile().IsNewPlayer;
            // A new player's quests come from a fixed id order: with no saved quests they get 13,
            // 12, 11; with one saved quest, 13 and 12. count indexes this list, and at most three
            // entries are read.
            if (isNewPlayer)
            {
                List<int> firstMainQuest = new List<int>();
                firstMainQuest.Add(13);
                firstMainQuest.Add(12);
                firstMainQuest.Add(11);

                int count = 0;
                while (mainQuests.Count < 3)
                {
                    int mainQuestCount = mainQuests.Count;
                    // The current count doubles as the rank. Starting empty, slots 0, 1, 2 get
                    // GetRewards ranks 0, 1, 2, which give normal, normal and hard reward tables.
                    BaseQuest newDQ = CreateNewMainQuestByID(firstMainQuest[count], mainQuestCount);
                    newDQ.GenerateMainQuestByLevel(level);
                    newDQ.inUserID = mainQuests.Count;
                    ItemPackage rewards = GetRewards(newDQ.level, mainQuestCount);
                    newDQ.Accept(rewards);
                    mainQuests.Add(newDQ);

                    addObserver(newDQ);
                    m_MainQuests.Add(newDQ);
                    count++;
                }
            }
            //Random new quest
            else
            {
                while (mainQuests.Count < 3)
                {
                    int mainQuestCount = mainQuests.Count;
                    // Same top-up, but each quest is drawn at random from ids not among the saved
                    // quests.
                    BaseQuest newDQ = GetRandomMainQuest(mainQuestCount, listID);
                    newDQ.GenerateMainQuestByLevel(level);
                    newDQ.inUserID = mainQuests.Count;
                    ItemPackage rewards = GetRewards(newDQ.level, mainQuestCount);
                    newDQ.Accept(rewards);
                    mainQuests.Add(newDQ);

                    addObserver(newDQ);
                    m_MainQuests.Add(newDQ);
                }
            }
        }
        else
        {
            for (int i = 0; i < mainQuests.Count; i++)
            {
                BaseQuest savedQuest = mainQuests[i];

                BaseQuest dq = ReloadMainQuest(savedQuest);
                dq.inUserID = i;
                dq.Reload();
                // A zero amount means the saved quest has no reward, so one is drawn from its
                // level and rank; quests that already have a reward keep it.
                if(dq.rewards.amount == 0)
                {
                    ItemPackage rewards = GetRewards(dq.level, dq.rank);
                    dq.rewards = rewards;
                }

                addObserver(dq);
                m_MainQuests.Add(dq);
            }
        }
        ProfileManager.Instance.GetMyProfile().SetMainQuests(m_MainQuests);
    }

    /// <summary>
    /// Turns a saved quest into the concrete class for its id by serializing it to JSON and
    /// deserializing into that class, so fields with matching names carry over and the subclass's
    /// own behaviour applies. For example, a quest with id 3 comes back as Quest_WinLevel. An id
    /// outside 1 to 15 returns the same object unchanged.
    /// </summary>
    private BaseQuest ReloadMainQuest(BaseQuest dq)
    {
        string str = JsonConvert.SerializeObject(dq);
        switch (dq.id)
        {
            case 1:
                Quest_DestroyEnemy dq1 = JsonConvert.DeserializeObject<Quest_DestroyEnemy>(str);
                return dq1;
            case 2:
                Quest_DestroyBoss dq2 = JsonConvert.DeserializeObject<Quest_DestroyBoss>(str);
                return dq2;
            case 3:
                Quest_WinLevel dq3 = JsonConvert.DeserializeObject<Quest_WinLevel>(str);
                return dq3;
            case 4:
                Quest_UseBooster dq4 = JsonConvert.DeserializeObject<Quest_UseBooster>(str);
                return dq4;
            case 5:
                Quest_UseSuperBooster dq5 = JsonConvert.DeserializeObject<Quest_UseSuperBooster>(str);
                return dq5;
            case 6:
                Quest_PlayEndlessMode dq6 = JsonConvert.DeserializeObject<Quest_PlayEndlessMode>(str);
                return dq6;
            case 7:
                Quest_ReachDestroyedEnemyEndlessMode dq7 = JsonConvert.DeserializeObject<Quest_ReachDestroyedEnemyEndlessMode>(str);
                return dq7;
            case 8:
                Quest_UpgradeMainShip dq8 = JsonConvert.DeserializeObject<Quest_UpgradeMainShip>(str);
                return dq8;
            case 9:
                Quest_UpgradeTinyShip dq9 = JsonConvert.DeserializeObject<Quest_UpgradeTinyShip>(str);
                return dq9;
            case 10:
                Quest_UpgradePowerCore dq10 = JsonConvert.DeserializeObject<Quest_UpgradePowerCore>(str);
                return dq10;
            case 11:
                Quest_DestroyMediumEnemy dq11 = JsonConvert.DeserializeObject<Quest_DestroyMediumEnemy>(str);
                return dq11;
            case 12:
                Quest_DestroySmallEnemy dq12 = JsonConvert.DeserializeObject<Quest_DestroySmallEnemy>(str);
                return dq12;
            case 13:
                Quest_PassOneLevel dq13 = JsonConvert.DeserializeObject<Quest_PassOneLevel>(str);
                return dq13;
            case 14:
                Quest_PvPPlayTime dq14 = JsonConvert.DeserializeObject<Quest_PvPPlayTime>(str);
                return dq14;
            case 15:
                Quest_DestroyTowerEnemy dq15 = JsonConvert.DeserializeObject<Quest_DestroyTowerEnemy>(str);
                return dq15;

        }
        return dq;
    }
    /// <summary>
    /// Builds one fresh candidate for each of ten ids (1, 2, 4, 5, 7, 11, 12, 13, 14, 15) at the
    /// given rank, drops every candidate whose id is in exceptIDs, and draws one of the rest. Ids
    /// 3, 6, 8, 9 and 10 are never drawn here, although ReloadMainQuest can restore them.
    /// </summary>
    public BaseQuest GetRandomMainQuest(int difficultyRank, List<int> exceptIDs)
    {
        List<BaseQuest> allQuests = new List<BaseQuest>();
        ChanceTable<BaseQuest> randomPool = new ChanceTable<BaseQuest>();

        //Quest 1
        Quest_DestroyEnemy q1 = (Quest_DestroyEnemy)CreateNewMainQuestByID(1, difficultyRank);
        // The casts hold because CreateNewMainQuestByID returns exactly this class for each of
        // these ids.
        allQuests.Add(q1);

        //Quest 2
        Quest_DestroyBoss q2 = (Quest_DestroyBoss)CreateNewMainQuestByID(2, difficultyRank);
        allQuests.Add(q2);

        //Quest 4
        Quest_UseBooster q4 = (Quest_UseBooster)CreateNewMainQuestByID(4, difficultyRank);
        allQuests.Add(q4);

        //Quest 5
        Quest_UseSuperBooster q5 = (Quest_UseSuperBooster)CreateNewMainQuestByID(5, difficultyRank);
        allQuests.Add(q5);

        //Quest 7
        Quest_ReachDestroyedEnemyEndlessMode q7 = (Quest_ReachDestroyedEnemyEndlessMode)CreateNewMainQuestByID(7, difficultyRank);
        allQuests.Add(q7);

        //Quest 12
        Quest_DestroySmallEnemy q12 = (Quest_DestroySmallEnemy)CreateNewMainQuestByID(12, difficultyRank);
        allQuests.Add(q12);

        //Quest 11
        Quest_DestroyMediumEnemy q11 = (Quest_DestroyMediumEnemy)CreateNewMainQuestByID(11, difficultyRank);
        allQuests.Add(q11);

        //Quest 15
        Quest_DestroyTowerEnemy q15 = (Quest_DestroyTowerEnemy)CreateNewMainQuestByID(15, difficultyRank);
        allQuests.Add(q15);

        //Quest 14
        Quest_PvPPlayTime q14 = (Quest_PvPPlayTime)CreateNewMainQuestByID(14, difficultyRank);
        allQuests.Add(q14);

        //Quest 13
        Quest_PassOneLevel q13 = (Quest_PassOneLevel)CreateNewMainQuestByID(13, difficultyRank);
        allQuests.Add(q13);

        //Remove duplicate quest
        for (int i = 0; i < exceptIDs.Count; i++)
        {
            int id = exceptIDs[i];
            RemoveExceptQuest(id, allQuests);
        }

        for (int i = 0; i < allQuests.Count; i++)
        {
            BaseQuest quest = allQuests[i];
            // Each remaining candidate is added with the same number, 1.
            randomPool.addItem(quest, 1);
        }

        return randomPool.GetRandomItem();
    }
    /// <summary>
    /// Maps a quest id to a new quest at the given rank; ids 3, 6 and any id not listed return
    /// null. Ids 8, 9 and 10 ignore difficultyRank and always use constructor arguments 2 and 1.
    /// </summary>
    public BaseQuest CreateNewMainQuestByID(int id, int difficultyRank)
    {
        switch (id)
        {
            case 1:
                Quest_DestroyEnemy q1 = new Quest_DestroyEnemy(difficultyRank, true);
                return q1;
            case 2:
                Quest_DestroyBoss q2 = new Quest_DestroyBoss(difficultyRank, true);
                return q2;
            case 4:
                List<PreBoosterType> boosterTypes = new List<PreBoosterType>();
                boosterTypes.Add(PreBoosterType.B_BOOSTER);
                boosterTypes.Add(PreBoosterType.DOUBLE_COIN);
                boosterTypes.Add(PreBoosterType.MAGNET);
                boosterTypes.Add(PreBoosterType.MAX_HP);
                // Integer Random.Range excludes its upper bound, so this picks one of the four
                // booster types.
                Quest_UseBooster q4 = new Quest_UseBooster(difficultyRank, boosterTypes[Random.Range(0, boosterTypes.Count)], true);
                return q4;
            case 5:
                List<SuperPreBoosterType> preBoosterTypes = new List<SuperPreBoosterType>();
                preBoosterTypes.Add(SuperPreBoosterType.SUPER_BOOM);
                preBoosterTypes.Add(SuperPreBoosterType.SUPER_SHIELD);
                // Picks one of the two super booster types the same way.
                Quest_UseSuperBooster q5 = new Quest_UseSuperBooster(difficultyRank, preBoosterTypes[Random.Range(0, preBoosterTypes.Count)], true);
                return q5;
            case 7:
                Quest_ReachDestroyedEnemyEndlessMode q7 = new Quest_ReachDestroyedEnemyEndlessMode(difficultyRank, true);
                return q7;
            case 8:
                Quest_UpgradeMainShip q8 = new Quest_UpgradeMainShip(2, 1);
                return q8;
            case 9:
                Quest_UpgradeTinyShip q9 = new Quest_UpgradeTinyShip(2, 1);
                return q9;
            case 10:
                Quest_UpgradePowerCore q10 = new Quest_UpgradePowerCore(2, 1);
                return q10;
            case 11:
                Quest_DestroyMediumEnemy q11 = new Quest_DestroyMediumEnemy(difficultyRank, true);
                return q11;
            case 12:
                Quest_DestroySmallEnemy q12 = new Quest_DestroySmallEnemy(difficultyRank, true);
                return q12;
            case 13:
                Quest_PassOneLevel q13 = new Quest_PassOneLevel(difficultyRank, true);
                return q13;
            case 14:
                Quest_PvPPlayTime q14 = new Quest_PvPPlayTime(difficultyRank, true);
                return q14;
            case 15:
                Quest_DestroyTowerEnemy q15 = new Quest_DestroyTowerEnemy(difficultyRank, true);
                return q15;

        }
        return null;
    }
    public override void Notify(MissionTargetID id, string info)
    {
        
        // The base notification goes out first; then the UI event fires so the main quest display
        // can refresh.
        base.Notify(id, info);
        EventManager.TriggerEvent("UpdateMainQuestContent");
    }

    /// <summary>
    /// Removes every quest with the given id in place. The index advances only when nothing was
    /// removed, because removal shifts the next element into position i.
    /// </summary>
    private void RemoveExceptQuest(int id, List<BaseQuest> chanceList)
    {
        int i = 0;
        while (i < chanceList.Count)
        {
            BaseQuest quest = chanceList[i];
            if (quest.id == id)
            {
                chanceList.Remove(quest);
            }
            else
            {
                i++;
            }
        }
    }
    /// <summary>
    /// Difficulty 1, 2 and 3 map to normal, hard and crazy tables; any other value, such as the 0
    /// passed for a first slot, uses the normal table.
    /// </summary>
    public ItemPackage GetRewards(int _level, int _dif)
    {
        switch (_dif)
        {
            case 1:
                return GetNormalRewards(_level);
            case 2:
                return GetHardRewards(_level);
            case 3:
                return GetCrazyRewards(_level);
        }
        return GetNormalRewards(_level);
    }

    /// <summary>
    /// Draws an item kind, then sizes it at difficulty 1. The numbers passed to addItem total 100:
    /// gold 90, gem 5, normal box 5, while epic box and star are listed with 0.
    /// </summary>
    public ItemPackage GetNormalRewards(int _level)
    {
        ChanceTable<Item> list = new ChanceTable<Item>();
        list.addItem(Item.GOLD, 90);
        list.addItem(Item.GEM, 5);
        list.addItem(Item.NORMAL_BOX, 5);
        list.addItem(Item.EPIC_BOX, 0);
        list.addItem(Item.STAR, 0);
        Item it = list.GetRandomItem();
        ItemPackage random = GetRewardByItem(it, _level, 1);
        return random;
    }
    /// <summary>
    /// Numbers total 100: gold 65, gem 5, normal box 10, star 20. The amount is computed at
    /// difficulty 2.
    /// </summary>
    public ItemPackage GetHardRewards(int _level)
    {
        ChanceTable<Item> list = new ChanceTable<Item>();
        list.addItem(Item.GOLD, 65);
        list.addItem(Item.GEM, 5);
        list.addItem(Item.NORMAL_BOX, 10);
        list.addItem(Item.EPIC_BOX, 0);
        list.addItem(Item.STAR, 20);
        Item it = list.GetRandomItem();
        ItemPackage random = GetRewardByItem(it, _level, 2);
        return random;

    }
    /// <summary>
    /// Numbers total 100: gold 55, gem 8, normal box 15, epic box 2, star 20. The amount is also
    /// computed at difficulty 2, so this table changes which item is drawn but not its size.
    /// </summary>
    public ItemPackage GetCrazyRewards(int _level)
    {
        ChanceTable<Item> list = new ChanceTable<Item>();
        list.addItem(Item.GOLD, 55);
        list.addItem(Item.GEM, 8);
        list.addItem(Item.NORMAL_BOX, 15);
        list.addItem(Item.EPIC_BOX, 2);
        list.addItem(Item.STAR, 20);
        Item it = list.GetRandomItem();
        ItemPackage random = GetRewardByItem(it, _level, 2);
        return random;

    }
    /// <summary>
    /// Any item kind not listed falls back to a gold reward.
    /// </summary>
    ItemPackage GetRewardByItem(Item _it, int _level, int _dif)
    {
        switch (_it)
        {
            case Item.GOLD:
                return GetGoldRewards(_level, _dif);
            case Item.GEM:
                return GetGemRewards(_level, _dif);
            case Item.NORMAL_BOX:
                return GetBoxRewards(_level, _dif);
            case Item.EPIC_BOX:
                return GetEpicBoxRewads(_level, _dif);
            case Item.STAR:
                return GetStarsRewards(_level, _dif);
        }
        return GetGoldRewards(_level, _dif);
    }
    /// <summary>
    /// Base 1000 gold up to level 10; from level 11, each block of five levels adds 1000, so levels
    /// 11 to 15 give 2000 and 16 to 20 give 3000. The total is then multiplied by 1, 1.2 or 1.5 for
    /// difficulty 1, 2 or 3 (other values keep 1) and truncated: level 16 at difficulty 2 gives
    /// 3600.
    /// </summary>
    ItemPackage GetGoldRewards(int _level, int _dif)
    {
        int gold = 1000;
        int firstRequire = 10;
        int plus = 1000;
        if (_level > firstRequire)
        {
            // Integer division sets the step: level 11 gives (11-10-1)/5+1 = 1, level 15 gives
            // 4/5+1 = 1, and level 16 gives 5/5+1 = 2.
            int extra = (_level - firstRequire - 1) / 5 + 1;
            gold += plus * extra;
        }
        float dif_rate = 1;
        switch (_dif)
        {
            case 1:
                dif_rate = 1;
                break;
            case 2:
                dif_rate = 1.2f;
                break;
            case 3:
                dif_rate = 1.5f;
                break;

        }
        gold = (int)(gold * dif_rate);
        ItemPackage itp = new ItemPackage();
        itp.item = Item.GOLD;
        itp.SetAmount(gold);
        return itp;
    }

    /// <summary>
    /// Same stepping as gold with base 5 and step 1: level 16 gives 7 gems; at difficulty 2 that is
    /// 8.4, truncated to 8; at difficulty 3, 10.5 becomes 10.
    /// </summary>
    public ItemPackage GetGemRewards(int _level, int _dif)
    {
        int gem = 5;
        int firstRequire = 10;
        int plus = 1;
        if (_level > firstRequire)
        {
            int extra = (_level - firstRequire - 1) / 5 + 1;
            gem += plus * extra;
        }
        float dif_rate = 1f;
        switch (_dif)
        {
            case 1:
                dif_rate = 1;
                break;
            case 2:
                dif_rate = 1.2f;
                break;
            case 3:
                dif_rate = 1.5f;
                break;
        }
        gem = (int)(gem * dif_rate);
        ItemPackage itp = new ItemPackage();
        itp.item = Item.GEM;
        itp.SetAmount(gem);
        return itp;
    }
    /// <summary>
    /// One box, two at difficulty 3; the level does not change the amount.
    /// </summary>
    public ItemPackage GetBoxRewards(int _level, int _dif)
    {
        int boxes = 1;
        float dif_rate = 1;
        switch (_dif)
        {
            case 1:
                dif_rate = 1;
                break;
            case 2:
                dif_rate = 1f;
                break;
            case 3:
                dif_rate = 2f;
                break;
        }
        boxes = (int)(boxes * dif_rate);
        ItemPackage itp = new ItemPackage();
        itp.item = Item.NORMAL_BOX;
        itp.SetAmount(boxes);
        return itp;
    }
    /// <summary>
    /// One star, two at difficulty 3; the level does not change the amount.
    /// </summary>
    public ItemPackage GetStarsRewards(int _level, int _dif)
    {
        int star = 1;
        float dif_rate = 1;
        switch (_dif)
        {
            case 1:
                dif_rate = 1;
                break;
            case 2:
                dif_rate = 1f;
                break;
            case 3:
                dif_rate = 2f;
                break;
        }
        star = (int)(star * dif_rate);
        ItemPackage itp = new ItemPackage();
        itp.item = Item.STAR;
        itp.SetAmount(star);
        return itp;
    }
    /// <summary>
    /// Always one epic box, since every difficulty keeps the rate at 1.
    /// </summary>
    public ItemPackage GetEpicBoxRewads(int _level, int _dif)
    {
        int boxes = 1;
        float dif_rate = 1;
        switch (_dif)
        {
            case 1:
                dif_rate = 1;
                break;
            case 2:
                dif_rate = 1f;
                break;
            case 3:
                dif_rate = 1f;
                break;
        }
        boxes = (int)(boxes * dif_rate);
        ItemPackage itp = new ItemPackage();
        itp.item = Item.EPIC_BOX;
        itp.SetAmount(boxes);
        return itp;
    }
}
