/*
 * Holds one player's saved progress and inventory, and the rules that change it: currency, ships
 * and parts, cards and skills, boosters, per-level stars and scores, quests, VIP rank, PvP
 * standing, timed refills and sale offers. The whole object is serialized with LitJson, which
 * writes public fields and properties, so runtime values such as dates, float PvP counters and
 * parsed score tables keep public string mirrors. SaveDataToLocal refreshes those mirrors before
 * writing, and LoadLocalProfile parses them back. A fresh profile goes through CreateNewPlayer and
 * a restored one through LoadLocalProfile; both pad the per-level lists to LevelMax and rebuild
 * derived lists before other methods index into them. Update reads Time.deltaTime, so it expects
 * one call per frame to advance online time, the save throttle and the refill timers.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.IO;
using LitJson;
public class PlayerProfile  {
    /// <summary>
    /// "-1" stands for no linked account; GetUniqueID then falls back to the device ID from
    /// GameManager.
    /// </summary>
    public string m_FacebookID = "-1";
    public string m_FacebookName = string.Empty;
    public int m_Gold;
    public int m_Diamond;
    public int m_SelectedLevel = 1;
    public int m_OnceMainWeaponLevel = 1;
    public int m_OnceSubShipLevel = 1;
    public int m_OnceShieldLevel = 1;
    public int m_SelectedControlMode = 1;
    public int m_IndexLevelPass;
    public int m_DoubleGoldState; //0 mac dinh (chua mua); 1 da mua
    public int m_UsingThisReplaceTime=0;//0 chua reselect; 1 da reselect
    public int m_HasRemoveAds;
    /// <summary>
    /// Count of free reselects: HasFreeReselectTime tests it above zero, ConsumeFreeReselectTime
    /// decrements it and AddFreeReselectTime raises it.
    /// </summary>
    public int m_ReselectFreeTime=1;
    public int m_ReviveFreeTime=1;
    /// <summary>
    /// Cycles 1..28 through IncreaseDailyGift, while m_DailyGiftIndex below cycles 0..27 through
    /// OnClaimDailyGift; the two counters are kept separately.
    /// </summary>
    public int m_CurrentDailyGift;
    /// <summary>
    /// Set to 1 by ExecuteVipPermanentBenefit once the VIP rank is above 9; HasPermanentReselect
    /// compares it with 1.
    /// </summary>
    public int m_PermanentReselect;//false
    public int m_DailyGiftIndex=0;
    public int m_EndlessLevel=1;
    public int m_MaxCarriableSuperShield=1;
    public int m_MaxCarriableSuperBoom=1;
    /// <summary>
    /// Raised to 5 by ExecuteVipPermanentBenefit and UpdateMaxDailyTask once the VIP rank is above
    /// 5.
    /// </summary>
    public int m_MaxDailyQuestAmount=4;
    public int m_MaxReviveTime=1;
    public int m_PvPRank=1;
    public int m_VipPoint;
    public int m_VipRank;
    public int m_RemainingSpinTime=1;
    public int m_OwnerSpinTime=1;
    /// <summary>
    /// Lowered to 15 by ExecuteVipPermanentBenefit when the VIP rank is above 1; CreateNewPlayer
    /// sets it back to 30.
    /// </summary>
    public int m_FreeSpinReloadTime=30;
    public int m_TotalBoughtGem;
    public int m_TotalStorageNormalBox;
    public int m_TotalStorageEpicBox;
    /// <summary>
    /// Added on top of the star count computed from level results; GetTotalStar returns m_TotalStar
    /// + m_OffsetStar.
    /// </summary>
    public int m_OffsetStar;
    public int m_CheckCoolDownDoubleFirstGem;
    /// <summary>
    /// Count of premium select games. While it is above zero, GetDefaultSelectedParts returns the
    /// stored default parts and IsGoodToUseDefaultShip is true. ActivePremiumSub1 adds 100 to it.
    /// </summary>
    public int m_TotalDefaultGame;
    public int m_TotalGotPremiumGift;
    /// <summary>
    /// One-based PvP level: UpPvPLevelByPvPPoint sets it to the index of the highest threshold
    /// reached plus one.
    /// </summary>
    public int m_pvp_level =1;
    public int m_pvp_point;
    public int m_rank_icon_id;
    /// <summary>
    /// Upgrade discount percentage, 15 while the premium subscription is active and 0 otherwise.
    /// </summary>
    public int m_UpgradeDiscountPer;
    public int m_MainQuestLevel;
    public int m_MainQuestExperience;
    public string m_pvp_name = string.Empty;
    /// <summary>
    /// These private floats are not written to JSON. The public string fields below carry them, and
    /// LoadLocalProfile parses them back, falling back to 0 when a string does not parse.
    /// </summary>
    float m_win_rate;
    float m_pvp_lose;
    float m_pvp_win;
    public string m_win_rate_string = "0";
    public string m_pvp_lose_string = "0";
    public string m_pvp_win_string = "0";
    public string m_LinkedFacebook = string.Empty;
    /// <summary>
    /// String mirrors of the private DateTime and double fields. "-1" in
    /// m_sLastTimeAcceptDailyQuest means no daily quest was ever accepted, and an empty premium
    /// expiry string means no running subscription.
    /// </summary>
    public string m_sDailyGiftTime = string.Empty,
    m_sCurrentCountingOnlineDate = string.Empty,
    m_sCurrentOnlineTime="0" ,
    m_sLastTimeAcceptDailyQuest = "-1",
    m_sPremiumSub1ExpiryDateTime = string.Empty,
    m_sDoubleFirstGemBegin;

    /// <summary>
    /// String mirror of m_TotalPlayTime, refreshed by SaveDataToLocal and parsed by
    /// LoadTotalPlayTime.
    /// </summary>
    public string m_sTotalPlayTime="0";
    public bool m_IsDoubleFirstGem;
    public bool m_IsActivePremiumSub1;
    /// <summary>
    /// The five refill units are built again with the same arguments in CreateNewPlayer.
    /// LoadLocalProfile calls Load on each, Update advances them, and SetMaxLife changes the life
    /// unit's maximum.
    /// </summary>
    public TimeRefillUnit m_LifeRefill=new TimeRefillUnit(1200,10,10,"LifeTime");
    public TimeRefillUnit m_FreeSpinRefill = new TimeRefillUnit(1800, 1, 1, "SpinTime");
    public TimeRefillUnit m_AdsSpinRefill = new TimeRefillUnit(1800, 1, 1, "AdsSpinTime");
    public TimeRefillUnit m_FreeNormalBoxRefill = new TimeRefillUnit(3600, 1, 1, "NormalBoxTime");
    public TimeRefillUnit m_AdsNormalBoxRefill = new TimeRefillUnit(1800, 1, 1, "AdsNormalBoxTime");
    /// <summary>
    /// Parts owned per type. An entry with level 0 holds collected pieces but is not unlocked, so
    /// the ID lists and the Get*MachineParts methods leave it out.
    /// </summary>
    public List<MachinePart> m_MainShips = new List<MachinePart>();
    public List<MachinePart> m_CorePowers = new List<MachinePart>();
    public List<MachinePart> m_SubShips = new List<MachinePart>();
    /// <summary>
    /// Three entries: index 0 main, 1 sub, 2 core, written by SetMainPart, SetSubPart and
    /// SetShieldPart. GetUsingPartID indexes it with (int)PartType directly.
    /// </summary>
    public List<int> m_CurrentUsingParts = new List<int>();
    /// <summary>
    /// Filled with three entries by SetDefaultParts. SetDefaultPart writes by index and needs them
    /// present first.
    /// </summary>
    public List<int> m_DefaultUsingParts = new List<int>();
    /// <summary>
    /// Nine achievement levels, addressed by id - 1 in GetAchievementLevel and LevelUpAchievement.
    /// </summary>
    public List<int> m_Achievements = new List<int>();
    public List<int> m_CompletedAchievements = new List<int>();
    /// <summary>
    /// Four pre-booster counts indexed by (int)PreBoosterType; m_UsingPreBoost holds the matching
    /// in-match flags.
    /// </summary>
    public List<int> m_PreBoosters = new List<int>();
    /// <summary>
    /// Two persistent super pre-booster counts indexed by (int)SuperPreBoosterType.
    /// m_TempSuperPreBooster is the working copy used while selecting before a match.
    /// </summary>
    public List<int> m_SuperPreBooster = new List<int>();
    /// <summary>
    /// One game mode per level as an int, addressed by level - 1.
    /// </summary>
    public List<int> m_SelectedGameModeList = new List<int>();
    /// <summary>
    /// One pack ID per purchase, so an ID can repeat. m_ExecutedPack holds positions in this list,
    /// not pack IDs, for purchases whose VIP points were already credited.
    /// </summary>
    public List<int> m_BoughtPack = new List<int>();
    public List<int> m_ExecutedPack = new List<int>();
    /// <summary>
    /// Online reward IDs claimed in the current counting day; ResetOnlineTime clears it when the
    /// day rolls over.
    /// </summary>
    public List<int> m_ClaimedOnlineReward = new List<int>();
    /// <summary>
    /// Filled by ClaimVip with the package ID; IsClaimedVip and HasAnyVipToClaim look it up by rank
    /// number.
    /// </summary>
    public List<int> m_ClaimedVip = new List<int>();
    /// <summary>
    /// One comma-separated line per level, one value per GameMode, for example "0,0,0".
    /// UpdateScores parses it into m_ScoresByLevel and SaveScores rebuilds it.
    /// </summary>
    public List<string> m_ScoresByLevelStrings = new List<string>();
    /// <summary>
    /// One nine-character string per level, turned into LevelStars objects by LoadStars and written
    /// back by SaveStar.
    /// </summary>
    public List<string> m_StarByLevelStrings = new List<string>();
    public List<List<MachineEngagement>> m_MachineEngagements = new List<List<MachineEngagement>>(); //0 main 1 sub 2 core
    public List<Skill> m_Skills = new List<Skill>();
    public List<Card> m_Cards = new List<Card>();
    public List<BaseQuest> m_DailyQuests = new List<BaseQuest>();
    public List<BaseQuest> m_MainQuests = new List<BaseQuest>();
    /// <summary>
    /// -1 means no running sale. _SpecialOfferTimeBegin holds the sale start time as a string,
    /// parsed by GetTimeBeginSpecialOffer.
    /// </summary>
    public int _SaleIDCurrent=-1;
    public string _SpecialOfferTimeBegin=string.Empty;
    public int m_TotalDestroyedEnemy ;
    public int m_TotalKilledBoss ;
    public int m_TotalPlayedGame ;
    public int m_TotalWonPvPGame;
    public int m_TotalDestroyedEnemyEndlessMode;
    public int m_EndlessHighestScores;
    public bool IsCheckFixBoughtLastUpdate;
    public bool IsSavedDataToCloud;

    GameMode m_CurrentSelectedMode;

    /// <summary>
    /// Gold earned in the current stage, zeroed by ResetGoldEarn and raised by AddGoldEarn.
    /// </summary>
    int m_InStageGoldEarn;
    /// <summary>
    /// Recomputed from m_LevelStars by UpdateTotalStar, which overwrites anything AddStarAllLevel
    /// added.
    /// </summary>
    int m_TotalStar;
    /// <summary>
    /// Enemies destroyed in the current run. IncreaseDestroyedEnemy compares it with the endless
    /// high score, and ResetLastDestroyedEnemyAmount zeroes it.
    /// </summary>
    int m_LastDestroyedEnemyAmount;
    /// <summary>
    /// LevelMax is 50, taken from PVP_LEVEL_2. It is the length every per-level list is padded to.
    /// </summary>
    int LevelMax = PVP_LEVEL_2;
    int m_DemoMainShip = -1, m_DemoSubShip=-1;
    /// <summary>
    /// While above zero, IsGoodToShowUpgradeRemind returns false; ConsumeSuggestSkipTime never lets
    /// it go below zero.
    /// </summary>
    int m_SuggestSkipTime;
    int m_LoseStreak;

    /// <summary>
    /// Seconds before SaveDataToLocal may write again. Each write sets it to 5, and
    /// UpdateSaveCooldownTime subtracts frame time.
    /// </summary>
    float m_SaveCooldownTime;

    /// <summary>
    /// Four in-match flags. The field is private and not serialized, so both setup paths rebuild it
    /// as four false values.
    /// </summary>
    List<bool> m_UsingPreBoost = new List<bool>();
    /// <summary>
    /// IDs of parts with level above zero, rebuilt by the Update*IDs methods. The public getters
    /// hand out copies.
    /// </summary>
    List<int> m_MainShipIDs = new List<int>();
    List<int> m_CorePowerIDs = new List<int>();
    List<int> m_SubShipIDs = new List<int>();
    /// <summary>
    /// ActiveSuperBooster moves counts from here into m_UsingSuperPreBooster, and
    /// ClearActiveSuperBooster copies m_SuperPreBooster back here.
    /// </summary>
    List<int> m_TempSuperPreBooster = new List<int>();
    /// <summary>
    /// Parsed from m_StarByLevelStrings by LoadStars and written back to strings by SaveStar.
    /// </summary>
    List<LevelStars> m_LevelStars = new List<LevelStars>();
    /// <summary>
    /// Parsed per-level scores, indexed [level - 1][(int)GameMode].
    /// </summary>
    List<List<double>> m_ScoresByLevel = new List<List<double>>();
    /// <summary>
    /// Required online time per online package, in package order; goal i corresponds to reward ID i
    /// + 1 in HasAnyOnlineTimeToClaim.
    /// </summary>
    List<double> m_OnlineTimeGoals = new List<double>();
    /// <summary>
    /// Super boosters activated for the next match, keyed by type. Both setup paths clear it and
    /// re-add both keys with 0.
    /// </summary>
    Dictionary<SuperPreBoosterType, int> m_UsingSuperPreBooster = new Dictionary<SuperPreBoosterType, int>();

    bool IsHacked;
    bool isSelecting;
    bool isNewPlayer;

    double m_CurrentOnlineTime;
    double m_TotalPlayTime;

    DateTime m_DailyGiftTime;
    DateTime m_CurrentCountingOnlineDate;
    DateTime m_LastTimeAcceptDailyQuest;
    DateTime m_PremiumSub1ExpiryDateTime;

    BettingMode m_PvPBettingMode;
    PlayMode m_SelectedPlayMode;
    TRIAL_TYPE m_TrialType;

    /// <summary>
    /// Set by SetReselectNextGame and read by HasReselectNextGame; not part of the saved JSON.
    /// </summary>
    bool hasReselectNextGame;
    /// <summary>
    /// PvP point thresholds in ascending order. pvpLevelList holds them, and a player's PvP level
    /// is the index of the highest one reached plus one.
    /// </summary>
    const int PVP_LEVEL_1 = 0;
    const int PVP_LEVEL_2 = 50;
    const int PVP_LEVEL_3 = 100;
    const int PVP_LEVEL_4 = 200;
    const int PVP_LEVEL_5 = 500;
    const int PVP_LEVEL_6 = 1000;
    const int PVP_LEVEL_7 = 2000;
    const int PVP_LEVEL_8 = 5000;
    const int PVP_LEVEL_9 = 10000;
    const int PVP_LEVEL_10 = 20000;
    const int PVP_LEVEL_11 = 50000;
    const int PVP_LEVEL_12 = 100000;
    const int PVP_LEVEL_13 = 200000;
    const int PVP_LEVEL_14 = 500000;
    const int PVP_LEVEL_15 = 1000000;

    /// <summary>
    /// Built in the constructor and not serialized. A profile created by FromJsonString still gets
    /// it, because LitJson creates the object through the parameterless constructor.
    /// </summary>
    List<int> pvpLevelList;
    /// <summary>
    /// Consecutive failed file writes; reset to 0 after a successful write.
    /// </summary>
    int m_SaveTimeFail;

    /// <summary>
    /// Passed to SaveDataToJsonFile, which replaces the path with ProfileManager's cache file path
    /// before writing.
    /// </summary>
    public static string PLAYER_INFO_PATH = "PI";
    /// <summary>
    /// Public property, so the JSON holds it as well. CreateNewPlayer sets it to true.
    /// </summary>
    public bool IsNewPlayer
    {
        get
        {
            return isNewPlayer;
        }

        set
        {
            isNewPlayer = value;
        }
    }

    /// <summary>
    /// Runs for both new and deserialized profiles, so the PvP thresholds are available before any
    /// PvP method runs.
    /// </summary>
    public PlayerProfile()
    {
        pvpLevelList = new List<int> { PVP_LEVEL_1, PVP_LEVEL_2,PVP_LEVEL_3,PVP_LEVEL_4,PVP_LEVEL_5, PVP_LEVEL_6, PVP_LEVEL_7, PVP_LEVEL_8, PVP_LEVEL_9, PVP_LEVEL_10
                                    ,PVP_LEVEL_11,PVP_LEVEL_12,PVP_LEVEL_13,PVP_LEVEL_14,PVP_LEVEL_15
                                     };
    }

    /// <summary>
    /// Builds the starting state for a first launch. It resets counters, unlocks parts 1 and 2 of
    /// each type, pads the per-level lists to LevelMax, fills boosters and achievements, then calls
    /// game-data and quest managers that read this state. The lists it appends to are assumed
    /// empty, so calling it on a loaded profile would add a second set of entries.
    /// </summary>
    public void CreateNewPlayer()
    {
        // Fresh refill units replace any that a previous load might have left.
        m_LifeRefill = new TimeRefillUnit(1200, 10, 10, "LifeTime");
        m_FreeSpinRefill = new TimeRefillUnit(1800, 1, 1, "SpinTime");
        m_AdsSpinRefill = new TimeRefillUnit(1800, 1, 1, "AdsSpinTime");
        m_FreeNormalBoxRefill = new TimeRefillUnit(3600, 1, 1, "NormalBoxTime");
        m_AdsNormalBoxRefill = new TimeRefillUnit(1800, 1, 1, "AdsNormalBoxTime");
        _SaleIDCurrent = -1;

        m_OnceMainWeaponLevel = 1;
        m_OnceSubShipLevel = 1;
        m_OnceShieldLevel = 1;
        m_IndexLevelPass=0;
        m_UsingThisReplaceTime = 0;
        m_HasRemoveAds = 0;
        m_ReselectFreeTime = 1;
        m_ReviveFreeTime = 1;
        m_CurrentDailyGift = 0;
        m_PermanentReselect = 0;
        m_DailyGiftIndex = 0;
        m_MaxDailyQuestAmount = 4;
        m_FreeSpinReloadTime = 30;
        m_MaxReviveTime = 1;
        m_VipRank = 0;
        m_TotalDefaultGame = 0;

        // The gift time is set one day in the past. The next midnight after it has then already
        // passed, so IsLoginInNewDay returns true on the first launch. Parsing the string back
        // keeps the DateTime equal to what will be saved.
        m_sDailyGiftTime = (DateTime.Now - new TimeSpan(1, 0, 0, 0)).ToString();
        m_DailyGiftTime = DateTime.Parse(m_sDailyGiftTime);

        // The online-time counting day starts now; UpdateOnlineTime resets the counter once the
        // following midnight passes.
        m_sCurrentCountingOnlineDate =DateTime.Now.ToString();
        m_CurrentCountingOnlineDate = DateTime.Parse(m_sCurrentCountingOnlineDate);

        m_sCurrentOnlineTime = "0";
        m_CurrentOnlineTime = Double.Parse(m_sCurrentOnlineTime);

        m_sPremiumSub1ExpiryDateTime = string.Empty;
        m_CheckCoolDownDoubleFirstGem = 0;
        m_sDoubleFirstGemBegin = DateTime.Now.ToString();
        m_IsDoubleFirstGem = false;
        m_IsActivePremiumSub1 = false;
        isNewPlayer = true;
        m_MainQuestLevel = 1;
        m_MainQuestExperience = 0;
        _SpecialOfferTimeBegin = DateTime.Now.ToString();

        // One engagement list each for main, sub and core, indexed by SubMachine in the
        // AddEngagementPointTo* methods.
        for (int i=0;i<3;i++)
        {
            List<MachineEngagement> temp = new List<MachineEngagement>();
            m_MachineEngagements.Add(temp);
        }

        // Part IDs 1 and 2 of every type start unlocked. Unlock* fetches a fresh part from game
        // data and rebuilds the matching ID list.
        for (int i = 0; i < 2; i++)
        {
            int id = i + 1;
            UnlockMainShip(id);
            m_MainShipIDs.Add(id);
        }

        for (int i = 0; i < 2; i++)
        {
            int id = i + 1;
            UnlockCorePower(id);
            m_CorePowerIDs.Add(id);
        }

        for (int i = 0; i < 2; i++)
        {
            int id = i + 1;
            UnlockSubShip(id);
            m_SubShipIDs.Add(id);
        }

        // Every level starts in NORMAL mode; 50 entries for LevelMax 50.
        for (int i = 0; i < LevelMax; i++)
        {
            m_SelectedGameModeList.Add((int)GameMode.NORMAL);
        }

        // The current selection starts as part 1 for main, sub and core.
        for (int i = 0; i < 3; i++)
        {
            m_CurrentUsingParts.Add(1);			
		}

        // Each level starts with a nine-zero star string.
        while (m_StarByLevelStrings.Count < LevelMax)
        {
            string s = "000000000";
            m_StarByLevelStrings.Add(s);
        }

        // Nine achievements, all at level 0 and not completed.
        for (int i = 0; i < 9; i++)
        {
            m_Achievements.Add(0);
            m_CompletedAchievements.Add(0);
        }

        // Each level starts with three zero scores.
        while (m_ScoresByLevelStrings.Count < LevelMax)
        {
            string s = "0,0,0";
            m_ScoresByLevelStrings.Add(s);
        }
        
        // LoadStars must run after the padding so m_LevelStars holds LevelMax entries for SetStar
        // and the star getters.
        LoadStars();

        // The skill and card lists are normally empty at this point; the loops only initialize
        // entries that are already present.
        for (int i = 0, count = m_Skills.Count; i < count; ++i)
        {
            Skill skill = m_Skills[i];
            skill.InitSkillInfo();
            skill.UpdateValue();
        }

        for (int i = 0, count = m_Cards.Count; i < count; ++i)
        {
            Card skill = m_Cards[i];
            skill.InitCardInfo();
            skill.UpdateValue();
        }
        m_UsingPreBoost.Clear();
        // Four pre-boosters with one of each, all switched off.
        for(int i = 0; i < 4; i++)
        {
            m_PreBoosters.Add(1);
            m_UsingPreBoost.Add(false);
        }
        // Two super pre-boosters with one of each, mirrored into the working copy.
        for (int i = 0; i < 2; i++)
        {
            m_SuperPreBooster.Add(1);
            m_TempSuperPreBooster.Add(1);
        }
        // Dictionary.Add throws on a key that is already present, so the dictionary is cleared
        // before both keys are added.
        m_UsingSuperPreBooster.Clear();
        m_UsingSuperPreBooster.Add(SuperPreBoosterType.SUPER_BOOM, 0);
        m_UsingSuperPreBooster.Add(SuperPreBoosterType.SUPER_SHIELD, 0);
        // Parses the "0,0,0" strings into m_ScoresByLevel so GetScoresByLevel can index it.
        UpdateScores();

        m_SelectedLevel=1;

        // Starting gold is 500, the value of PVP_LEVEL_5.
        m_Gold = PVP_LEVEL_5;
        m_Diamond = 0;
        m_TotalStar = 0;
        m_OffsetStar = 0;

        m_SelectedControlMode = 1;
        m_TotalDestroyedEnemy = 0;
        m_TotalDestroyedEnemyEndlessMode = 0;
        m_TotalKilledBoss = 0;
        // Refreshes the IAP package state in game data and the carry limits for the VIP rank,
        // which is 0 here.
        GameManager.Instance.GetGameData().UpdateIAPPackageState();
        UpdateMaxCarriableSuperBooster();

       
        // The sale check and quest setup come last because they read the state prepared above.
        LoadOnlineGoals();
        CheckPackSale();
        ProfileManager.Instance.DailyQuestManager.CreateNewQuestList();
        ProfileManager.Instance.MainQuestManager.LoadMainQuest(m_MainQuests);
        IsCheckFixBoughtLastUpdate = true;
        ProfileManager.Instance.LoadDeviePieceToSell();
    }

    public int GetMaxLevel() {
        return LevelMax;
    }

    /// <summary>
    /// Rebuilds runtime state after the JSON has been mapped back into the public fields. It parses
    /// string mirrors into dates and numbers, migrates skills that carry card IDs into cards, pads
    /// lists to their required lengths, recomputes derived totals and ID lists, reapplies VIP
    /// effects, then refreshes quests, sales and the double-gem offer. Later steps rely on earlier
    /// ones, for example LoadStars before UpdateTotalStar.
    /// </summary>
    public void LoadLocalProfile()
    {
        // Double.Parse throws if the saved play-time string does not parse; the PvP strings below
        // use TryParse instead.
        LoadTotalPlayTime();
        m_LifeRefill.Load();
        m_FreeSpinRefill.Load();
        m_AdsSpinRefill.Load();
        m_FreeNormalBoxRefill.Load();
        m_AdsNormalBoxRefill.Load();
        m_CurrentOnlineTime = Double.Parse(m_sCurrentOnlineTime);
        m_FacebookName = PlayerPrefs.GetString("PlayerName", string.Empty);
        // A level of 0 marks a profile saved without a main quest level; it takes the number of
        // passed levels instead.
        if (m_MainQuestLevel == 0)
        {
            m_MainQuestLevel = m_IndexLevelPass;
        }
        // An unparsable string resets both the float and its string mirror to 0, so the next save
        // writes a valid value.
        if (!float.TryParse(m_pvp_lose_string, out m_pvp_lose)) {
			m_pvp_lose = 0;
			m_pvp_lose_string = "0";
		}

		if (!float.TryParse(m_pvp_win_string, out m_pvp_win)) {
			m_pvp_win = 0;
			m_pvp_win_string = "0";
		}

		if (!float.TryParse(m_win_rate_string, out m_win_rate)) {
			m_win_rate = 0;
			m_win_rate_string = "0";
		}
        // An empty counting date starts the day now rather than failing in DateTime.Parse.
        if (String.IsNullOrEmpty(m_sCurrentCountingOnlineDate))
        {
            m_CurrentCountingOnlineDate = DateTime.Now;
        }
        else
        {
            m_CurrentCountingOnlineDate = DateTime.Parse(m_sCurrentCountingOnlineDate);
        }
        // While the string is "-1", the DateTime keeps its default value, and the daily quest
        // branch further down creates a new list.
        if (m_sLastTimeAcceptDailyQuest != "-1")
        {
            m_LastTimeAcceptDailyQuest = DateTime.Parse(m_sLastTimeAcceptDailyQuest);
        }
        if (!String.IsNullOrEmpty(m_sPremiumSub1ExpiryDateTime))
        {
            m_PremiumSub1ExpiryDateTime = DateTime.Parse(m_sPremiumSub1ExpiryDateTime);
        }

        // An empty gift time is set to now, so IsLoginInNewDay stays false until the next
        // midnight.
        if (m_sDailyGiftTime == string.Empty)
            m_sDailyGiftTime = DateTime.Now.ToString();

        m_DailyGiftTime = DateTime.Parse(m_sDailyGiftTime);

        for (int i = 0, count = m_Skills.Count; i < count; ++i)
        {
            Skill skill = m_Skills[i];
            skill.InitSkillInfo();
            skill.UpdateValue();
        }

        // Skills whose ID matches one of the six CardID values are turned into cards and removed.
        // Removing an element shifts the next one into position k, so k only advances when nothing
        // was removed.
        int k = 0;
        while(k < m_Skills.Count)
        {
            Skill skill = m_Skills[k];
            if (skill.id == (int)CardID.Card1 || skill.id == (int)CardID.Card2||
                skill.id == (int)CardID.Card3 || skill.id == (int)CardID.Card4 || 
                skill.id == (int)CardID.Card5 || skill.id == (int)CardID.Card6)
            {
                // Cards are unlocked from level 1 up to the skill level, capped at 3; a skill at
                // level 5 gives card levels 1, 2 and 3, and one at level 2 gives 1 and 2. Passing
                // false skips a cloud save per card.
                int cardID = skill.id - 6;
                int cardMaxLevel = skill.level;
                if(cardMaxLevel > 3)
                {
                    cardMaxLevel = 3;
                }
                for(int i = 0; i < cardMaxLevel; i++)
                {
                    UnlockCard(cardID, i+1, false);
                }
                m_Skills.Remove(skill);
            }
            else
            {
                k++;
            }
        }

        for (int i = 0, count = m_Cards.Count; i < count; ++i)
        {
            Card skill = m_Cards[i];
            skill.InitCardInfo();
            skill.UpdateValue();
        }
        while (m_StarByLevelStrings.Count < LevelMax)
        {
            string s = "000000000";
            m_StarByLevelStrings.Add(s);
        }

        // Missing achievement slots are filled with 1 here, while CreateNewPlayer starts them at
        // 0.
        while (m_Achievements.Count < 9)
        {
            m_Achievements.Add(1);
        }

        while (m_CompletedAchievements.Count < 9)
        {
            m_CompletedAchievements.Add(0);
        }

        while (m_SelectedGameModeList.Count < LevelMax)
        {
            m_SelectedGameModeList.Add((int)GameMode.NORMAL);
        }
       
        while (m_ScoresByLevelStrings.Count < LevelMax)
        {
            string s = "0,0,0";
            m_ScoresByLevelStrings.Add(s);
        }

        // Older data may hold fewer than three engagement lists; the AddEngagementPointTo* methods
        // index up to three.
        while (m_MachineEngagements.Count < 3)
        {
            List<MachineEngagement> temp = new List<MachineEngagement>();
            m_MachineEngagements.Add(temp);
        }


        // The in-match flags are not saved, so four false values are rebuilt.
        m_UsingPreBoost.Clear();
        for (int i = 0; i < 4; i++)
        {
            m_UsingPreBoost.Add(false);
        }
        // Runs after the star strings were padded, so every level gets a LevelStars entry.
        LoadStars();

        // When the PlayerPrefs key "key_open_all_level" is 1, every level counts as passed, gold
        // and diamonds are set to 10,000,000, and IsHacked is set.
        if (PlayerPrefs.GetInt("key_open_all_level", 0) == 1)
        {
            m_IndexLevelPass = LevelMax;
            m_Gold = 10000000;
            m_Diamond = 10000000;
            IsHacked = true;

           
        }

        if (string.IsNullOrEmpty(_SpecialOfferTimeBegin))
            _SpecialOfferTimeBegin = DateTime.Now.ToString();

        // Each part runs Init after deserialization, before ID lists and combat values are read
        // from it.
        for (int i = 0; i < m_MainShips.Count; i++)
            m_MainShips[i].Init();
        for (int i = 0; i < m_SubShips.Count; i++)
            m_SubShips[i].Init();
        for (int i = 0; i < m_CorePowers.Count; i++)
            m_CorePowers[i].Init();
        // Recomputes everything derived: star total, unlocked ID lists, parsed scores, VIP points
        // for purchases not yet credited, and carry limits.
        UpdateTotalStar();
        UpdateMainShipIDs();
        UpdateSubShipIDs();
        UpdateCorePowerIDs();
        UpdateScores();
        UpdateVipPoint();
        UpdateMaxCarriableSuperBooster();
        GameManager.Instance.GetGameData().UpdateIAPPackageState();
        // Super boosters start with nothing active. The persistent counts are padded to two, and
        // the working copy is rebuilt from them.
        m_UsingSuperPreBooster.Clear();
        m_UsingSuperPreBooster.Add(SuperPreBoosterType.SUPER_BOOM, 0);
        m_UsingSuperPreBooster.Add(SuperPreBoosterType.SUPER_SHIELD, 0);
        m_TempSuperPreBooster.Clear();
        while( m_SuperPreBooster.Count<2)
            m_SuperPreBooster.Add(1);
        for (int i = 0; i < m_SuperPreBooster.Count; i++)
        {
            m_TempSuperPreBooster.Add(m_SuperPreBooster[i]);
        }

        LoadOnlineGoals();
        // VIP rank above 1 shortens the free spin refill to 900.
        if (IsGoodToReduceCooldownSpin())
            m_FreeSpinRefill.SetupRefillTime(900);
        // "-1" means no daily quest list was ever accepted, so a new one is created; otherwise the
        // quest manager judges the existing list.
        if (m_sLastTimeAcceptDailyQuest == "-1")
        {
            ProfileManager.Instance.DailyQuestManager.CreateNewQuestList();
           
        }else
        {
          
            ProfileManager.Instance.DailyQuestManager.JudgeDailyQuest();
          
        }
        ProfileManager.Instance.MainQuestManager.LoadMainQuest(m_MainQuests);
        CheckPackSale();

        // ClearSelects calls three setters that each save. When the throttle is at 0, only the
        // first write goes through and the other two are skipped for five seconds.
        ClearSelects();
        
        
        // The double flag lives on the IAP list in game data, not in the profile, so it is
        // reapplied here. EnableDoubleGem also saves without the throttle.
        if (m_IsDoubleFirstGem)
        {
            EnableDoubleGem();
           
        }
        ProfileManager.Instance.LoadDeviePieceToSell();
    }

    /// <summary>
    /// Runs a cycle of stages kept in the PlayerPrefs key "IsCheckTimeOpenPack", with the stage
    /// start in "TimeOpenPack". Stage 1 waits 3 days, then goes to stage 2. Stages 2 and 4 judge
    /// the sale on every call and go to stage 3 after 5 days. Stage 3 waits 1 day, then goes to
    /// stage 4. The cycle is 1 → 2 → 3 → 4 → 3 → 4 and so on.
    /// </summary>
    void CheckPackSale()
    {
        Debug.Log("CheckPackSale");
        // GetDateTimeOpenPack runs first and turns stage 0 into stage 1, so the stage read on the
        // next line is never 0.
        DateTime timeBegin = GetDateTimeOpenPack();
        int isJudgeFirstTime = PlayerPrefs.GetInt("IsCheckTimeOpenPack");
        // A stored start equal to DateTime.MinValue is replaced with now and written back.
        if (timeBegin == DateTime.MinValue)
        {
            timeBegin = DateTime.Now;
            PlayerPrefs.SetString("TimeOpenPack", timeBegin.ToString());
        }
        if (isJudgeFirstTime == 1)
        {
            // Example: a stage-1 start four days ago gives TotalDays 4 ≥ 3, so the stage becomes 2
            // with a fresh start time and a sale is judged.
            if (DateTime.Now.Subtract(timeBegin).TotalDays >= 3)
            {
                PlayerPrefs.SetInt("IsCheckTimeOpenPack", 2);
                PlayerPrefs.SetString("TimeOpenPack", DateTime.Now.ToString());

                JudgeSalePackage();

            }
        }
        else if (isJudgeFirstTime == 2 || isJudgeFirstTime == 4)
        {
            // In stages 2 and 4, JudgeSalePackage runs on every call whether or not the 5 days
            // have passed.
            if (DateTime.Now.Subtract(timeBegin).TotalDays >= 5)
            {
                PlayerPrefs.SetInt("IsCheckTimeOpenPack", 3);
                PlayerPrefs.SetString("TimeOpenPack", DateTime.Now.ToString());

            }
            JudgeSalePackage();

        }
        else if (isJudgeFirstTime == 3)
        {
            // Stage 3 judges only once a full day has passed since it began, then moves on to
            // stage 4.
            if (DateTime.Now.Subtract(timeBegin).TotalDays >= 1)
            {
                PlayerPrefs.SetInt("IsCheckTimeOpenPack", 4);
                PlayerPrefs.SetString("TimeOpenPack", DateTime.Now.ToString());

                JudgeSalePackage();

            }

        }
    }

    /// <summary>
    /// Double.Parse throws on a string that is not a number.
    /// </summary>
    public void LoadTotalPlayTime()
    {
        m_TotalPlayTime = Double.Parse(m_sTotalPlayTime);
    }
    /// <summary>
    /// Rebuilds the goal list from game data; both setup paths call it so that UpdateOnlineTime has
    /// goals to compare against.
    /// </summary>
    public void LoadOnlineGoals()
    {
        m_OnlineTimeGoals.Clear();
        List<OnlinePackage> packages = GameManager.Instance.GetGameData().GetOnlinePackages();

        for(int i=0,count = packages.Count; i < count; i++)
        {
            m_OnlineTimeGoals.Add(packages[i].requiredTime);
        }
    }
    /// <summary>
    /// Replaces m_LevelStars with one LevelStars per stored string, so its length follows
    /// m_StarByLevelStrings.
    /// </summary>
    public void LoadStars()
    {
        m_LevelStars.Clear();
        for (int i = 0, count = m_StarByLevelStrings.Count; i < count; ++i)
        {
            string str = m_StarByLevelStrings[i];
            LevelStars lv = new LevelStars(str);
            m_LevelStars.Add(lv);
        }
    }
    /// <summary>
    /// Writes each LevelStars back through ToString, so the strings stay in step with changes made
    /// through SetStar.
    /// </summary>
    public void SaveStar()
    {
        m_StarByLevelStrings.Clear();
        for (int i = 0, count = m_LevelStars.Count; i < count; ++i)
        {
            LevelStars lv = m_LevelStars[i];
            m_StarByLevelStrings.Add(lv.ToString());
        }
    }

    public void SavePvpName(string name)
    {
        m_pvp_name = name;
    }

    /// <summary>
    /// Adds the match points, counts the win or loss, recomputes the win rate and refreshes the
    /// string mirrors. It then updates the level and rank icon, which saves without the throttle.
    /// Points are clamped at 0 after they are copied to playerData.
    /// </summary>
    public void SavePvPInformation(int pvpPoint, bool result)
    {
        m_pvp_point += pvpPoint;
        ProfileManager.Instance.playerData.pvp_point = m_pvp_point;
        if (m_pvp_point <= 0)
        {
            m_pvp_point = 0;
        }
        if (result)
        {
            m_pvp_win++;
        }
        else
        {
            m_pvp_lose++;
        }
        if (m_pvp_lose == 0 && m_pvp_win == 0)
        {
            m_win_rate = 0;
        }
        else
        {
            // Example: 3 wins and 1 loss give 3 / (1 + 3) × 100 = 75.
            m_win_rate = ((m_pvp_win / (m_pvp_lose + m_pvp_win))) * 100;
        }


        m_pvp_lose_string = m_pvp_lose.ToString();
        m_pvp_win_string = m_pvp_win.ToString();
        m_win_rate_string = m_win_rate.ToString();
        UpPvPLevelByPvPPoint(m_pvp_point);
    }

    /// <summary>
    /// Scans thresholds from the highest down. With 120 points, 100 at index 2 is the first one
    /// reached, so the level becomes 3 and the icon ID 2. A negative value reaches no threshold and
    /// leaves the level as it was.
    /// </summary>
    public int UpPvPLevelByPvPPoint(int pvpPoint)
    {
        for (int i = pvpLevelList.Count - 1; i >= 0; i--)
        {
            if (pvpPoint >= pvpLevelList[i])
            {
                 m_pvp_level = i + 1;
                 ProfileManager.Instance.playerData.pvp_level = m_pvp_level;
                 UpPvPRankIDIconByPvPLevel(m_pvp_level);
                return m_pvp_level;
            }
        }
        UpPvPRankIDIconByPvPLevel(m_pvp_level);
        return m_pvp_level;
    }

    /// <summary>
    /// The icon ID is the zero-based level; saving with false bypasses the five-second throttle.
    /// </summary>
    void UpPvPRankIDIconByPvPLevel(int level) {
        m_rank_icon_id = level-1;
        SaveDataToLocal(false);
    }

    /// <summary>
    /// Per-frame step: online time and day rollover, the save throttle, the five refill timers,
    /// then the premium subscription check.
    /// </summary>
    public void Update()
    {
      
        UpdateOnlineTime();
        UpdateSaveCooldownTime();
        if (m_LifeRefill != null)
            m_LifeRefill.Update();
        if (m_FreeSpinRefill != null)
            m_FreeSpinRefill.Update();
        if(m_AdsSpinRefill != null)
            m_AdsSpinRefill.Update();
        if (m_FreeNormalBoxRefill != null)
            m_FreeNormalBoxRefill.Update();
        if(m_AdsNormalBoxRefill != null)
            m_AdsNormalBoxRefill.Update();
      
        // IsGoodToGetDailyPremiumSub1 is true only while the subscription is active and unexpired,
        // and ActivePremiumSub1 returns early when nothing changes. This step can therefore only
        // switch the subscription off, once the expiry time has passed.
        if (IsGoodToGetDailyPremiumSub1())
            ActivePremiumSub1(true);
        else
            ActivePremiumSub1(false);
    }
    /// <summary>
    /// Counts down by frame time; SaveDataToLocal sets it back to 5 on each write.
    /// </summary>
    public void UpdateSaveCooldownTime()
    {
        if (m_SaveCooldownTime  > 0f)
        {
            m_SaveCooldownTime  -= Time.deltaTime;
        }
    }
    #region DailyQuest
    /// <summary>
    /// True once the midnight after the last acceptance has passed. An acceptance at 23:50 gives
    /// true from 00:00 the next day. With no acceptance recorded, the DateTime keeps its default
    /// value, and the result is true.
    /// </summary>
    public bool IsGoodToResetDailyQuest()
    {
        DateTime currentTime = DateTime.Now;
        DateTime lastTimePlayStr = new DateTime(m_LastTimeAcceptDailyQuest.Year, m_LastTimeAcceptDailyQuest.Month, m_LastTimeAcceptDailyQuest.Day);
        TimeSpan oneDay = new TimeSpan(1, 0, 0, 0);
        lastTimePlayStr = lastTimePlayStr.Add(oneDay);
        if (lastTimePlayStr > m_LastTimeAcceptDailyQuest && currentTime >= lastTimePlayStr)
        {
            return true;
        }

        return false;
    }


    #endregion

    #region DailyGift

    /// <summary>
    /// True once the calendar day after the last claim has started. A claim at 10:00 gives true
    /// from the following midnight, not after 24 hours.
    /// </summary>
    public bool IsLoginInNewDay(DateTime currentDateTime)
    {
        DateTime lastTimePlay = m_DailyGiftTime;
        DateTime lastTimePlayStr = new DateTime(lastTimePlay.Year, lastTimePlay.Month, lastTimePlay.Day);
        TimeSpan oneDay = new TimeSpan(1, 0, 0, 0);
        lastTimePlayStr = lastTimePlayStr.Add(oneDay);
        if (lastTimePlayStr > lastTimePlay && currentDateTime >= lastTimePlayStr)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// The index wraps from 27 to 0 (27 + 1 = 28 → 0), and the claim time is stored both as a
    /// DateTime and as its string mirror.
    /// </summary>
    public void OnClaimDailyGift(DateTime currentDateTime)
    {
        m_DailyGiftIndex++;

        if (m_DailyGiftIndex >= 28)
        {
            m_DailyGiftIndex = 0;
        }

        m_sDailyGiftTime = currentDateTime.ToString();
        m_DailyGiftTime = currentDateTime;
    }

    public int GetDailyGiftIndex()
    {
        return m_DailyGiftIndex;
    }

    /// <summary>
    /// Ten claims raise the main quest level by one and reset the experience to 0.
    /// </summary>
    public void OnClaimMainQuest(BaseQuest quest)
    {
        m_MainQuestExperience++;
        if (m_MainQuestExperience >= 10)
        {
            m_MainQuestExperience = 0;
            m_MainQuestLevel++;
        }
    }
    #endregion
   
    /// <summary>
    /// Appends a new level-1 skill without checking for an existing one with the same ID, notifies
    /// the achievement, then saves to the cloud.
    /// </summary>
    public void UnlockSkill(int skillID)
    {
        Skill skill = new Skill();
        skill.id = skillID;
        skill.level = 1;
        skill.InitSkillInfo();
        skill.UpdateValue();
        m_Skills.Add(skill);
        ProfileManager.Instance.NotifiAchievement(MissionTargetID.UNLOCKED_SKILL, string.Empty);
        ProfileManager.Instance.SaveUserDataToCloud();
    }

    /// <summary>
    /// Levels up every skill with the ID and reports the last resulting level, 0 if none matched.
    /// It then saves locally without the throttle and to the cloud.
    /// </summary>
    public void LevelUpSkill(int skillID)
    {
        int level = 0;
        for (int i = 0, count = m_Skills.Count; i < count; ++i)
        {
            Skill skill = m_Skills[i];
            if (skill.id == skillID)
            {
                skill.LevelUp();
                level = skill.level;
            }
        }
        GameManager.Instance.m_AnalyticsManager.UpgradeSkill(skillID,level);
        SaveDataToLocal(true);
        ProfileManager.Instance.SaveUserDataToCloud();
    }

    /// <summary>
    /// Each call appends a new card entry, so one card ID can have several entries, one per level.
    /// IsUnlockCard and GetTotalValueByCardID read those entries.
    /// </summary>
    public void UnlockCard(int cardID, int level, bool isSaveToCloud=true)
    {
        Card skill = new Card();
        skill.id = cardID;
        skill.level = level;
        skill.InitCardInfo();
        skill.UpdateValue();
        m_Cards.Add(skill);
        ProfileManager.Instance.NotifiAchievement(MissionTargetID.UNLOCKED_CARD, string.Empty);
        EventManager.TriggerEvent("UpdateCardInfo");
        GameManager.Instance.m_AnalyticsManager.UnlockCard(cardID, level);
        if (isSaveToCloud) {
            ProfileManager.Instance.SaveUserDataToCloud();
        }
    }

    /// <summary>
    /// Stage 0 means first use: the stage becomes 1 and now is stored as the start and returned.
    /// Any other stage parses the stored start string, which throws if it is missing or malformed.
    /// </summary>
    public DateTime GetDateTimeOpenPack()
    {
        DateTime timeBegin = DateTime.Now;
        int isJudgeFirstTime = PlayerPrefs.GetInt("IsCheckTimeOpenPack");
        if (isJudgeFirstTime == 0)
        {
            isJudgeFirstTime = 1;
            PlayerPrefs.SetInt("IsCheckTimeOpenPack", 1);
            PlayerPrefs.SetString("TimeOpenPack", timeBegin.ToString());
        }
        else
        {
            timeBegin = DateTime.Parse( PlayerPrefs.GetString("TimeOpenPack"));
        }
        return timeBegin;
    }

    /// <summary>
    /// Stores now the first time the key is empty, so the call always returns a parsable time.
    /// </summary>
    public DateTime GetDateTimeSellPieceDevice()
    {
        string recTime = PlayerPrefs.GetString("TimeSellPieceDevice");
        if(recTime == null || recTime == string.Empty)
        {
            PlayerPrefs.SetString("TimeSellPieceDevice", DateTime.Now.ToString());
        }
        return DateTime.Parse(PlayerPrefs.GetString("TimeSellPieceDevice"));
    }

    public void SetDateTimeSellPieceDevice(DateTime dNow)
    {
        PlayerPrefs.SetString("TimeSellPieceDevice", dNow.ToString());
    }

    /// <summary>
    /// Clears the double flag on IAP packs with IDs 3 to 8 inclusive; unlike EnableDoubleGem it
    /// does not save.
    /// </summary>
    public void DisableDoubleGem()
    {
        Debug.Log("DisableDoubleGem");
        m_IsDoubleFirstGem = false;
        List<IAPPackage> list = GameManager.Instance.GetGameData().GetIAPList();
        for (int i = 0, count = list.Count; i < count; ++i)
        {
            IAPPackage pack = list[i];
            if (pack.packID >= 3 && pack.packID <= 8)
            {
                pack.isDouble = false;
            }
        }
    }
    /// <summary>
    /// Sets the double flag on IAP packs 3 to 8 and saves without the throttle, so
    /// m_IsDoubleFirstGem is written at once.
    /// </summary>
    public void EnableDoubleGem()
    {
        Debug.Log("EnableDoubleGem");
        m_IsDoubleFirstGem = true;
        List<IAPPackage> list = GameManager.Instance.GetGameData().GetIAPList();
        for (int i = 0, count = list.Count; i < count; ++i)
        {
            IAPPackage pack = list[i];
            if (pack.packID >= 3 && pack.packID <= 8)
            {
                pack.isDouble = true;
            }
        }
        SaveDataToLocal(true);
    }

    public bool IsGoodToShowOffer()
    {
        return true;
    }
    public bool GetIsDoubleFirstGem()
    {
        return m_IsDoubleFirstGem;
    }

    public void SetReselectNextGame(bool isReselect)
    {
        hasReselectNextGame = isReselect;
    }

    #region MachinePart management
    /// <summary>
    /// Routes a part to the matching list; each Add* ignores a part whose ID is already present.
    /// </summary>
    public void AddMachinePart(MachinePart mp, PartType pt)
    {
        switch (pt)
        {
            case PartType.MAIN:
                AddMainShip(mp);
                break;
            case PartType.SUB:
                AddSubShip(mp);
                break;
            case PartType.COREPOWER:
                AddCorePower(mp);
                break;
        }
    }

    public void AddPiece(int id, int amount, PartType pt)
    {
        switch (pt)
        {
            case PartType.MAIN:
                AddMainShipPiece(id, amount);
                break;
            case PartType.SUB:
                AddSubShipPiece(id, amount);
                break;
            case PartType.COREPOWER:
                AddCorePowerPiece(id, amount);
                break;
        }
    }

    /// <summary>
    /// A part the player does not own yet is added at level 0, so the pieces count while the part
    /// stays locked. Init runs before AddPiece in both cases.
    /// </summary>
    public void AddMainShipPiece(int id,int amount)
    {
       MachinePart mp = GetMachinePartById(id, PartType.MAIN);
        if ( mp== null)
        {
            mp = GameManager.Instance.GetGameData().GetFreshMachinePart(id, PartType.MAIN);
            mp.level = 0;
            AddMachinePart(mp, PartType.MAIN);
        }
        mp.Init();
        mp.AddPiece(amount);
    }

    public void AddSubShipPiece(int id, int amount)
    {
       MachinePart  mp = GetMachinePartById(id, PartType.SUB);
        if ( mp== null)
        {
            mp = GameManager.Instance.GetGameData().GetFreshMachinePart(id, PartType.SUB);
            mp.level = 0;
            AddMachinePart(mp, PartType.SUB);
        }
        mp.Init();
        mp.AddPiece(amount);
    }

    public void AddCorePowerPiece(int id, int amount)
    {
         MachinePart mp = GetMachinePartById(id, PartType.COREPOWER);
        if ( mp== null)
        {
            mp = GameManager.Instance.GetGameData().GetFreshMachinePart(id, PartType.COREPOWER);
            mp.level = 0;
            AddMachinePart(mp, PartType.COREPOWER);
        }
        mp.Init();
        mp.AddPiece(amount);
    }

    #endregion
    /// <summary>
    /// Records the trial type and puts the given part in the matching current slot; each setter
    /// saves under the throttle.
    /// </summary>
    public void SetTrial(int id, TRIAL_TYPE tp)
    {
       
        m_TrialType = tp;
        switch (tp)
        {
            case TRIAL_TYPE.MAIN_SHIP:
                SetMainPart(id);
                break;
            case TRIAL_TYPE.SUB_SHIP:
                SetSubPart(id);
                break;
            case TRIAL_TYPE.CORE_POWER:
                SetShieldPart(id);
                break;
        }

        
    }
    /// <summary>
    /// Resets all three current parts to ID 1.
    /// </summary>
    public void ClearSelects()
    {
        SetMainPart(1);
        SetSubPart(1);
        SetShieldPart(1);
    }
    public void AddLoseStreak()
    {
        m_LoseStreak++;
    }
    public void SetLoseStreak(int amount)
    {
        m_LoseStreak = amount;
    }
    public void ClearLoseStreak()
    {
        m_LoseStreak = 0;
    }
    public void ClearSuggestSkipTime()
    {
        m_SuggestSkipTime = 0;
        
    }
    /// <summary>
    /// Subtracts and clamps at 0; with 1 left and amount 3 the result is 0, not -2.
    /// </summary>
    public void ConsumeSuggestSkipTime(int amount = 1)
    {
        if(m_SuggestSkipTime > 0)
        {
            m_SuggestSkipTime -= amount;
        }

        if(m_SuggestSkipTime < 0)
        {
            m_SuggestSkipTime = 0;
        }
    }
    public void AddSuggestSkipTime(int amount = 1)
    {
        m_SuggestSkipTime+=amount;
    }
	public void SetBettingMode(BettingMode bm)
	{
		m_PvPBettingMode = bm;
	}

    #region Quest
    /// <summary>
    /// Stamps the acceptance time in both forms and replaces the daily list with the given quests;
    /// the quest objects themselves are shared, not copied.
    /// </summary>
    public void AcceptDailyQuest(List<BaseQuest> list)
    {
        m_sLastTimeAcceptDailyQuest = DateTime.Now.ToString();
        m_LastTimeAcceptDailyQuest = DateTime.Now;

        m_DailyQuests.Clear();
        for(int i=0,count = list.Count; i < count; ++i)
        {
            m_DailyQuests.Add(list[i]);
        }
    }

    public void AddDailyQuest(BaseQuest dq) {
        m_DailyQuests.Add(dq);
    }
    #endregion
    #region Ads
    public void AddRemainingSpinTime(int amount)
    {
        m_RemainingSpinTime += amount;
    }
    /// <summary>
    /// A request larger than the remaining count is ignored and nothing is subtracted.
    /// </summary>
    public void ConsumeRemainingSpin(int amount = 1)
    {
        if (m_RemainingSpinTime < amount)
            return;
        m_RemainingSpinTime -= amount;
    }
    #endregion

    #region OnlineTime and Reward

    /// <summary>
    /// Appends without checking for duplicates; IsClaimedOnlineRewards only tests membership.
    /// </summary>
    public void ClaimOnlineReward(int _id)
    {
        m_ClaimedOnlineReward.Add(_id);
    }
    #endregion

    #region Vip System
    /// <summary>
    /// Gives each item of the VIP package for the rank. Card and random-card items unlock card id2
    /// at level 3; every other item goes through ProcessItemPack. The package ID is then recorded
    /// as claimed.
    /// </summary>
    public void ClaimVip(int vipRank)
    {
        VipPackage vp = GameManager.Instance.GetGameData().GetVipPackageByRank(vipRank);
        List<ItemPackage> list = vp.GetPackage();
        for(int i=0,count = list.Count; i < count; i++)
        {
            ItemPackage item = list[i];
            if(item.item!=Item.CARD && item.item != Item.RANDOM_CARD) {
                ProfileManager.Instance.ProcessItemPack(item, PACK_SOURCE.VIP);
            } else
            {
                ProfileManager.Instance.GetMyProfile().UnlockCard(item.id2, 3);
            }

        }
        m_ClaimedVip.Add(vp.id);
        EventManager.TriggerEvent("UpdatePreBooster");
    }

    /// <summary>
    /// Cumulative tiers that only raise limits. Rank 7 gives a 15 spin reload and 900 refill, super
    /// boom 2, super shield 3, max life 20 (15 is overwritten), revive 2 and 5 daily quests.
    /// Nothing is lowered for a lower rank.
    /// </summary>
    public void ExecuteVipPermanentBenefit()
    {
        if (m_VipRank > 1)
        {
            m_FreeSpinReloadTime = 15;
            m_FreeSpinRefill.SetupRefillTime(900);
        }
        if (m_VipRank > 2)
        {
            m_MaxCarriableSuperBoom = 2;
            m_MaxCarriableSuperShield = 2;  
          
        }
        if (m_VipRank > 3)
        {
            SetMaxLife(15);
        }
        if (m_VipRank > 4)
        {
            m_MaxReviveTime = 2;
        }
        if (m_VipRank > 5)
        {
            m_MaxDailyQuestAmount = 5;
            SetMaxLife(20);
        }
        if (m_VipRank > 6)
        {
            m_MaxCarriableSuperShield = 3;
        }
        if (m_VipRank > 7)
        {
            m_MaxCarriableSuperBoom = 3;
        }
        if (m_VipRank > 8)
        {
            m_MaxReviveTime = 3;
        }
        if (m_VipRank > 9)
        {
            m_PermanentReselect = 1;
        }

    }
    /// <summary>
    /// Credits VIP points for every purchase whose position is not yet in m_ExecutedPack. With
    /// m_BoughtPack [5, 7] and m_ExecutedPack [0], pack 7's points are added and position 1 is
    /// marked.
    /// </summary>
    public void UpdateVipPoint()
    {
        for (int i=0; i < m_BoughtPack.Count; i++)
        {
            if (!m_ExecutedPack.Contains(i))
            {
                int packID = m_BoughtPack[i];
                IAPPackage pack = GameManager.Instance.GetGameData().GetIAPPackByID(packID);
                int vipPonit = pack.vipPoint;
                AddVipPoint(vipPonit);
                m_ExecutedPack.Add(i);
            }
        }
    }
    /// <summary>
    /// The rank is recomputed from the running total, then the permanent benefits for the new rank
    /// are applied.
    /// </summary>
    public void AddVipPoint(int vipPoint)
    {
        m_VipPoint += vipPoint;
        m_VipRank =  GameManager.Instance.GetGameData().GetVipRank(m_VipPoint);
        ExecuteVipPermanentBenefit();
        EventManager.TriggerEvent("UpdateQuest");
    }
    /// <summary>
    /// Same threshold as the daily quest tier in ExecuteVipPermanentBenefit, applied alone.
    /// </summary>
    public void UpdateMaxDailyTask()
    {
        if (m_VipRank > 5)
        {
            m_MaxDailyQuestAmount = 5;
        }
    }
    /// <summary>
    /// Rank above 8 gives 3 revives and above 4 gives 2; lower ranks keep the current value.
    /// </summary>
    public void UpdateMaxReviveTime()
    {
        if (m_VipRank > 8)
        {
            m_MaxReviveTime = 3;
        }
        else if(m_VipRank > 4)
        {
            m_MaxReviveTime = 2;
        }
    }
    #endregion

    /// <summary>
    /// Changes the life unit's maximum and saves the unit at once, outside SaveDataToLocal.
    /// </summary>
    public void SetMaxLife(int amount)
    {
        m_LifeRefill.m_MaxVlue = amount;
        m_LifeRefill.Save();
    }
   

    public void SetSelecting(bool b)
    {
        isSelecting = b;
    }

    public void SetVipRank(int rank)
    {
        m_VipRank = rank;
    }

    #region SpinTime
    public void ConsumeFreeSpin()
    {
        m_FreeSpinRefill.Consume(1);
    }

    public string GetTimeToNextFreeSpin()
    {
        return m_FreeSpinRefill.GetTimeToNextAdd(3, string.Empty); ;
    }

    #endregion

    /// <summary>
    /// Seconds left until the next local midnight, split into hours, minutes and seconds using the
    /// Constant conversion values. Each part is padded to two digits (7 → "07") and the parts are
    /// joined as hh:mm:ss.
    /// </summary>
    public string GetTimeToNextResetDailyQuest()
    {
        DateTime currentTime = DateTime.Now;
        DateTime nextTime = new DateTime(currentTime.Year, currentTime.Month, currentTime.Day);
        TimeSpan oneDay = new TimeSpan(1, 0, 0, 0);
        nextTime = nextTime.Add(oneDay);

        TimeSpan remainTime = nextTime - currentTime;
        int timeLeft = (int)remainTime.TotalSeconds; // the time left to approach the next point
        int minutes = timeLeft / Constant.SECONDS_TO_MINUTE;
        int seconds = timeLeft % Constant.SECONDS_TO_MINUTE;
        int hours = minutes / Constant.MINUTES_TO_HOUR;
        minutes = minutes % Constant.MINUTES_TO_HOUR;
        string sHours = hours >= 10 ? hours.ToString() : "0" + hours.ToString();
        string sMinutes = minutes >= 10 ? minutes.ToString() : "0" + minutes.ToString();
        string sSeconds = seconds >= 10 ? seconds.ToString() : "0" + seconds.ToString();

        string cooldown = sHours + ":" + sMinutes + ":" + sSeconds;

        return cooldown;
    }

    #region Ads spin
    public int GetAdsSpin()
    {
        return m_AdsSpinRefill.GetCurrentValue();
    }

    public string GetTimeToNextAdsSpin()
    {
        return m_AdsSpinRefill.GetTimeToNextAdd(3, string.Empty);
    }

    public void ConsumeAdsSpin()
    {
        m_AdsSpinRefill.Consume(1);
    }
    #endregion

    #region Free normal box
    public int GetFreeNormalBox()
    {
        return m_FreeNormalBoxRefill.GetCurrentValue();
    }

    public string GetTimeToNextFreeNormalBox()
    {
        return m_FreeNormalBoxRefill.GetTimeToNextAdd(3, string.Empty); ;
    }

    public void ConsumeFreeNormalBox()
    {
        m_FreeNormalBoxRefill.Consume(1);
    }
    #endregion

    #region Ads Normal box

    public int GetAdsNormalBox()
    {
        return m_AdsNormalBoxRefill.GetCurrentValue();
    }

    public string GetTimeToNextAdsNormalBox()
    {
        return m_AdsNormalBoxRefill.GetTimeToNextAdd(2, string.Empty);
    }

    public void ConsumeAdsNormalBox()
    {
        m_AdsNormalBoxRefill.Consume(1);
    }

    #endregion

    #region Storage Normal box
    /// <summary>
    /// Subtracts with no check against the stored count; callers compare with
    /// GetTotalStorageNormalBox first.
    /// </summary>
    public void ConsumeStorageNormalBox(int amount = 1)
    {
        m_TotalStorageNormalBox -= amount;
    }
    public int GetTotalStorageNormalBox()
    {
        return m_TotalStorageNormalBox;
    }
    public void AddStorageNormalBox(int amount) {
        m_TotalStorageNormalBox+=amount;
    }

    #endregion

    #region Storage Epic box
    /// <summary>
    /// Same unchecked subtraction for epic boxes.
    /// </summary>
    public void ConsumeStorageEpicBox(int amount = 1)
    {
        m_TotalStorageEpicBox -= amount;
    }
    public int GetTotalStorageEpicBox()
    {
        return m_TotalStorageEpicBox;
    }
    public void AddStorageEpicBox(int amount)
    {
        m_TotalStorageEpicBox += amount;
    }

    #endregion

    #region Default
    /// <summary>
    /// Writes by index 0, 1 or 2, so SetDefaultParts must have filled the list first.
    /// </summary>
    public void SetDefaultPart(int id, PartType partType)
    {
        switch (partType)
        {
            case PartType.MAIN:
                m_DefaultUsingParts[0] = id;
                break;
            case PartType.SUB:
                m_DefaultUsingParts[1] = id;
                break;
            case PartType.COREPOWER:
                m_DefaultUsingParts[2] = id;
                break;
        }
    }

    public void SetDefaultParts(int mainShip, int subShip, int corePower)
    {
        m_DefaultUsingParts.Clear();
        m_DefaultUsingParts.Add(mainShip);
        m_DefaultUsingParts.Add(subShip);
        m_DefaultUsingParts.Add(corePower);
    }

    /// <summary>
    /// Stored defaults apply only while premium select games remain; otherwise a new list with part
    /// 1 for all three types is returned.
    /// </summary>
    public List<int> GetDefaultSelectedParts()
    {
        if (m_TotalDefaultGame > 0)
            return m_DefaultUsingParts;
        else
        {
            List<int> defaultParts = new List<int>();
            defaultParts.Add(1);
            defaultParts.Add(1);
            defaultParts.Add(1);
            return defaultParts;
        }
    }

    #endregion

    #region Selected SuperPreBooster
    /// <summary>
    /// Moves the amount from the working copy to the active count only when the working copy holds
    /// enough. Working 2, amount 1 gives working 1 and active 1; amount 3 changes nothing.
    /// </summary>
    public void ActiveSuperBooster(SuperPreBoosterType spbt, int amount)
    {
        int idx = (int)spbt;
        int current = m_TempSuperPreBooster[idx];
        if(current >= amount)
        {
            current -= amount;
            m_UsingSuperPreBooster[spbt] += amount;
            m_TempSuperPreBooster[idx] = current;
        }
    }

    /// <summary>
    /// Turns off all active super boosters and rebuilds the working copy from the persistent
    /// counts.
    /// </summary>
    public void ClearActiveSuperBooster()
    {
        // The keys are copied first so the loop does not enumerate the dictionary while writing
        // values into it.
        List<SuperPreBoosterType>  keys = new List<SuperPreBoosterType>(m_UsingSuperPreBooster.Keys);
        foreach(SuperPreBoosterType key in keys)
        {
            m_UsingSuperPreBooster[key]=0;
        }
        m_TempSuperPreBooster.Clear();
        for(int i = 0, count = m_SuperPreBooster.Count; i < count; i++)
        {
            m_TempSuperPreBooster.Add(m_SuperPreBooster[i]);
        }
    }

    /// <summary>
    /// Same reset for one type only.
    /// </summary>
    public void ClearActiveSuperBooster(SuperPreBoosterType spbt)
    {
        m_UsingSuperPreBooster[spbt] = 0;
        m_TempSuperPreBooster[(int)spbt] = m_SuperPreBooster[(int)spbt];
    }

    /// <summary>
    /// The amount is first capped at the carry limit and then deducted only if the player owns that
    /// many. With a limit of 2, a request of 3 and 1 owned, the amount becomes 2 and nothing is
    /// deducted. The quest is notified only when the amount is positive.
    /// </summary>
    public void ConsumeSuperBooster(SuperPreBoosterType spbt, int amount)
    {
        int maxAmount = GetMaxCarriableSuperBooster(spbt);
        if(amount > maxAmount)
        {
            amount = maxAmount;
        }
        if (m_SuperPreBooster[(int)spbt] >= amount)
        {
            if (amount > 0) {
                ProfileManager.Instance.NotifOutsideQuest(MissionTargetID.USE_SUPERBOOSTER, ((int)spbt).ToString());
            }
            m_SuperPreBooster[(int)spbt] -= amount;
        }

    }
    #endregion

    /// <summary>
    /// Same carry thresholds as ExecuteVipPermanentBenefit, without the other benefits.
    /// </summary>
    public void UpdateMaxCarriableSuperBooster()
    {
        if (m_VipRank > 2)
        {
            m_MaxCarriableSuperBoom = 2;
            m_MaxCarriableSuperShield = 2;
        }
        if (m_VipRank > 6)
        {
            m_MaxCarriableSuperShield = 3;
        }
        if (m_VipRank > 7)
        {
            m_MaxCarriableSuperBoom = 3;
        }
    }
    /// <summary>
    /// A type other than boom or shield gets a carry limit of 1.
    /// </summary>
    public int GetMaxCarriableSuperBooster(SuperPreBoosterType spbt)
    {
        switch (spbt)
        {
            case SuperPreBoosterType.SUPER_BOOM:
                return GetMaxCarriableSuperBoom(); 
            case SuperPreBoosterType.SUPER_SHIELD:
                return GetMaxCarriableSuperShield();
        }
        return 1;
    }
    public int GetMaxCarriableSuperBoom()
    {
        return m_MaxCarriableSuperBoom;
    }

    public int GetMaxCarriableSuperShield()
    {
        return m_MaxCarriableSuperShield;
    }

    /// <summary>
    /// Uses at most what is active: with 1 active and a request of 2, one is used and the count
    /// becomes 0.
    /// </summary>
    public void UseSuperBooster(SuperPreBoosterType spbt, int amount = 1)
    {
        int maxAmount = m_UsingSuperPreBooster[spbt];
        if(maxAmount< amount)
        {
            amount = maxAmount;
        }
        maxAmount -= amount;
        m_UsingSuperPreBooster[spbt] = maxAmount;
    }

    /// <summary>
    /// Adds to both the persistent count and the working copy, so boosters bought during selection
    /// can be used at once.
    /// </summary>
    public void AddSuperPrebooster(SuperPreBoosterType spbt, int amount)
    {
        m_SuperPreBooster[(int)spbt] += amount;
        m_TempSuperPreBooster[(int)spbt] += amount;
    }

    /// <summary>
    /// Slot 0 of the current selection; the save goes through the five-second throttle.
    /// </summary>
    public void SetMainPart(int id)
    {

        m_CurrentUsingParts[0] = id;
        SaveDataToLocal();
    }

    public void SetSubPart(int id)
    {

        m_CurrentUsingParts[1] = id;
        SaveDataToLocal();
    }

    public void SetShieldPart(int id)
    {
        m_CurrentUsingParts[2] = id;
        SaveDataToLocal();
    }

    public bool HasReselectNextGame()
    {
        return hasReselectNextGame;
    }

    /// <summary>
    /// Returns a new list of main ships above level 0, leaving out pieces-only entries.
    /// </summary>
    public List<MachinePart> GetMainMachineParts()
    {
        List<MachinePart> mainParts = new List<MachinePart>();
        for (int i = 0; i < m_MainShips.Count; i++)
        {
            MachinePart part = m_MainShips[i];
            if (part.level == 0)
            {
                continue;
            }
            else
            {
                mainParts.Add(part);
            }
        }
        return mainParts;
    }

    public List<MachinePart> GetSubShipMachineParts()
    {
        List<MachinePart> machineParts = new List<MachinePart>();
        for (int i = 0; i < m_SubShips.Count; i++)
        {
            MachinePart part = m_SubShips[i];
            if (part.level == 0)
            {
                continue;
            }
            else
            {
                machineParts.Add(part);
            }
        }

        return machineParts;
    }

    public List<MachinePart> GetCoreMachineParts()
    {
        List<MachinePart> machineParts = new List<MachinePart>();
        for (int i = 0; i < m_CorePowers.Count; i++)
        {
            MachinePart part = m_CorePowers[i];
            if (part.level == 0)
            {
                continue;
            }
            else
            {
                machineParts.Add(part);
            }
        }

        return machineParts;
    }

    public TRIAL_TYPE GetTrialType()
    {
        return m_TrialType;
    }

    public int GetLoseStreak()
    {
        return m_LoseStreak;
    }

    public int GetSuggestSkiptTime()
    {
        return m_SuggestSkipTime;
    }

    /// <summary>
    /// The reminder needs at least four passed levels and no pending skip count.
    /// </summary>
    public bool IsGoodToShowUpgradeRemind()
    {
        if (m_SuggestSkipTime > 0)
            return false;

        if (m_IndexLevelPass < 4)
            return false;

        return true;

    }

    public bool IsActivedPremiumSub1()
    {
        return m_IsActivePremiumSub1;
    }

    /// <summary>
    /// False when inactive; otherwise true until the stored expiry time.
    /// </summary>
    public bool IsGoodToGetDailyPremiumSub1()
    {
        if (m_IsActivePremiumSub1 == false)
        {
            return false;
        }

        DateTime currentTime=DateTime.Now;
        if(currentTime < m_PremiumSub1ExpiryDateTime)
        {
            return true;
        }
        return false;
    }

    public double GetTotalPlayTime()
    {
        return m_TotalPlayTime;
    }

    /// <summary>
    /// Uses the linked account ID, or the device ID while it is still "-1".
    /// </summary>
    public string GetUniqueID()
    {
        string uniqueID = m_FacebookID;
        if (uniqueID == "-1")
        {
            uniqueID = GameManager.Instance.GetDeviceID();
        }
        return uniqueID;
    }

    /// <summary>
    /// Sum of the three part-type combat values. Each one indexes element 0 of its list, so every
    /// list must hold at least one part.
    /// </summary>
    public int GetCombatPower() {
        int combatPower = GetMainShipCombatPower() + GetTinyShipCombatPower() + GetCorePowerCombatPower();

        return combatPower;
    }

    /// <summary>
    /// The first part's attack value is the base. The loop keeps a running maximum and adds a
    /// quarter, by integer division, of each value that does not beat it. With values [40, 100,
    /// 20], 40 becomes the maximum and is replaced by 100 without being quartered, and 20 adds 5,
    /// so the result is 40 + 100 + 5 = 145.
    /// </summary>
    public int GetMainShipCombatPower() {
        int combatPower = 0;
		MachinePart part1 = m_MainShips[0];
		int startConnect = GameManager.Instance.GetGameData().GetAttackMainShipPoint(part1.id, part1.level,part1.rank);
        combatPower = startConnect;
        int maxPart2 = 0;
        int clusterID = -1;
        int subConnect = 0;

        for (int i = 0, count = m_MainShips.Count; i < count; i++)
        {
			MachinePart part = m_MainShips[i];
			int currentConnect = GetCombatPowerMainShip(part.id,part.level,part.rank);
            if (currentConnect > maxPart2)
            {
                maxPart2 = currentConnect;
                clusterID = part.id;
            }
            else
            {
                subConnect += ( currentConnect / 4);
            }
        }
        combatPower = startConnect+ maxPart2 + subConnect;
        return combatPower;
    }

    /// <summary>
    /// Same formula as the main ship, using sub ship attack values.
    /// </summary>
    public int GetTinyShipCombatPower()
    {
        int combatPower = 0;
		MachinePart part1 = m_SubShips[0];
		int startConnect = GameManager.Instance.GetGameData().GetAttackSubShipPoint(part1.id, part1.level,part1.rank);
        combatPower = startConnect;

        int maxPart2 = 0;
        int clusterID = -1;
        int subConnect = 0;

        for (int i = 0, count = m_SubShips.Count; i < count; i++)
        {
			MachinePart part = m_SubShips[i];
			int currentConnect = GetCombatPowerTinyShip(part.id,part.level,part.rank);
            if (currentConnect > maxPart2)
            {
                maxPart2 = currentConnect;
                clusterID = part.id;
            }
            else
            {
                subConnect +=( currentConnect/4);
            }
        }
        combatPower = startConnect + maxPart2+ subConnect;
        return combatPower;
    }

    /// <summary>
    /// Same formula again, using core power values.
    /// </summary>
    public int GetCorePowerCombatPower()
    {
        int combatPower = 0;
		MachinePart part1 = m_CorePowers[0];
		int startConnect = GameManager.Instance.GetGameData().GetPowerCorePoint(part1.id, part1.level,part1.rank);
        combatPower = startConnect;

        int maxPart2 = 0;
        int clusterID = -1;
        int subConnect = 0;

        for (int i = 0, count = m_CorePowers.Count; i < count; i++)
        {	
			MachinePart part = m_CorePowers[i];
			int currentConnect = GetCombatPowerCorePower(part.id,part.level,part.rank);
            if (currentConnect > maxPart2)
            {
                maxPart2 = currentConnect;
                clusterID = part.id;
            }
            else
            {
                subConnect += (currentConnect / 4);
            }
        }
        combatPower = startConnect + maxPart2 + subConnect;
        return combatPower;
    }

	public int GetCombatPowerCorePower (int id, int level, int rank) {
		int combatPower = 0;

		combatPower = GameManager.Instance.GetGameData().GetPowerCorePoint (id, level,rank);

		return combatPower;
	}

	public int GetCombatPowerMainShip (int id, int level, int rank) {
		int combatPower = 0;

		combatPower = GameManager.Instance.GetGameData().GetAttackMainShipPoint (id, level,rank);

		return combatPower;
	}

	public int GetCombatPowerTinyShip (int id, int level, int rank) {
		int combatPower = 0;

		combatPower = GameManager.Instance.GetGameData().GetAttackSubShipPoint (id, level,rank);

		return combatPower;
	}

	/// <summary>
	/// Shows the points against the next threshold above them: 120 points gives "120/200". At or
	/// above the top threshold no threshold is larger, so the divisor stays 0.
	/// </summary>
	public string GetProgressRankString()
    {
		int pvpLevelUp = 0;
        int currentPoints = m_pvp_point;

        for (int i=0,count = pvpLevelList.Count; i<count; ++i)
        {
            int levelMin = pvpLevelList[i];
            if(currentPoints < levelMin)
            {
				pvpLevelUp = levelMin;
                break;
            }
        }

		return "" + currentPoints +"/"+(pvpLevelUp)+"";
    }

	/// <summary>
	/// Same next threshold as a fraction: 120 of 200 gives 0.6.
	/// </summary>
	public float GetProgressRank()
    {
		int pvpLevelUp = 0;
        int currentPoints = m_pvp_point;

        for (int i=0,count = pvpLevelList.Count; i<count; ++i)
        {
            int levelMin = pvpLevelList[i];
            if(currentPoints < levelMin)
            {
				pvpLevelUp = levelMin;
                break;
            }
        }

		return (float)currentPoints / (float)pvpLevelUp;
    }

	public BettingMode GetBettingMode()
	{
		return m_PvPBettingMode;
	}

    public List<BaseQuest> GetDailyQuests()
    {
        return m_DailyQuests;
    }

    public List<BaseQuest> GetMainQuests()
    {
        return m_MainQuests;
    }

    /// <summary>
    /// Replaces entries in place for the current length; the given list must be at least as long as
    /// m_MainQuests.
    /// </summary>
    public void SetMainQuests(List<BaseQuest> mainquests)
    {
        for(int i = 0; i < m_MainQuests.Count; i++)
        {
            m_MainQuests[i] = mainquests[i];
        }
    }

    #region Spin

    public int GetRemainingSpinTime()
    {
        return m_RemainingSpinTime;
    }

    #endregion

    #region Ads
    public bool IsClaimedOnlineRewards(int _id)
    {
        if (m_ClaimedOnlineReward.Contains(_id))
        {
            return true;
        }

        return false;
    }

    public double GetCurrentOnlineTime()
    {
        return m_CurrentOnlineTime;
    }
    #endregion

    #region Vip System

    public bool IsClaimedVip(int vipRank)
    {
        if (m_ClaimedVip.Contains(vipRank))
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Checks ranks 1 to 10; true when a rank the player has reached is not in the claimed list.
    /// </summary>
    public bool HasAnyVipToClaim()
    {
        for(int i=1;i<=10;i++)
        {
            if (IsClaimedVip(i) == false && m_VipRank >= i)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// 5000 gold, doubled to 10000 when the VIP rank is above 8.
    /// </summary>
    public int GetTotalVipDailyGold()
    {
        int amount = 5000;

        if (IsGoodToDoubleDailyGift())
        { amount *= 2; }

        return amount;
    }

    /// <summary>
    /// 50 gems, doubled to 100 under the same rank rule.
    /// </summary>
    public int GetTotalVipDailyGem()
    {
        int amount = 50;

        if (IsGoodToDoubleDailyGift())
        { amount *= 2; }

        return amount;
    }
    #endregion

    #region Check vip benefit

    /// <summary>
    /// Each check below is a fixed VIP rank threshold; the same ranks drive
    /// ExecuteVipPermanentBenefit.
    /// </summary>
    public bool IsGoodToUseDefaultShip()
    {
        return m_TotalDefaultGame > 0;
    }
    public bool IsGoodToEarnVipDailyGold()
    {
        return m_VipRank > 0;
    }

    public bool IsGoodToReduceCooldownSpin()
    {
        return m_VipRank > 1;
    }

    public bool IsGoodToEarnVipDailyGem()
    {
        return m_VipRank > 3;
    }

    public bool IsGoodToDiscountSpinRollPrice()
    {
        return m_VipRank > 4;
    }

    public bool IsGoodToUnlockLastDailyQuest()
    {
        return m_VipRank > 5;
    }

    public bool IsGoodToDoubleDailyTaskReward()
    {
        return m_VipRank > 6;
    }

    public bool IsGoodToUnlimitedLife()
    {
        return m_VipRank > 7;
    }

    public bool IsGoodToDoubleDailyGift()
    {
        return m_VipRank > 8;
    }

    public bool IsGoodToReleaseAllCondition()
    {
        return m_VipRank > 9;
    }

    public bool IsGoodToGetPermanentReselect()
    {
        return m_VipRank > 9;
    }

    public bool IsGoodToFreeSpin()
    {
        return m_FreeSpinRefill.GetCurrentValue() > 0;
    }

    /// <summary>
    /// Rank above 4 lowers the spin price from 2500 to 2000.
    /// </summary>
    public int GetSpinCost()
    {
        if (IsGoodToDiscountSpinRollPrice())
            return 2000;
        return 2500;
    }

    public bool IsGoodToUpgrade()
    {
        if (IsGoodToUpgradeMainShip())
            return true;
        if (IsGoodToUpgradeSubShip())
            return true;
        if (IsGoodToUpgradePowerCore())
            return true;
        return false;
    }

    /// <summary>
    /// Prices an upgrade of the highest-level main ship, with ties going to the later list entry.
    /// It is true when gold covers the price and that level is below 40.
    /// </summary>
    public bool IsGoodToUpgradeMainShip()
    {
        int highestId = GetHighestMainShipID();
        int highestLevel = GetHighestMainShipLevel();
        int price = GameManager.Instance.GetUpgradePrice(highestId, highestLevel, PartType.MAIN);

        if (IsEnoughGold(price) && highestLevel<40)
            return true;
        return false;
    }

    public bool IsGoodToUpgradeSubShip()
    {
        int highestId = GetHighestSubShipID();
        int highestLevel = GetHighestSubShipLevel();
        int price = GameManager.Instance.GetUpgradePrice(highestId, highestLevel, PartType.SUB);

        if (IsEnoughGold(price) && highestLevel < 40)
            return true;
        return false;
    }

    public bool IsGoodToUpgradePowerCore()
    {
        int highestId = GetHighestCorePowerID();
        int highestLevel = GetHighestCorePowerLevel();
        int price = GameManager.Instance.GetUpgradePrice(highestId, highestLevel, PartType.COREPOWER);

        if (IsEnoughGold(price) && highestLevel < 40)
            return true;
        return false;
    }

    public bool IsFirstBuy()
    {
        if (m_BoughtPack.Count == 0)
            return true;
        return false;
    }

    #endregion

    public int GetFreeSpin()
    {
        return m_FreeSpinRefill.GetCurrentValue();
    }

    public int GetTotalBoughtGem()
    {
        return m_TotalBoughtGem;
    }


    public bool IsSelecting()
    {
        return isSelecting;
    }

    public int GetVipRank()
    {
        return m_VipRank;
    }

    public int GetPvpRank()
    {
        return m_PvPRank;
    }

    /// <summary>
    /// Sums the value of every card entry with the ID, so card levels 1 and 2 of one ID both count.
    /// </summary>
    public float GetTotalValueByCardID(int cid)
    {
        float totalValue = 0f;
        for (int i = 0, count = m_Cards.Count;i<count; ++i)
        {
            Card card = m_Cards[i];
            if (card.id == cid)
            {
                totalValue += card.GetValue();
            }
        }
        return totalValue;
    }

    /// <summary>
    /// Returns the live list; changes made by the caller affect the profile.
    /// </summary>
    public List<int> GetTotalSuperPreBooster()
    {
        return m_SuperPreBooster;
    }

    public List<int> GetTotalTempSuperPreBooster()
    {
        return m_TempSuperPreBooster;
    }

    public int GetTempSuperPreBooster(SuperPreBoosterType spbt)
    {
        return m_TempSuperPreBooster[(int)spbt];
    }

    /// <summary>
    /// Returns the live list for the type, or null for any other part type.
    /// </summary>
    public List<MachinePart> GetAllMachinePart(PartType pt)
    {
        switch (pt)
        {
            case PartType.MAIN:
                return m_MainShips;
            case PartType.COREPOWER:
                return m_CorePowers;
            case PartType.SUB:
                return m_SubShips;
        }

        return null;
    }

    /// <summary>
    /// Returns the first part with the ID in the list for the type, or null if there is none.
    /// </summary>
    public MachinePart GetMachinePartById(int id, PartType pt)
    {
        switch (pt)
        {
            case PartType.MAIN:
                for(int i=0, count = m_MainShips.Count; i < count; i++)
                {
                    MachinePart part = m_MainShips[i];
                    if (part.id == id)
                        return part;
                }
                break;
            case PartType.SUB:
                for (int i = 0, count = m_SubShips.Count; i < count; i++)
                {
                    MachinePart part = m_SubShips[i];
                    if (part.id == id)
                        return part;
                }
                break;
            case PartType.COREPOWER:
                for (int i = 0, count = m_CorePowers.Count; i < count; i++)
                {
                    MachinePart part = m_CorePowers[i];
                    if (part.id == id)
                        return part;
                }
                break;
        }
        return null;
    }

    public List<int> GetAllMachinePartID(PartType pt)
    {
        List<int> ids = new List<int>();
        switch (pt)
        {
            case PartType.MAIN:
                for(int i=0, count = m_MainShips.Count; i < count; i++)
                {
                    MachinePart mp = m_MainShips[i];
                    ids.Add(mp.id);
                }
                break;
            case PartType.COREPOWER:
                for (int i = 0, count = m_CorePowers.Count; i < count; i++)
                {
                    MachinePart mp = m_CorePowers[i];
                    ids.Add(mp.id);
                }
                break;
            case PartType.SUB:
                for (int i = 0, count = m_SubShips.Count; i < count; i++)
                {
                    MachinePart mp = m_SubShips[i];
                    ids.Add(mp.id);
                }
                break;
        }
        return ids;
    }

    /// <summary>
    /// Indexes the current selection with the enum value, so the enum values must line up with
    /// slots 0 to 2.
    /// </summary>
    public int GetUsingPartID(PartType pt)
    {
        return m_CurrentUsingParts[(int)pt];
    }

    /// <summary>
    /// Returns 1 when the ID is not owned; a type outside the three falls back to the main ship
    /// list.
    /// </summary>
    public int GetPartLevelByID(int id, PartType pt)
    {
        List<MachinePart> parts = m_MainShips;
        switch (pt)
        {
            case PartType.MAIN:
                parts = m_MainShips;
                break;
            case PartType.SUB:
                parts = m_SubShips;
                break;
            case PartType.COREPOWER:
                parts = m_CorePowers;
                break;
        }

        for(int i=0,count = parts.Count; i < count; i++)
        {
            if(id == parts[i].id)
            {
                return parts[i].level;
            }
        }
        return 1;
    }

    /// <summary>
    /// Returns the stored single-use levels; any other type falls back to the main weapon level.
    /// </summary>
    public int GetPartLevel(PartType pt)
    {
        switch (pt)
        {
            case PartType.MAIN:
                return m_OnceMainWeaponLevel;
            case PartType.SUB:
                return m_OnceSubShipLevel;
            case PartType.COREPOWER:
                return m_OnceShieldLevel;
        }
        return m_OnceMainWeaponLevel;
    }

    /// <summary>
    /// Finds the current part's list position; GetIndexOfPart returns 0 for an unknown ID, so the
    /// first part's level is used then.
    /// </summary>
    public int GetCurrentPartLevel(PartType pt)
    {
        int idx = 0;
        List<MachinePart> parts = m_MainShips;
        switch (pt)
        {
            case PartType.MAIN:
                parts = m_MainShips;
                idx = 0;
                break;
            case PartType.SUB:
                idx = 1;
                parts = m_SubShips;
                break;
            case PartType.COREPOWER:
                parts = m_CorePowers;
                idx = 2;
                break;
        }
        int indexInProfile = GetIndexOfPart(m_CurrentUsingParts[idx], pt);
        int level = parts[indexInProfile].level;

        return level;
    }

    /// <summary>
    /// Milestone is level / 10 + 1 by integer division: level 9 gives 1 and level 25 gives 3.
    /// </summary>
    public int GetCurrentPartMilestone(PartType pt)
    {
        int idx = 0;
        List<MachinePart> parts = m_MainShips;
        switch (pt)
        {
            case PartType.MAIN:
                parts = m_MainShips;
                idx = 0;
                break;
            case PartType.SUB:
                parts = m_SubShips;
                idx = 1;
                break;
            case PartType.COREPOWER:
                parts = m_CorePowers;
                idx = 2;
                break;
        }
        int indexInProfile = GetIndexOfPart(m_CurrentUsingParts[idx], pt);
        int level = parts[indexInProfile].level;
        level = (level / 10) + 1;

        return level;
    }
	/// <summary>
	/// Base value plus per-level increase times owned level. With value1 10, increase 2 and level
	/// 3, the result is 16; an unowned part counts as level 1.
	/// </summary>
	public float GetPartValue1(int id, PartType pt)
    {
        PartInfo pi = GameManager.Instance.GetGameData().GetPartInfo(id, pt);
        return pi.value1 + pi.increaseValue1 * GetPartLevelByID(id, pt);
    }

    public float GetPartValue2(int id, PartType pt)
    {
        PartInfo pi = GameManager.Instance.GetGameData().GetPartInfo(id, pt);
        return pi.value2 + pi.increaseValue2 * GetPartLevelByID(id, pt);
    }

    /// <summary>
    /// Returns the list position of the ID, or 0 when it is absent, which cannot be told apart from
    /// the first element.
    /// </summary>
    public int GetIndexOfPart(int id, PartType pt)
    {
        int index = 0;
        switch (pt)
        {
            case PartType.MAIN:
                for(int i = 0; i < m_MainShips.Count; i++)
                {
                    if (m_MainShips[i].id == id)
                    {
                        return i;
                    }
                }
                break;
            case PartType.COREPOWER:
                for (int i = 0; i < m_CorePowers.Count; i++)
                {
                    if (m_CorePowers[i].id == id)
                    {
                        return i;
                    }
                }
                break;
            case PartType.SUB:
                for (int i = 0; i < m_SubShips.Count; i++)
                {
                    if (m_SubShips[i].id == id)
                    {
                        return i;
                    }
                }
                break;
        }

        return index;
    }

    /// <summary>
    /// Adds points to an existing engagement entry for the part, or creates one holding the points.
    /// </summary>
    public void AddEngagementPoint(int points, int id, PartType pt)
    {
        switch (pt)
        {
            case PartType.MAIN:
                AddEngagementPointToMainShip(points, id);
                break;
            case PartType.SUB:
                AddEngagementPointToSubShip(points, id);
                break;
            case PartType.COREPOWER:
                AddEngagementPointToCorePower(points, id);
                break;
        }
    }

    /// <summary>
    /// Every entry with a matching ID gets the points; a new entry is added only when none matched.
    /// </summary>
    private void AddEngagementPointToMainShip(int points, int id)
    {
        bool isExist = false;
        List<MachineEngagement> mlist = m_MachineEngagements[(int)SubMachine.MAIN];
        for (int i = 0, count = mlist.Count; i < count; ++i)
        {
            MachineEngagement me = mlist[i];
            if (me.id == id)
            {
                isExist = true;
                me.AddEngagementPoint(points);
            }
        }

        if (!isExist)
        {
            MachineEngagement em = new MachineEngagement();
            em.id = id;
            em.partType = PartType.MAIN;
            em.points = points;
            mlist.Add(em);
        }
    }

    private void AddEngagementPointToSubShip(int points, int id)
    {
        bool isExist = false;
        List<MachineEngagement> mlist = m_MachineEngagements[(int)SubMachine.SUB];
        for (int i = 0, count = mlist.Count; i < count; ++i)
        {
            MachineEngagement me = mlist[i];
            if (me.id == id)
            {
                isExist = true;
                me.AddEngagementPoint(points);
            }
        }

        if (!isExist)
        {
            MachineEngagement em = new MachineEngagement();
            em.id = id;
            em.partType = PartType.SUB;
            em.points = points;
            mlist.Add(em);
        }
    }

    private void AddEngagementPointToCorePower(int points, int id)
    {
        bool isExist = false;
        List<MachineEngagement> mlist = m_MachineEngagements[(int)SubMachine.CORE];
        for (int i = 0, count = mlist.Count; i < count; ++i)
        {
            MachineEngagement me = mlist[i];
            if (me.id == id)
            {
                isExist = true;
                me.AddEngagementPoint(points);
            }
        }

        if (!isExist)
        {
            MachineEngagement em = new MachineEngagement();
            em.id = id;
            em.partType = PartType.COREPOWER;
            em.points = points;
            mlist.Add(em);
        }
    }

    public bool HasFreeReselectTime()
    {
        return m_ReselectFreeTime > 0;
    }

    public void ConsumeFreeReselectTime()
    {
        m_ReselectFreeTime--;
    }

    public void AddFreeReselectTime(int amount)
    {
        m_ReselectFreeTime += amount;
    }

    public int GetFreeReselectTime()
    {
        return m_ReselectFreeTime;
    }

    public bool HasPermanentReselect()
    {
        return m_PermanentReselect == 1;
    }

    /// <summary>
    /// Free revives work like free reselects: a count tested above zero and decremented on use.
    /// </summary>
    public bool HasFreeReviveTime()
    {
        return m_ReviveFreeTime > 0;
    }

    public void ConsumeFreeReviveTime()
    {
        m_ReviveFreeTime--;
    }

    #region Get
    public int GetGold()
    {
        return m_Gold;
    }
    public int GetGem()
    {
        return m_Diamond;
    }
    public int GetSelectedLevel()
    {
        return m_SelectedLevel;
    }
    public void SetSelectedLevel(int level)
    {
        m_SelectedLevel = level;
    }
    public int GetSelectedControlMode()
    {
        return m_SelectedControlMode;
    }
    public int GetCurrentLife()
    {
        return m_LifeRefill.GetCurrentValue();
    }
    /// <summary>
    /// VIP rank above 7 lets the player play without lives; otherwise at least one life is needed.
    /// </summary>
    public bool IsEnoughLifeToPlay()
    {
		if (IsGoodToUnlimitedLife ()) {
			return true;
		}
        return m_LifeRefill.GetCurrentValue() >= 1;
    }
    /// <summary>
    /// Boss mode needs three lives and ignores the unlimited-life VIP benefit.
    /// </summary>
    public bool IsEnoughLifeToPlayBossMode()
    {
        return m_LifeRefill.GetCurrentValue() >= 3;
    }
    public int GetMaxLife()
    {
        return m_LifeRefill.m_MaxVlue;
    }
    public string GetTimeToNextAdd()
    {
        string cooldown = m_LifeRefill.GetTimeToNextAdd(2, "Full");
        return cooldown;
    }
    /// <summary>
    /// Stars earned in levels plus the offset added by AddOffsetStar.
    /// </summary>
    public int GetTotalStar()
    {
        return m_TotalStar + m_OffsetStar;
    }
    public bool IsEnoughStar(int amount)
    {
        return GetTotalStar() >= amount ? true : false;
    }
    public bool HasRemoveAds()
    {
        return m_HasRemoveAds == 1;
    }

    #endregion

    /// <summary>
    /// Recomputes the total from every level's stars and notifies the star achievement each time.
    /// </summary>
    public int UpdateTotalStar()
    {
        m_TotalStar = 0;
        for (int i = 0, count = m_LevelStars.Count; i < count; ++i)
        {
            m_TotalStar +=  m_LevelStars[i].GetTotalStar();
        }
        ProfileManager.Instance.NotifiAchievement(MissionTargetID.COLLECTED_STAR, string.Empty);
        return m_TotalStar;
    }

    /// <summary>
    /// Splits each line on commas and parses every value; a value that does not parse makes
    /// double.Parse throw.
    /// </summary>
    public void UpdateScores()
    {
        m_ScoresByLevel.Clear();
        for (int i = 0, count = m_ScoresByLevelStrings.Count; i < count; ++i)
        {
            string str = m_ScoresByLevelStrings[i];
            string[] split = str.Split(',');
            List<double> scores = new List<double>();
            for (int j = 0; j < split.Length; j++)
            {
                double score = double.Parse(split[j]);
                scores.Add(score);
            }
            m_ScoresByLevel.Add(scores);
        }
    }

    /// <summary>
    /// Joins the scores with commas and trims the last comma: [3, 0, 12] becomes "3,0,12". A level
    /// with no scores would give an empty string, and Substring(0, -1) throws.
    /// </summary>
    public void SaveScores()
    {
        m_ScoresByLevelStrings.Clear();
        for (int i = 0, count = m_ScoresByLevel.Count; i < count; ++i)
        {
            List<double> scores = m_ScoresByLevel[i];
            string lineStr = string.Empty;
            for (int j = 0, countScore = scores.Count; j < countScore; ++j)
            {
                double score = scores[j];
                lineStr += score + ",";
            }
            lineStr = lineStr.Substring(0, lineStr.Length - 1);
            m_ScoresByLevelStrings.Add(lineStr);
        }
    }

    /// <summary>
    /// Level is one-based and the mode is used as an index into the three scores.
    /// </summary>
    public double GetScoresByLevel(int level, GameMode gm)
    {
        return m_ScoresByLevel[level - 1][(int)gm];
    }

    /// <summary>
    /// Updates one score, then rewrites every score string so the next save carries it.
    /// </summary>
    public void SetScoresByLevel(int level, GameMode gm, double scores)
    {
        m_ScoresByLevel[level - 1][(int)gm] = scores;
        SaveScores();
    }

    public int GetTotalStarByLevel(int level)
    {
        return m_LevelStars[level - 1].GetTotalStar();
    }

    /// <summary>
    /// Star counts for NORMAL, HARD and CRAZY, in that order.
    /// </summary>
    public List<int> GetStarProgressByLevel(int level)
    {
        LevelStars lv = m_LevelStars[level - 1];
        List<int> starList = new List<int>();

        int normalPassed = lv.GetTotalStarByMode(GameMode.NORMAL);
        int hardPassed = lv.GetTotalStarByMode(GameMode.HARD);
        int crazyPassed = lv.GetTotalStarByMode(GameMode.CRAZY);
        starList.Clear();
        starList.Add(normalPassed);
        starList.Add(hardPassed);
        starList.Add(crazyPassed);

        return starList;
    }

    /// <summary>
    /// Returns a copy, so callers cannot change the stored star list.
    /// </summary>
    public List<int> GetStarProgressByLevelAndMode(int level, GameMode gm)
    {
        List<int> starList = m_LevelStars[level - 1].GetStarListByGameMode(gm);
        return new List<int>(starList);
    }

    /// <summary>
    /// Main ships 1, 2, 3, 4 and 5 map to skills 1, 2, 3, 13 and 15. Any other ship, or a skill the
    /// player lacks, gives null.
    /// </summary>
    public Skill GetSpecialSkillByMainShipID(int gunID)
    {
        int idSkill = -1;
        switch (gunID)
        {
            case 1:
                idSkill = 1;
                break;
            case 2:
                idSkill = 2;
                break;
            case 3:
                idSkill = 3;
                break;
            case 4:
                idSkill = 13;
                break;
            case 5:
                idSkill = 15;
                break;
        }

        if (idSkill != -1)
        {
            return GetSkillByID(idSkill);
        }

        return null;
    }

    public Skill GetSkillByID(int skillID)
    {
        for (int i = 0, count = m_Skills.Count; i < count; ++i)
        {
            Skill skill = m_Skills[i];
            if (skill.id == skillID)
            {
                return skill;
            }
        }

        return null;
    }

    /// <summary>
    /// Collects every card entry with the ID, one per unlocked level.
    /// </summary>
    public List<Card> GetCardByID(int cardID)
    {
        List<Card> list = new List<Card>();
        for (int i = 0, count = m_Cards.Count; i < count; ++i)
        {
            Card skill = m_Cards[i];
            if (skill.id == cardID)
            {
                list.Add(skill);
            }
        }
        return list;
    }
    /// <summary>
    /// True when an entry for the ID has exactly the given level.
    /// </summary>
    public bool IsUnlockCard(int id, int lv)
    {
        List<Card> cards = GetCardByID(id);
        for (int i=0,count = cards.Count; i < count; i++)
        {
            Card c = cards[i];
            if (c.level == lv)
            {
                return true;
            }
        }
      

        return false;
    }
    public float GetSkillValueByID(int skillID)
    {
        Skill skill = GetSkillByID(skillID);
        if (skill != null)
        {
            return skill.GetValue();
        }

        return 0f;
    }
    public GameMode GetCurrentGameMode()
    {
        return m_CurrentSelectedMode;
    }

    public int GetInStageGoldEarn()
    {
        return m_InStageGoldEarn;
    }

    public bool IsHasDoubleGoldEver()
    {
        return m_DoubleGoldState == 1;
    }

    public void SetDoubleGoldEver(int state)
    {
        m_DoubleGoldState = state;
    }

    /// <summary>
    /// Cycles 1..28: after 28 the next value is 1.
    /// </summary>
    public void IncreaseDailyGift()
    {
        m_CurrentDailyGift++;
        if (m_CurrentDailyGift > 28)
        {
            m_CurrentDailyGift = 1;
        }
    }
    public int GetCurrentDailyGift()
    {
        return m_CurrentDailyGift;
    }

    public PlayMode GetCurrentPlayMode()
    {
        return m_SelectedPlayMode;
    }

    /// <summary>
    /// These three getters return copies of the unlocked ID lists.
    /// </summary>
    public List<int> GetMainShipIDs()
    {
        return new List<int>(m_MainShipIDs);
    }
    public List<int> GetSubShipIDs()
    {
        return new List<int>(m_SubShipIDs);
    }
    public List<int> GetCorePowerIDs()
    {
        return new List<int>(m_CorePowerIDs);
    }

    public bool IsUnlockMainShip(int id)
    {
        if (m_MainShipIDs.Contains(id))
        {
            return true;
        }
        return false;
    }

    public bool IsUnlockSubShip(int id)
    {
        if (m_SubShipIDs.Contains(id))
        {
            return true;
        }
        return false;
    }

    public bool IsUnlockCorePower(int id)
    {
        if (m_CorePowerIDs.Contains(id))
        {
            return true;
        }
        return false;
    }
    #region Unlock Condition
    /// <summary>
    /// The condition lists are addressed by id - 1.
    /// </summary>
    public UnlockCondition GetUnlockMainCoditionById(int id)
    {
        List<UnlockCondition> mainUnlockConditions = GameManager.Instance.GetGameData().m_UnlockMainCondition;
        return mainUnlockConditions[id - 1];
    }
    public UnlockCondition GetUnlockSubCoditionById(int id)
    {
        List<UnlockCondition> subUnlockConditions = GameManager.Instance.GetGameData().m_UnlockSubCondition;
        return subUnlockConditions[id - 1];
    }
    public UnlockCondition GetUnlockCorePowerCoditionById(int id)
    {
        List<UnlockCondition> corePowerConditions = GameManager.Instance.GetGameData().m_UnlockCorePowerCondition;
        return corePowerConditions[id - 1];
    }

    #endregion

    /// <summary>
    /// The parameter replaces the stored count. The loop repeatedly subtracts the target for the
    /// current endless level, which does not change inside the loop. With target 30 and input 75,
    /// it leaves 15 and returns "15/30". The target must be positive or the loop never ends.
    /// </summary>
    public string GetCurrentEndlessMissionProgress(int test)
    {
        int totalTarget = m_TotalDestroyedEnemyEndlessMode;
        totalTarget = test;
        int level = 1;
        int currentTarget = 0;
        do
        {
            currentTarget = GameManager.Instance.GetGameData().GetNextTargetEndlessMission2(m_EndlessLevel);
            if ( totalTarget - currentTarget >= 0)
            {
                totalTarget -= currentTarget;
                level++;
            }
            else
            {
                break;
            }
        } while (true);

        string textProgress = totalTarget + "/" + currentTarget;
        return textProgress;
    }

    /// <summary>
    /// Subtracts the targets of levels 0 to m_EndlessLevel - 1 from the total. With 70 destroyed
    /// and targets 20 and 30 at level 2, the result is 20.
    /// </summary>
    public int GetCurrentEndlessProgress()
    {
        int totalTarget = m_TotalDestroyedEnemyEndlessMode;
        for(int i = 0; i < m_EndlessLevel; i++)
        {
            totalTarget -= GameManager.Instance.GetGameData().GetNextTargetEndlessMission2(i);
        }

        return totalTarget;
    }

    /// <summary>
    /// Counts levels until the cumulative targets reach the total, then divides by 5. With targets
    /// of 10 each and 35 destroyed, level 3 is reached and the result is 3 / 5 = 0.
    /// </summary>
    public int GetMinLevelOfEndlessMode()
    {
        int level = 0;
        int totalTarget = m_TotalDestroyedEnemyEndlessMode;
        int currentTarget = 0;
        do
        {
            currentTarget = GameManager.Instance.GetGameData().GetNextTargetEndlessMission2(level);
            totalTarget -= currentTarget;
            if(totalTarget <= 0)
            {
                break;
            }
            level++;
        } while (true);

        return level/5;
    }
    public int GetCurrentEndlessTarget()
    {
        return GameManager.Instance.GetGameData().GetNextTargetEndlessMission2(m_EndlessLevel);
    }

    public int GetEndlessLevel() {
        return m_EndlessLevel;
    }
    #region Sale pack
    /// <summary>
    /// Every new sale ID restarts the offer timer.
    /// </summary>
    public void SetSalePackageID(int Id)
    {
        _SaleIDCurrent = Id;
            _SpecialOfferTimeBegin = DateTime.Now.ToString();
    }
    public int GetSaleIdCurrent()
    {
        return _SaleIDCurrent;
    }
    public DateTime GetTimeBeginSpecialOffer()
    {
       return DateTime.Parse(_SpecialOfferTimeBegin);
    }

    /// <summary>
    /// A new sale is created when none runs (-1) or when the current one has been running for at
    /// least the expiry time from game data.
    /// </summary>
    public void JudgeSalePackage()
    {
        DateTime timeConfig = ProfileManager.Instance.GetMyProfile().GetTimeBeginSpecialOffer();
        if (_SaleIDCurrent == -1)
        {
            CreateNewSale();
        }
        else if (DateTime.Now.Subtract(timeConfig).TotalSeconds >= GameManager.Instance.GetGameData().GetSaleExpiredTime())
        {
            CreateNewSale();
        }
    }

    /// <summary>
    /// Skips sale packs whose per-pack cooldown end lies in the future and picks one of the rest at
    /// random. The pick turns the double gem offer on or off and sets the sale ID. It then starts
    /// that pack's cooldown for GetCooldownTime days. With no eligible pack, the sale ID becomes
    /// -1. Listeners are told through "UpdateOfferPack" in both cases.
    /// </summary>
    void CreateNewSale()
    {
        DateTime currentTime = DateTime.Now;
        List<IAPPackage> packagesOnLine = GameManager.Instance.GetGameData().GetSaleIAPPackage();
        List<int> packIDRemains=new List<int>();
        packIDRemains.Clear();
        for (int i=0;i<packagesOnLine.Count;i++) {
            IAPPackage pOnline = packagesOnLine[i];
            // The key holds the time until which this pack may not be offered again; an empty
            // value means no cooldown.
            string packSaleEndNeedRefresh = PlayerPrefs.GetString("TimeNeedToShowPackSaleID" + pOnline.packID);
            if(! (packSaleEndNeedRefresh == String.Empty))
            {
                DateTime packSaleEndRefreshTime = DateTime.Parse(packSaleEndNeedRefresh);
                if (currentTime.Subtract(packSaleEndRefreshTime).TotalSeconds < 0)
                { 
                    packIDRemains.Add(pOnline.packID);
                }
            }
        }

        // Removing an element shifts the next one into position k, so k only advances when nothing
        // was removed.
        int k = 0;
        while(k < packagesOnLine.Count)
        {
            IAPPackage pOnline = packagesOnLine[k];
            if (packIDRemains.Contains(pOnline.packID))
            { 
                packagesOnLine.Remove(pOnline);
            }
            else
            {
                k++;
            }
        }
        if (packagesOnLine.Count > 0)
        {
            // The integer overload of UnityEngine.Random.Range excludes the maximum, so any index
            // from 0 to Count - 1 can be picked.
            IAPPackage packSale = packagesOnLine[UnityEngine.Random.Range(0, packagesOnLine.Count)];
            
            // Only the pack with product ID "pack_double" turns on the double offer; any other
            // pick turns it off.
            if (packSale.productID.Equals("pack_double"))
            {
                EnableDoubleGem();
            }
            else
            {
                
                DisableDoubleGem();
            }
            ProfileManager.Instance.GetMyProfile().SetSalePackageID(packSale.packID);
           
                DateTime endTimeToShow = DateTime.Now.AddDays(packSale.GetCooldownTime());
            PlayerPrefs.SetString("TimeNeedToShowPackSaleID" + packSale.packID,endTimeToShow.ToString());
               

        }
        else
        {
            // Every pack is cooling down, so no sale runs until the next judge.
            ProfileManager.Instance.GetMyProfile().SetSalePackageID(-1);
        }
        
        EventManager.TriggerEvent("UpdateOfferPack");
    }
    /// <summary>
    /// Remaining sale time is the expiry minus the elapsed seconds. When the start time is not in
    /// the past, a new sale is created and an empty string is returned.
    /// </summary>
    public string GetSaleCooldownTime()
    {
        DateTime timeCurrent = DateTime.Now;
        DateTime timeConfig = GetTimeBeginSpecialOffer();
        TimeSpan timeSpan = timeCurrent.Subtract(timeConfig);
        double configTime = GameManager.Instance.GetGameData().GetSaleExpiredTime();
        if (timeSpan.TotalSeconds > 0)
        {
            double secondRemains = (configTime - timeSpan.TotalSeconds);
            return Utilss.GetTextCoolDown(secondRemains);
        }
        else
        {
            CreateNewSale();
            return string.Empty;
        }

    }

    #endregion
    /// <summary>
    /// Adds frame time to both play-time counters. It resets the daily online counter after the
    /// midnight following the counting day, then raises "OnlineTimeGoal" for each goal crossed in
    /// this frame.
    /// </summary>
    public void UpdateOnlineTime()
    {
        double previousTime = m_CurrentOnlineTime;
        m_TotalPlayTime += Time.deltaTime;
        m_CurrentOnlineTime += Time.deltaTime;

        DateTime currentTime = DateTime.Now;

        DateTime trackingDate = new DateTime(m_CurrentCountingOnlineDate.Year, m_CurrentCountingOnlineDate.Month, m_CurrentCountingOnlineDate.Day);
        TimeSpan oneDay = new TimeSpan(1, 0, 0, 0);
        trackingDate = trackingDate.Add(oneDay);
        // The counting day ends at the next midnight, not 24 hours after it began.
        if (trackingDate > m_CurrentCountingOnlineDate && currentTime >= trackingDate)
        {
            ResetOnlineTime();
        }
        // A goal fires once, on the frame it is crossed: with a goal of 300, a previous value of
        // 299.98 and a new value of 300.01, the event is raised.
        for (int i = 0, count = m_OnlineTimeGoals.Count; i < count; ++i)
        {
            double timeGoal = m_OnlineTimeGoals[i];
            if (previousTime < timeGoal && m_CurrentOnlineTime >= timeGoal)
            {
                EventManager.TriggerEvent("OnlineTimeGoal");
            }
        }
    }
	
	/// <summary>
	/// Goal i pairs with reward ID i + 1; true when a reached goal's reward is not yet claimed.
	/// </summary>
	public bool HasAnyOnlineTimeToClaim()
	{
        for (int i = 0, count = m_OnlineTimeGoals.Count; i < count; ++i)
        {
            double timeGoal = m_OnlineTimeGoals[i];
            if(m_CurrentOnlineTime >= timeGoal && IsClaimedOnlineRewards(i+1) == false)
            {
                return true;
            }
        }

        return false;
    }


    /// <summary>
    /// Zeroes the counter, starts a new counting day at now and clears the claimed online rewards,
    /// so they can be claimed again.
    /// </summary>
    public void ResetOnlineTime()
    {
        m_CurrentOnlineTime = 0;
        m_sCurrentOnlineTime = m_CurrentOnlineTime.ToString();
        m_CurrentCountingOnlineDate = DateTime.Now;
        m_sCurrentCountingOnlineDate = DateTime.Now.ToString();
        m_ClaimedOnlineReward.Clear();
    }


    /// <summary>
    /// Moves the endless mission to the next level.
    /// </summary>
    public void ClaimEndlessMissionReward()
    {
        int itemId = GameManager.Instance.GetGameData().GetEndlessMissionReward(m_EndlessLevel);
        m_EndlessLevel++;

    }

    /// <summary>
    /// Raises by one every part with the ID that is below its max level. It then notifies
    /// achievements, quests and analytics for the type, reporting level 1 if nothing was raised.
    /// </summary>
    public void UpgradePart(int id, PartType pt)
    {
        List<MachinePart> parts = m_MainShips;

        switch (pt)
        {
            case PartType.MAIN:
                parts = m_MainShips;
                break;
            case PartType.COREPOWER:
                parts = m_CorePowers;
                break;
            case PartType.SUB:
                parts = m_SubShips;
                break;
        }
        int newLevel = 1;
        for (int i = 0, count = parts.Count; i < count; ++i)
        {
            MachinePart part = parts[i];
            if (part.id == id && part.level < part.maxLevel)
            {
                part.LevelUp(1);
                newLevel = part.level;
            }
        }
        switch (pt)
        {
            case PartType.MAIN:
                ProfileManager.Instance.NotifiAchievement(MissionTargetID.UPGRADE_MAINSHIP, string.Empty);
                ProfileManager.Instance.NotifOutsideQuest(MissionTargetID.UPGRADE_MAINSHIP, string.Empty);
                GameManager.Instance.m_AnalyticsManager.UpgradeMainShip(id, newLevel);
                break;
            case PartType.COREPOWER:
                ProfileManager.Instance.NotifiAchievement(MissionTargetID.UPGRADE_COREPOWER, string.Empty);
                ProfileManager.Instance.NotifOutsideQuest(MissionTargetID.UPGRADE_COREPOWER, string.Empty);
                GameManager.Instance.m_AnalyticsManager.UpgradeCorePower(id, newLevel);
                break;
            case PartType.SUB:
                ProfileManager.Instance.NotifiAchievement(MissionTargetID.UPGRADE_SUBSHIP, string.Empty);
                ProfileManager.Instance.NotifOutsideQuest(MissionTargetID.UPGRADE_SUBSHIP, string.Empty);
                GameManager.Instance.m_AnalyticsManager.UpgradeSubShip(id, newLevel);
                break;
        }
    }

    /// <summary>
    /// Returns early when the state does not change. Turning on sets a 10-day expiry, adds 100
    /// premium select games and a 15 percent upgrade discount. Turning off clears the expiry string
    /// and the discount.
    /// </summary>
    public void ActivePremiumSub1(bool isActive)
    {
        if(m_IsActivePremiumSub1 == isActive)
        {
            return;
        }
        m_IsActivePremiumSub1 = isActive;
        if (isActive)
        {
            m_PremiumSub1ExpiryDateTime = DateTime.Now + new TimeSpan(10,0,0,0);
            m_sPremiumSub1ExpiryDateTime = m_PremiumSub1ExpiryDateTime.ToString();
            AddPremiumSelectGame(100);
            SetUpgradeDiscountPer(15);
        }
        else
        {
            m_sPremiumSub1ExpiryDateTime = string.Empty;
            SetUpgradeDiscountPer(0);
        }
    }

    /// <summary>
    /// A negative span comes out when the expiry has already passed.
    /// </summary>
    public string GetRemainingTimePremiumSub1()
    {
        TimeSpan remainTime = m_PremiumSub1ExpiryDateTime - DateTime.Now;
        string textCoolDown=Utilss.GetTextCoolDown(remainTime.TotalSeconds);
        return textCoolDown;
    }

    /// <summary>
    /// Random.Range(1, 3) with ints returns 1 or 2, so each slot becomes part 1 or 2.
    /// </summary>
    public void Reroll()
    {
        for (int i = 0; i < 3; i++)
        {

            m_CurrentUsingParts[i] = UnityEngine.Random.Range(1, 3);			//type

        }
    }

    public List<int> GetCurrentUsingParts()
    {
        return m_CurrentUsingParts;
    }

    /// <summary>
    /// Zero or negative amounts are ignored and the current gold is returned.
    /// </summary>
    public int AddGold(int amount)
    {
        if (amount <= 0) return m_Gold;
        m_Gold += amount;

        return m_Gold;
    }
    /// <summary>
    /// Clamps at zero: 300 gold minus 500 leaves 0.
    /// </summary>
    public int ConsumeGold(int amount)
    {
        m_Gold -= amount;

        if(m_Gold < 0)
        {
            m_Gold = 0;
        }

        return m_Gold;
    }
    public bool IsEnoughGold(int amount)
    {
        return (m_Gold >= amount) ? true : false;
    }
    public int AddDiamond(int amount)
    {
        if (amount <= 0) return m_Diamond;
        m_Diamond += amount;
        return m_Diamond;
    }
    /// <summary>
    /// Deducts only when the player has enough; otherwise the balance is returned unchanged.
    /// </summary>
    public int ConsumeDiamond(int amount)
    {
        if (m_Diamond >= amount)
        {
            m_Diamond -= amount;
        }

        return m_Diamond;
    }

    public void SetUpgradeDiscountPer(int per)
    {
        m_UpgradeDiscountPer = per;
    }

    public int GetUpgradeDiscountPer()
    {
        return m_UpgradeDiscountPer;
    }
    public void AddPremiumSelectGame(int amount)
    {
        m_TotalDefaultGame += amount;
    }

    public void ConsumeDefaultSelectGame(int amount=1)
    {
        m_TotalDefaultGame -= amount;
    }

    public int GetTotalPremiumSelectGame()
    {
        return m_TotalDefaultGame;
    }

    /// <summary>
    /// UpdateTotalStar rebuilds m_TotalStar from level results and drops what this adds;
    /// AddOffsetStar keeps its amount separately.
    /// </summary>
    public int AddStarAllLevel(int star)
    {
        m_TotalStar += star;
		SaveDataToLocal ();
        return m_TotalStar;
    }
    /// <summary>
    /// Returns m_TotalStar without the offset; GetTotalStar gives the sum.
    /// </summary>
    public int AddOffsetStar(int star)
    {
        m_OffsetStar += star;
        EventManager.TriggerEvent("UpdateStar");
        SaveDataToLocal();
        return m_TotalStar;
    }
    /// <summary>
    /// Records the purchase and marks its position as executed, so UpdateVipPoint will not credit
    /// it again.
    /// </summary>
    public void AddIAPBought(int packID)
    {
        m_BoughtPack.Add(packID); 
        m_ExecutedPack.Add(m_BoughtPack.Count-1);
    }
    public bool IsBoughtPack(int packID)
    {
        bool b = m_BoughtPack.Contains(packID);
        return b;
    }
    /// <summary>
    /// The star index is zero-based here and passed as index + 1. The total, the string form and
    /// the saved file follow in that order.
    /// </summary>
    public void SetStar(int index, int isCompleted, int level, GameMode gm)
    {
        m_LevelStars[level - 1].SetStarByMode(gm, isCompleted, index + 1);

        UpdateTotalStar();
        SaveStar();
        SaveDataToLocal();
    }
    public bool IsEnoughDiamond(int amount)
    {
        return (m_Diamond >= amount) ? true : false;
    }
    public void SetControlMode(int mode)
    {
        m_SelectedControlMode = mode;
    }
    /// <summary>
    /// Advances by one level at most, and only when the given level is the next one or beyond. With
    /// 3 passed, level 4 gives 4 and true, level 2 gives false, and level 10 still gives only 4.
    /// </summary>
    public bool PassedLevel(int level)
    {
        if (m_IndexLevelPass <= level - 1)
        {
            m_IndexLevelPass++;
            if(m_MainQuestLevel < m_IndexLevelPass)
            {
                m_MainQuestLevel = m_IndexLevelPass;
            }
            SaveDataToLocal();
            return true;
        }
        return false;
    }
    public int GetLevelPass()
    {
        return m_IndexLevelPass;
    }
    /// <summary>
    /// Five levels per world: 12 passed levels give world 12 / 5 + 1 = 3.
    /// </summary>
    public int GetCurrentPassedWorld()
    {
        int currentWorld = 1;

        currentWorld = (m_IndexLevelPass / 5) + 1;

        return currentWorld;
    }
    public void AddLife(int amount)
    {
        m_LifeRefill.Add(amount);
    }

    public void ConsumeLife(int amount=1)
    {
        m_LifeRefill.Consume(amount);
    }

    public void ResetGoldEarn()
    {
        m_InStageGoldEarn = 0;
    }

    public void AddGoldEarn(int amount)
    {
        m_InStageGoldEarn += amount;
    }

    public void SetCurrentGameMode(GameMode gm)
    {
        m_CurrentSelectedMode = gm;
    }

    /// <summary>
    /// Achievement IDs are one-based.
    /// </summary>
    public int GetAchievementLevel(int id)
    {
        return m_Achievements[id - 1];
    }

    public void LevelUpAchievement(int id)
    {
        m_Achievements[id - 1]++;
    }

    /// <summary>
    /// Adds to both totals. In endless and PvP play it updates the endless high score from the run
    /// count and notifies quests with it. The total-destroyed achievement and the destroy-enemy
    /// quest are notified in every mode.
    /// </summary>
    public void IncreaseDestroyedEnemy(int amount = 1)
    {
        m_TotalDestroyedEnemy += amount;
        m_LastDestroyedEnemyAmount += amount;
        PlayMode pm = GetCurrentPlayMode();
        if(pm == PlayMode.PM_ENDLESS || pm == PlayMode.PM_PVP)
        {
            if(m_LastDestroyedEnemyAmount > m_EndlessHighestScores)
            {
                m_EndlessHighestScores = m_LastDestroyedEnemyAmount;
            }
            ProfileManager.Instance.NotifOutsideQuest(MissionTargetID.DESTROY_ENDLESSMODE_ENEMY, m_LastDestroyedEnemyAmount.ToString());
        }
        ProfileManager.Instance.NotifiAchievement(MissionTargetID.TOTAL_DESTROYED, string.Empty);
        ProfileManager.Instance.NotifOutsideQuest(MissionTargetID.DESTROY_ENEMY, "1");
    }

    public int GetTotalDestroyedEnemy()
    {
        return m_TotalDestroyedEnemy;
    }

    public int GetLastDestroyedEnemyEndlessMode()
    {
        return m_LastDestroyedEnemyAmount;
    }

    public void IncreaseKilledBoss(int amount = 1)
    {
        m_TotalKilledBoss += amount;
        ProfileManager.Instance.NotifiAchievement(MissionTargetID.DESTROY_BOSS, string.Empty);
        ProfileManager.Instance.NotifOutsideQuestKillEnemy(EnemyType.BOSS, 1);
    }

    public int GetTotalKilledBoss()
    {
        return m_TotalKilledBoss;
    }

    /// <summary>
    /// A level counts as passed in a mode when the first entry of its star list is 1.
    /// </summary>
    public bool IsPassedLevel(int level,GameMode gm)
    {
        List<int> list = GetStarProgressByLevelAndMode(level, gm);

        if (list[0] == 1)
        {
            return true;
        }

        return false;
    }
    #region SkillLevel
    public int GetTotalUnlockedSkill()
    {
        return m_Skills.Count;
    }
    public int GetTotalUpgradedMainShipLevel()
    {
        int result = 0;
        for (int i = 0, count = m_MainShips.Count; i < count; ++i)
        {
            MachinePart machine = m_MainShips[i];
            result += machine.level;
        }

        return result;
    }

    public int GetTotalUpgradedSubShipLevel()
    {
        int result = 0;
        for (int i = 0, count = m_SubShips.Count; i < count; ++i)
        {
            MachinePart machine = m_SubShips[i];
            result += machine.level;
        }

        return result;
    }

    public int GetTotalUpgradedPowerCoreLevel()
    {
        int result = 0;
        for (int i = 0, count =m_CorePowers.Count; i < count; ++i)
        {
            MachinePart machine = m_CorePowers[i];
            result +=  machine.level;
        }

        return result;
    }

    /// <summary>
    /// With &gt;=, a tie goes to the later part, and an empty list gives 0.
    /// </summary>
    public int GetHighestMainShipLevel()
    {
        int level = 0;
        
        for(int i=0, count = m_MainShips.Count; i < count; i++)
        {
            MachinePart machine = m_MainShips[i];
            if(machine.level >= level)
            {
                level = machine.level;
            }
        }

        return level;
    }

    public int GetHighestSubShipLevel()
    {
        int level = 0;

        for (int i = 0, count = m_SubShips.Count; i < count; i++)
        {
            MachinePart machine = m_SubShips[i];
            if (machine.level >= level)
            {
                level = machine.level;
            }
        }

        return level;
    }

    public int GetHighestCorePowerLevel()
    {
        int level = 0;

        for (int i = 0, count = m_CorePowers.Count; i < count; i++)
        {
            MachinePart machine = m_CorePowers[i];
            if (machine.level >= level)
            {
                level = machine.level;
            }
        }

        return level;
    }

    /// <summary>
    /// Uses the same tie rule as the level search; an empty list gives ID 1.
    /// </summary>
    public int GetHighestMainShipID()
    {
        int level = 0;
        int id = 1;
        for (int i = 0, count = m_MainShips.Count; i < count; i++)
        {
            MachinePart machine = m_MainShips[i];
            if (machine.level >= level)
            {
                id = machine.id;
                level = machine.level;
            }
        }

        return id;
    }

    public int GetHighestSubShipID()
    {
        int level = 0;
        int id = 1;
        for (int i = 0, count = m_SubShips.Count; i < count; i++)
        {
            MachinePart machine = m_SubShips[i];
            if (machine.level >= level)
            {
                id = machine.id;
                level = machine.level;
            }
        }

        return id;
    }

    public int GetHighestCorePowerID()
    {
        int level = 0;
        int id = 1;
        for (int i = 0, count = m_CorePowers.Count; i < count; i++)
        {
            MachinePart machine = m_CorePowers[i];
            if (machine.level >= level)
            {
                id = machine.id;
                level = machine.level;
            }
        }

        return id;
    }

    public int GetTotalPlayedGame()
    {
        return m_TotalPlayedGame;
    }

    public int GetTotalWonPvPGame()
    {
        return m_TotalWonPvPGame;
    }

    public void IncreasePlayedGame()
    {
        m_TotalPlayedGame++;
    }

    public void IncreaseWonPvPGame()
    {
        m_TotalWonPvPGame++;
    }
    #endregion
    #region SkillSelect
    public void UsePreBooster(PreBoosterType pbt, bool isUsing)
    {
        UsePreBooster ((int)pbt, isUsing);
    }

    /// <summary>
    /// Index 0 to 3, matching the four in-match flags built by both setup paths.
    /// </summary>
    public void UsePreBooster(int index, bool isUsing)
    {
        m_UsingPreBoost[index] = isUsing;
    }
    public void ClearUsingPreBooster()
    {
        for (int i = 0; i < m_UsingPreBoost.Count; i++)
        {
            m_UsingPreBoost[i] = false;
        }
    }
    public int GetTotalPreBooster(int index)
    {
        return m_PreBoosters[index];
    }

    public int GetTotalPreBooster(PreBoosterType pbt)
    {
        return GetTotalPreBooster ((int)pbt);
    }

    /// <summary>
    /// The analytics event uses a one-based booster number.
    /// </summary>
    public void AddPreBooster(int index, int amount)
    {
        GameManager.Instance.m_AnalyticsManager.LogBuyBooster(index+1);
        m_PreBoosters[index] += amount;
    }

    /// <summary>
    /// Notifies the quest and takes one away without checking that any are left.
    /// </summary>
    public void ConsumePreBooster(int index)
    {
        ProfileManager.Instance.NotifOutsideQuest(MissionTargetID.USE_BOOSTER, index.ToString());
        m_PreBoosters[index] -= 1;
    }

    public List<bool> GetUsingPreBooster()
    {
        return m_UsingPreBoost;
    }

    public Dictionary<SuperPreBoosterType, int> GetUsingSuperPreBooster()
    {
        return m_UsingSuperPreBooster;
    }

    public bool IsUsingPreBooster(int index)
    {
        return m_UsingPreBoost [index];
    }

    /// <summary>
    /// True while m_UsingThisReplaceTime is still 0.
    /// </summary>
    public bool IsUsedSelectPart()
    {
        return (m_UsingThisReplaceTime == 0);
    }

    #endregion

    /// <summary>
    /// Level is one-based; the mode is stored as its int value.
    /// </summary>
    public void SetSelectedGameModeByLevel(int level, GameMode mode)
    {
        m_SelectedGameModeList[level - 1] = (int)mode;
    }
    public GameMode GetSelectedGameModeByLevel(int level)
    {
        return (GameMode)m_SelectedGameModeList[level - 1];
    }

    #region MachinePartManager

    /// <summary>
    /// The three Get*s methods of this group return new lists, so the caller's changes to the list
    /// do not affect the profile.
    /// </summary>
    public List<MachinePart> GetMainShips()
    {
        List<MachinePart> result = new List<MachinePart>();
        for (int i = 0, count = m_MainShips.Count; i < count; ++i)
        {
            result.Add(m_MainShips[i]);
        }
        return result;
    }

    /// <summary>
    /// An ID that is already in the list is ignored, so each main ship ID appears once.
    /// </summary>
    public void AddMainShip(MachinePart mp)
    {
        for (int i = 0, count = m_MainShips.Count; i < count; ++i)
        {
            MachinePart srcMP = m_MainShips[i];
            if (srcMP.id == mp.id)
            {
                return;
            }
        }
        m_MainShips.Add(mp);
    }

    /// <summary>
    /// Does nothing for an unlocked ID. Otherwise a missing part is fetched fresh from game data,
    /// while an owned pieces-only part is raised to level 1. Init then runs and the ID list is
    /// rebuilt.
    /// </summary>
    public void UnlockMainShip(int id)
    {
        if (IsUnlockMainShip(id))
        {
            return;
        }

        MachinePart mp = GetMachinePartById(id, PartType.MAIN);
        if (mp == null)
        {
            mp = GameManager.Instance.GetGameData().GetFreshMachinePart(id, PartType.MAIN);
            AddMainShip(mp);
        }
        else
        {
            mp.level = 1;
        }
        mp.Init();
        UpdateMainShipIDs();
    }

    /// <summary>
    /// Rebuilds the unlocked list from parts above level 0.
    /// </summary>
    public void UpdateMainShipIDs()
    {
        m_MainShipIDs.Clear();
        for (int i = 0, count = m_MainShips.Count; i < count; ++i)
        {
            MachinePart mp = m_MainShips[i];

            if (mp.level > 0)
            {
                m_MainShipIDs.Add(m_MainShips[i].id);
            }
        }
    }

    public List<MachinePart> GetSubShips()
    {
        List<MachinePart> result = new List<MachinePart>();
        for (int i = 0, count = m_SubShips.Count; i < count; ++i)
        {
            result.Add(m_SubShips[i]);
        }
        return result;
    }

    public void AddSubShip(MachinePart mp)
    {
        for (int i = 0; i < m_SubShips.Count; ++i)
        {
            MachinePart srcMP = m_SubShips[i];
            if (srcMP.id == mp.id)
            {
                return;
            }
        }
        m_SubShips.Add(mp);
    }

    public void UnlockSubShip(int id)
    {
        if (IsUnlockSubShip(id))
        {
            return;
        }
        MachinePart mp = GetMachinePartById(id, PartType.SUB);
        if (mp == null)
        {
            mp = GameManager.Instance.GetGameData().GetFreshMachinePart(id, PartType.SUB);
            AddSubShip(mp);
        }
        else
        {
            mp.level = 1;
        }
        mp.Init();
        UpdateSubShipIDs();
    }

    public void UpdateSubShipIDs()
    {
        m_SubShipIDs.Clear();
        for (int i = 0, count = m_SubShips.Count; i < count; ++i)
        {
            MachinePart mp = m_SubShips[i];

            if (mp.level > 0)
            {
                m_SubShipIDs.Add(mp.id);
            }
        }
    }

    public List<MachinePart> GetCorePowers()
    {
        List<MachinePart> result = new List<MachinePart>();
        for (int i = 0, count = m_CorePowers.Count; i < count; ++i)
        {
            result.Add(m_CorePowers[i]);
        }
        return result;
    }

    public void AddCorePower(MachinePart mp)
    {
        for (int i = 0, count = m_CorePowers.Count; i < count; ++i)
        {
            MachinePart srcMP = m_CorePowers[i];
            if (srcMP.id == mp.id)
            {
                return;
            }
        }
        m_CorePowers.Add(mp);
    }

    public void UnlockCorePower(int id)
    {
        if (IsUnlockCorePower(id))
        {
            return;
        }
        MachinePart mp = GetMachinePartById(id, PartType.COREPOWER);
        if (mp == null)
        {
            mp = GameManager.Instance.GetGameData().GetFreshMachinePart(id, PartType.COREPOWER);
            AddCorePower(mp);
        }
        else
        {
            mp.level = 1;
        }
        mp.Init();
        UpdateCorePowerIDs();
    }

    public void UpdateCorePowerIDs()
    {
        m_CorePowerIDs.Clear();
        for (int i = 0, count = m_CorePowers.Count; i < count; ++i)
        {
            MachinePart mp = m_CorePowers[i];

            if (mp.level > 0)
            {
                m_CorePowerIDs.Add(mp.id);
            }
        }
    }

    #endregion

    public void SetPlayMode(PlayMode pm)
    {
        m_SelectedPlayMode = pm;
    }

    /// <summary>
    /// Achievement IDs are one-based; 1 marks the achievement completed.
    /// </summary>
    public void CompleteAchievement(int id) {
        m_CompletedAchievements[id-1] = 1;
    }

    public bool IsCompletedAchievement(int id) {
        return m_CompletedAchievements[id-1] == 1;
    }

    public void AddEndlessEnemyDestroyed(int amount = 1)
    {
        m_TotalDestroyedEnemyEndlessMode += amount;
    }

    public void ResetLastDestroyedEnemyAmount()
    {
        m_LastDestroyedEnemyAmount = 0;
    }
    /// <summary>
    /// Skips the write while the throttle is running, unless checkCooldown is false. A write
    /// restarts the 5-second throttle, refreshes the string mirrors and serializes the profile.
    /// </summary>
    public void SaveDataToLocal(bool checkCooldown =  true)
    {
        if (checkCooldown && m_SaveCooldownTime > 0f)
        {
            return;
        }

        m_SaveCooldownTime = 5f;
		// The mirrors must be refreshed before ToJsonString, since the private doubles are not
		// written themselves.
		m_sCurrentOnlineTime = m_CurrentOnlineTime.ToString();
        m_sTotalPlayTime = m_TotalPlayTime.ToString();
         
        string path = PLAYER_INFO_PATH;
        SaveDataToJsonFile(path, ToJsonString());
    }
    /// <summary>
    /// Writes to ProfileManager's cache file, ignoring the given path. A successful write clears
    /// the failure count.
    /// </summary>
    void SaveDataToJsonFile(string path, string jsonString)
    {
        path = ProfileManager.Instance.GetPlayerCacheFile();

        // The JSON also goes to the PlayerPrefs key "SuperFetch" before the file write is tried.
        if (!string.IsNullOrEmpty(jsonString))
            PlayerPrefs.SetString("SuperFetch", jsonString);
        try
        {
            File.WriteAllText(path, jsonString);
            m_SaveTimeFail = 0;
        }
        catch (Exception e)
        {
            Debug.Log("Error fail saving " + e.Message);
            m_SaveTimeFail++;
            // A write that keeps failing (storage full, path not writable) is tried three times;
            // the PlayerPrefs copy above still holds the profile.
            if (m_SaveTimeFail < 3)
                SaveDataToJsonFile(path, jsonString);
            return;
        }
    }

    /// <summary>
    /// LitJson writes public fields and properties, which is why the private runtime values keep
    /// public string mirrors.
    /// </summary>
    public string ToJsonString()
    {
        return JsonMapper.ToJson(this);
    }
    /// <summary>
    /// The result holds only the saved data; LoadLocalProfile is needed to rebuild dates, parsed
    /// tables and derived lists.
    /// </summary>
    public static PlayerProfile FromJsonString(string json)
    {       
       return JsonMapper.ToObject <PlayerProfile> (json);       
    }
}
