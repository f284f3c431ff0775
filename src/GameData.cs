/*
 * Holds the game's static tables in memory. Load fills typed lists and dictionaries from JSON text
 * assets under Resources/Data and from values written directly in code. The many Get methods then
 * find entries, mostly by a linear scan over a list or by dictionary key. Load's order matters:
 * language info comes before game text, game text before the VIP packages whose descriptions are
 * resolved from it, and the IAP catalog before the gun pack that appends to it. Most JSON loaders
 * parse each array element inside its own try, so a bad element is logged and dropped while the
 * rest still load. Several formulas near the end combine these tables with the player profile to
 * derive prices, piece offers and attack or defence ratings.
 */
using UnityEngine;
using System.Collections.Generic;
using SimpleJSON;
using System;

public class GameData
{
    /// <summary>
    /// Main ship definitions from Data/Fighter. GetFighterInfo searches this list by id, and
    /// GetAttackMainShipPoint reads the first weapon id of the chosen ship.
    /// </summary>
    public List<CharacterInfo> m_FighterInfoList = new List<CharacterInfo>();
    /// <summary>
    /// Sub ship definitions from Data/SubFighter, in the same shape as the fighter list.
    /// GetSubFighter and GetAttackSubShipPoint read it.
    /// </summary>
    public List<CharacterInfo> m_SubFighterInfoList = new List<CharacterInfo>();


    /// <summary>
    /// Enemy definitions from Data/Enemy. Unlike fighters, enemies carry their own HP and per-level
    /// HP growth, which GetEnemyHP uses, and a type number that GetEnemyType reads back.
    /// </summary>
    public List<CharacterInfo> m_EnemyInfoList = new List<CharacterInfo>();

    /// <summary>
    /// Main weapon part stats from Data/Main. GetPartInfo with PartType.MAIN searches this list,
    /// and the point formulas use it to look up the first weapon of both main and sub ships.
    /// </summary>
    public List<PartInfo> m_MainPartInfoList = new List<PartInfo>();
    /// <summary>
    /// Filled from the Data/Shield asset by LoadPowerCore. GetPartInfo maps PartType.COREPOWER to
    /// this list, so core power lookups read shield rows.
    /// </summary>
    public List<PartInfo> m_ShieldPartInfoList = new List<PartInfo>();

    /// <summary>
    /// Sub part stats from Data/Sub, searched when GetPartInfo is given PartType.SUB.
    /// </summary>
    public List<PartInfo> m_SubPartInfoList = new List<PartInfo>();

    /// <summary>
    /// Per-level power rows from Data/Power, found by level number in GetPowerInfo. The point
    /// formulas dereference the result, so every level they are asked about needs a row.
    /// </summary>
    public List<PowerInfo> m_PowerInfoList = new List<PowerInfo>();

    /// <summary>
    /// Nothing in this class fills this list, because LoadDeco is empty. GetDecoMap therefore
    /// returns null for map 1 and above.
    /// </summary>
    public List<DecoMap> m_DecoMapList = new List<DecoMap>();
    /// <summary>
    /// Keyed by main ship id 1 to 3. Each list holds five offsets read at index level - 1, so valid
    /// levels are 1 to 5.
    /// </summary>
    public Dictionary<int, List<Vector3>> m_MainPositionMap = new Dictionary<int, List<Vector3>>();
    public Dictionary<int, List<Vector3>> m_ShieldPositionMap = new Dictionary<int, List<Vector3>>();
    /// <summary>
    /// Six colors built in Load from GetBulletColor(0) through GetBulletColor(5). GetExplosionColor
    /// indexes this list by the integer value of a BulletExplosionColor.
    /// </summary>
    public List<Color> m_ExplosionColor = new List<Color>();
    /// <summary>
    /// Three colors that GetAuraItemColor reads with a one-based id.
    /// </summary>
    public List<Color> m_AuraItemColor = new List<Color>();

    /// <summary>
    /// Three colors that GetShieldAuraColor reads with a zero-based id, unlike the aura item colors
    /// above.
    /// </summary>
    public List<Color> m_ShieldAura = new List<Color>();
    
    public List<SkillInfo> m_SkillInfos = new List<SkillInfo>();
    
    public List<CardInfo> m_CardInfos = new List<CardInfo>();

    public List<AchievementInfo> m_AchievementInfos = new List<AchievementInfo>();

    /// <summary>
    /// The full purchasable catalog. LoadIAPPack clears and fills it, and LoadGunPack appends to it
    /// afterwards. Lookups by product id or pack id return the first match in list order.
    /// </summary>
    public List<IAPPackage> m_IAPPackages = new List<IAPPackage>();

    /// <summary>
    /// The six currency packs, which are also present in m_IAPPackages. Keeping them in this
    /// separate list lets SetDoubleForAllGemPack toggle all six together.
    /// </summary>
    public List<IAPPackage> m_IAPGemPackages = new List<IAPPackage>();

    /// <summary>
    /// Discounted variants filled by LoadSaleIAPPackage. They are searched separately from the main
    /// catalog, and several reuse the pack ids of full-price packs.
    /// </summary>
    public List<IAPPackage> m_IAPPackagesSale = new List<IAPPackage>();

    public List<IAPPackage> m_IAPGunPackages = new List<IAPPackage>();

    /// <summary>
    /// Starter packs, which are also present in m_IAPPackages. GetStarterPackages hands out a copy
    /// of this list.
    /// </summary>
    public List<IAPPackage> m_StarterPackages = new List<IAPPackage>();

    public List<TradingGoldPack> m_TradingGoldPackages = new List<TradingGoldPack>();

    public List<MissionReward> m_MissionRewards = new List<MissionReward>();

    /// <summary>
    /// Daily gift packs stored in day order. GetDailyGiftPackByDay reads entry day - 1.
    /// </summary>
    public List<DailyGiftPack> m_DailyGiftPacks = new List<DailyGiftPack>();
    /// <summary>
    /// VIP tiers stored in ascending requiredVipPoint order. GetVipRank depends on that order to
    /// find the highest tier reached.
    /// </summary>
    public List<VipPackage> m_VipPackages = new List<VipPackage>();
    public List<OnlinePackage> m_OnlinePackages = new List<OnlinePackage>();

    public List<SpinPackage> m_SpinPackages = new List<SpinPackage>();
    public List<BoxRewardPackage> m_NormalBoxRewardPackages = new List<BoxRewardPackage>();
    public List<BoxRewardPackage> m_EpicBoxRewardPackages = new List<BoxRewardPackage>();

    public List<QuestInfo> m_QuestInfoList = new List<QuestInfo>();

    /// <summary>
    /// Five colors per bullet level for one bullet kind. GetBullet12MainColor clamps levels above
    /// five to the last color; GetBullet12OuterColor does not clamp.
    /// </summary>
    public List<Color> m_Bullet12MainColors = new List<Color>();
    public List<Color> m_Bullet12OuterColors = new List<Color>();

    public List<DevicePiecePackage> m_DevicePiecePackages = new List<DevicePiecePackage>();

    /// <summary>
    /// Device ids for which IsTestDevice returns true.
    /// </summary>
    public List<string> m_DeviceIDs = new List<string>();

    /// <summary>
    /// Text ids of tips. GetRandomTips picks one at random and resolves it through m_GameTexts.
    /// </summary>
    public List<int> m_TipKeys = new List<int>();

    /// <summary>
    /// Unlock rows for main ships. Besides unlock prices, these rows supply the per-piece price
    /// that CreateNewMainDevicePack multiplies.
    /// </summary>
    public List<UnlockCondition> m_UnlockMainCondition = new List<UnlockCondition>();
    public List<UnlockCondition> m_UnlockSubCondition = new List<UnlockCondition>();
    public List<UnlockCondition> m_UnlockCorePowerCondition = new List<UnlockCondition>();

    public List<LanguageInfo> m_LanguageInfoList = new List<LanguageInfo>();
    /// <summary>
    /// One entry per PreBoosterType. GetPreBoosterPackagedInfo uses the indexer, so asking for a
    /// type with no entry throws KeyNotFoundException.
    /// </summary>
    public Dictionary<PreBoosterType, PreBoosterPackageInfo> m_PreBoosterPackageInfos = new Dictionary<PreBoosterType, PreBoosterPackageInfo>();
    public Dictionary<SuperPreBoosterType, PreBoosterPackageInfo> m_SuperPreBoosterPackageInfos = new Dictionary<SuperPreBoosterType, PreBoosterPackageInfo>();

    /// <summary>
    /// Shop upgrade prices keyed by level. Each value holds one price per part id.
    /// </summary>
    public Dictionary<int, ShopPrice> m_ShopMainShipPrices = new Dictionary<int, ShopPrice>();
    public Dictionary<int, ShopPrice> m_ShopSubShipPrices = new Dictionary<int, ShopPrice>();
    public Dictionary<int, ShopPrice> m_ShopCorPowerPrices = new Dictionary<int, ShopPrice>();

    public Dictionary<int, ShopPrice> m_SkillPrices = new Dictionary<int, ShopPrice>();
    public Dictionary<int, ShopPrice> m_CardPrices = new Dictionary<int, ShopPrice>();
    public Dictionary<int, PetInfo> m_PetInfos = new Dictionary<int, PetInfo>();

    /// <summary>
    /// Text per id for the current language. LoadGameText replaces the contents as a whole, and
    /// GetGameTextByID reads it with an empty-string fallback.
    /// </summary>
    public Dictionary<int, string> m_GameTexts = new Dictionary<int, string>();
    public Dictionary<int, int> m_BetGoldPrices = new Dictionary<int, int>();
    public Dictionary<int, LevelCondition> m_LevelConditions = new Dictionary<int, LevelCondition>();

    /// <summary>
    /// Rank configs keyed by rank 1 to 3. All rank lookups use the indexer, so any other rank
    /// throws KeyNotFoundException.
    /// </summary>
    public Dictionary<int, MachineRankConfig> m_MachineRankConfigs = new Dictionary<int, MachineRankConfig>();

    /// <summary>
    /// Colors for gem, gold and ad removal only. GetItemColor falls back to white for every other
    /// item.
    /// </summary>
    public Dictionary<Item, Color> m_ItemColors = new Dictionary<Item, Color>();
    public static string key_main_selling = "key_main_selling";
    public static string key_sub_selling = "key_sub_selling";
    public static string key_core_selling = "key_core_selling";
    public static int SPIN_COST = 2500;

    /// <summary>
    /// Besides pricing a life in GetGoldLifePrice and serving as the base of GetReplacePlanePrice,
    /// this constant also supplies the number 1000 to several vip point, gem, gold and booster
    /// amounts below.
    /// </summary>
    private const int GOLD_LIFE_PRICE = 1000;
    private const int GEM_LIFE_PRICE = 7;

    #region 
    public const int engagement_point_RESELECT = 6;
    public const int engagement_point_NORMAL = 1;
    public const int engagement_point_GETITEM = 3;
    #endregion

    /// <summary>
    /// Fills every table in an order with dependencies. LoadLanguageInfo must come before
    /// LoadGameText, which needs a matching language entry to find its file. LoadGameText must come
    /// before LoadVipPackage, whose benefit descriptions are looked up as text. LoadIAPPack must
    /// come before LoadGunPack, because LoadIAPPack clears m_IAPPackages and LoadGunPack then
    /// appends to it.
    /// </summary>
    public void Load()
    {
        LoadMachineRankConfig();
        LoadDeviceIDs();

        LoadLanguageInfo();
        // Loads texts in the language GameManager reports as current. LoadGameText also fires the
        // UpdateText event at this point, while most tables below are still empty.
        LoadGameText(GameManager.Instance.GetCurrentLanguage());

        LoadIAPPack();
        LoadSaleIAPPackage();
        LoadGunPack();
        LoadTradingGoldPackage();

        LoadPreBoosterPackage();
        LoadSuperPreBoosterPackage();
        LoadMainWeapons();
        LoadSubPart();
        LoadPowerCore();


        LoadFighter();
        LoadSubFighter();
        LoadEnemy();
        LoadPower();

        LoadAchievement();
        LoadDeco();
        LoadUnlockCondition();
        LoadLevelConditions();
        LoadMissionReward();
        LoadDailyGift();
        LoadBetGoldPrice();

        LoadBullet12Color();
        m_MainPositionMap.Clear();
        // Key 2 has the only non-zero main ship offset, which moves that ship down by 0.375 units
        // at level 5.
        m_MainPositionMap.Add(1, new List<Vector3>(new Vector3[] { Vector3.zero, Vector3.zero, Vector3.zero, Vector3.zero, Vector3.zero }));
        m_MainPositionMap.Add(2, new List<Vector3>(new Vector3[] { Vector3.zero, Vector3.zero, Vector3.zero, Vector3.zero, new Vector3(0, -0.375f, 0) }));
        m_MainPositionMap.Add(3, new List<Vector3>(new Vector3[] { Vector3.zero, Vector3.zero, Vector3.zero, Vector3.zero, Vector3.zero }));

        m_ShieldPositionMap.Clear();
        // Shield offsets for main ship 1, one per level from 1 to 5. GetShieldPosition reads index
        // level - 1 without a guard, so a main id outside 1 to 3 or a level outside 1 to 5 throws.
        m_ShieldPositionMap.Add(1, new List<Vector3>(new Vector3[] { new Vector3(0, -0.147f, 0), new Vector3(0, 0.087f, 0), new Vector3(0, 0.087f, 0), new Vector3(0, 0.087f, 0), new Vector3(0, 0.127f, 0) }));
        m_ShieldPositionMap.Add(2, new List<Vector3>(new Vector3[] { new Vector3(0, 0.127f, 0), new Vector3(0, 0.087f, 0), new Vector3(0, 0.087f, 0), new Vector3(0, 0.087f, 0), new Vector3(0, -0.296f, 0) }));

        // Main ship 3 uses the same shield offset at every level.
        m_ShieldPositionMap.Add(3, new List<Vector3>(new Vector3[] { new Vector3(0, -0.300f, 0), new Vector3(0, -0.300f, 0), new Vector3(0, -0.300f, 0), new Vector3(0, -0.300f, 0), new Vector3(0, -0.300f, 0) }));

        LoadItemColors();

        // Each shop price file goes into its own dictionary through the shared LoadShopPrice,
        // which clears that dictionary first.
        LoadShopPrice("Data/ShopPriceMainShip",m_ShopMainShipPrices);
        LoadShopPrice("Data/ShopPriceMiniShip", m_ShopSubShipPrices);
        LoadShopPrice("Data/ShopPriceCorePower", m_ShopCorPowerPrices);
        LoadPetInfo();
        LoadSkillPrice();
        LoadSkillInfo();
        LoadCardPrice();
        LoadCardInfo();
        LoadVipPackage();
        LoadOnlinePackage();
        LoadSpinPackage();
        LoadBoxRewardPackages();
        LoadEpicBoxRewards();
        LoadTips();

        // The explosion colors reuse the six bullet milestone colors, so index n of this list
        // equals GetBulletColor(n).
        m_ExplosionColor.Clear();
        m_ExplosionColor.Add(GetBulletColor(0));
        m_ExplosionColor.Add(GetBulletColor(1));
        m_ExplosionColor.Add(GetBulletColor(2));
        m_ExplosionColor.Add(GetBulletColor(3));
        m_ExplosionColor.Add(GetBulletColor(4));
        m_ExplosionColor.Add(GetBulletColor(5));

        // The order of these additions fixes the ids: GetAuraItemColor(1) returns the first aura
        // color added, and GetShieldAuraColor(0) returns the first shield color added.
        m_AuraItemColor.Add(Utilss.GetColor(50, 255, 0));
        m_AuraItemColor.Add(Utilss.GetColor(255, 40, 0));
        m_AuraItemColor.Add(Utilss.GetColor(255, 255, 0));

        m_ShieldAura.Add(Utilss.GetColor(255, 121, 0));
        m_ShieldAura.Add(Utilss.GetColor(30, 150, 30));
        m_ShieldAura.Add(Utilss.GetColor(0,192,255));
        
    }

    /// <summary>
    /// Returns the display name of a main ship, sub ship or core power part by id; any other part
    /// type keeps the fallback text. MAIN resolves a fighter entry, not a main weapon part, while
    /// COREPOWER resolves a part. The id must exist, because the lookup result is dereferenced
    /// without a null check.
    /// </summary>
    public string GetMachineTitle(PartType type, int id)
    {
        string title = "Main Ship";
        switch (type)
        {
            case PartType.MAIN:
                CharacterInfo info = GetFighterInfo(id);
                title = info.GetName();
                break;
            case PartType.SUB:
                CharacterInfo info1 = GetSubFighter(id);
                title = info1.GetName();
                break;
            case PartType.COREPOWER:
                PartInfo info2 = GetPartInfo(id, PartType.COREPOWER);
                title = info2.GetName();
                break;
        }
        return title;
    }

    /// <summary>
    /// Uses the same dispatch as GetMachineTitle but returns the description, with its own fallback
    /// text for other part types. The id must exist for the same reason.
    /// </summary>
    public string GetUpgradeInfomation(PartType type, int id)
    {
        string title = "Upgrade Infomation";
        switch (type)
        {
            case PartType.MAIN:
                CharacterInfo info = GetFighterInfo(id);
                title = info.GetDescription();
                break;
            case PartType.SUB:
                CharacterInfo info1 = GetSubFighter(id);
                title = info1.GetDescription();
                break;
            case PartType.COREPOWER:
                PartInfo info2 = GetPartInfo(id, PartType.COREPOWER);
                title = info2.GetDescription();
                break;
        }
        return title;
    }

    /// <summary>
    /// Builds the three rank tiers in code, keyed by id 1 to 3. GetRankTiltle, GetRankChangedValue
    /// and GetTargetPieceToRank all read these tiers, so any rank outside 1 to 3 throws there. The
    /// meaning of the two numeric arguments is decided by MachineRankConfig.Init.
    /// </summary>
    public void LoadMachineRankConfig()
    {
        MachineRankConfig lc1 = new MachineRankConfig();
        lc1.Init(1, "A", 0, 0);
        m_MachineRankConfigs.Add(lc1.id, lc1);

        MachineRankConfig lc2 = new MachineRankConfig();
        lc2.Init(2, "S", 40, 100);
        m_MachineRankConfigs.Add(lc2.id, lc2);

        MachineRankConfig lc3 = new MachineRankConfig();
        lc3.Init(3, "SS", 60, 100);
        m_MachineRankConfigs.Add(lc3.id, lc3);
    }

    /// <summary>
    /// The list is cleared first, so repeated calls leave exactly these two ids.
    /// </summary>
    public void LoadDeviceIDs()
    {
        m_DeviceIDs.Clear();
        m_DeviceIDs.Add("TEST_DEVICE_ID_1");
        m_DeviceIDs.Add("TEST_DEVICE_ID_2");
    }

    /// <summary>
    /// List&lt;string&gt;.Contains uses ordinal string equality, so the match is exact and
    /// case-sensitive.
    /// </summary>
    public bool IsTestDevice(string id)
    {
        if (m_DeviceIDs.Contains(id))
        {
            return true;
        }
        return false;
    }
    /// <summary>
    /// Sets fixed colors for three item kinds. GetItemColor gives white to every other item.
    /// </summary>
    public void LoadItemColors()
    {
        m_ItemColors.Clear();
        m_ItemColors.Add(Item.GEM, Utilss.GetColor(0, 255, 182));
        m_ItemColors.Add(Item.GOLD, Utilss.GetColor(255, 255, 0));
        m_ItemColors.Add(Item.REMOVE_ADS, Utilss.GetColor(255, 25, 25)); 
    }

    /// <summary>
    /// Registers four pre-boosters, one per PreBoosterType key. The double gold entry is a
    /// DoubleGoldBoosterPackageInfo but is stored under the base type, so callers see it only
    /// through PreBoosterPackageInfo members. The first entry's third argument is GOLD_LIFE_PRICE,
    /// which is 1000.
    /// </summary>
    public void LoadPreBoosterPackage()
    {
        m_PreBoosterPackageInfos.Clear();
        PreBoosterPackageInfo p1 = new PreBoosterPackageInfo();
        p1.init(0, 3, GOLD_LIFE_PRICE, 3);
        p1.TextID(68, 41);
        
        m_PreBoosterPackageInfos.Add(PreBoosterType.B_BOOSTER, p1);


        DoubleGoldBoosterPackageInfo p2 = new DoubleGoldBoosterPackageInfo();
        p2.init(1, 1, 5000, 2);
        p2.TextID(66, 42);
        m_PreBoosterPackageInfos.Add(PreBoosterType.DOUBLE_COIN, p2);

        PreBoosterPackageInfo p5 = new PreBoosterPackageInfo();
        p5.init(2, 3, 3000, 1);
        p5.TextID(65, 43);
        m_PreBoosterPackageInfos.Add(PreBoosterType.MAGNET, p5);

        PreBoosterPackageInfo p3 = new PreBoosterPackageInfo();
        p3.init(3, 3, 4500, 100);
        p3.TextID(67, 44);
        m_PreBoosterPackageInfos.Add(PreBoosterType.MAX_HP, p3);
    }

    /// <summary>
    /// Registers two super boosters keyed by SuperPreBoosterType. GetSuperPreBoosterPackageInfo
    /// uses the indexer, so asking for a type not added here throws.
    /// </summary>
    public void LoadSuperPreBoosterPackage()
    {
        PreBoosterPackageInfo sp1 = new PreBoosterPackageInfo();
        sp1.init(0, 3, 5000, 5);
        sp1.TextID(165, 166);
        m_SuperPreBoosterPackageInfos.Add(SuperPreBoosterType.SUPER_SHIELD, sp1);

        PreBoosterPackageInfo sp2 = new PreBoosterPackageInfo();
        sp2.init(1, 3, 7000, 1);
        sp2.TextID(167, 168);
        m_SuperPreBoosterPackageInfos.Add(SuperPreBoosterType.SUPER_BOOM, sp2);
    }



    /// <summary>
    /// Reads Data/Main, a JSON array with one object per main weapon. Each element is re-parsed
    /// from its own text and read field by field. A field whose text is empty keeps the default
    /// assigned just before it. Any parse error inside an element jumps to the catch at the end of
    /// the loop, which logs the message and drops only that element. The list can therefore end up
    /// shorter than the file.
    /// </summary>
    public void LoadMainWeapons()
    {
        m_MainPartInfoList.Clear();
        TextAsset bindata =  Resources.Load<TextAsset>( "Data/Main");

        // If the asset is missing, Resources.Load returns null and reading its text throws here.
        // That happens outside the per-element try, so the exception leaves Load.
        JSONNode node = JSONNode.Parse(bindata.text);
        for (int i = 0; i < node.Count; i++)
        {
            try
            {
                // Re-parsing the element's text gives a standalone node, and every read below goes
                // through inode.
                JSONNode inode = JSONNode.Parse(node[i].ToString());

                // ID has no emptiness check, so an element without a numeric ID is always dropped.
                int id = int.Parse(inode["ID"]);
                string name = string.Empty;
                if (inode["Name"].ToString().Length > 0)
                {
                    name = inode["Name"];
                }
                string key = string.Empty;
                float value1 = 0;
                key = "Value1";
                // Every optional field follows this pattern: only non-empty text is parsed.
                // float.Parse and int.Parse use the current culture, so the decimal separators in
                // the data must match it.
                if (inode[key].ToString().Length > 0)
                {
                    value1 = float.Parse(inode[key]);
                }
                float incValue1 = 0;
                key = "IncreaseValue1";
                if (inode[key].ToString().Length > 0)
                {
                    incValue1 = float.Parse(inode[key]);
                }
                float value2 = 0;
                key = "Value2";
                if (inode[key].ToString().Length > 0)
                {
                    value2 = float.Parse(inode[key]);
                }
                float incValue2 = 0;
                key = "IncreaseValue2";
                if (inode[key].ToString().Length > 0)
                {
                    incValue2 = float.Parse(inode[key]);
                }

                int bulletAmount = 0;
                key = "BulletAmount";
                if (inode[key].ToString().Length > 0)
                {
                    bulletAmount = int.Parse(inode[key]);
                }
                float bulletAmountIncrease = 0;
                key = "BulletIncreaseAmount";
                if (inode[key].ToString().Length > 0)
                {
                    bulletAmountIncrease = float.Parse(inode[key]);
                }

                float bulletSpeed = 0;
                key = "BulletSpeed";
                if (inode[key].ToString().Length > 0)
                {
                    bulletSpeed = float.Parse(inode[key]);
                }
                float bulletSpeedIncrease = 0;
                key = "BulletIncreaseSpeed";
                if (inode[key].ToString().Length > 0)
                {
                    bulletSpeedIncrease = float.Parse(inode[key]);
                }
                float bulletMaxSpeed = 0;
                key = "BulletMaxSpeed";
                if (inode[key].ToString().Length > 0)
                {
                    bulletMaxSpeed = float.Parse(inode[key]);
                }
                float bulletMinSpeed = 0;
                key = "BulletMinSpeed";
                if (inode[key].ToString().Length > 0)
                {
                    bulletMinSpeed = float.Parse(inode[key]);
                }
                float bulletAcceeleration = 0;
                key = "BulletAccelSpeed";
                if (inode[key].ToString().Length > 0)
                {
                    bulletAcceeleration = float.Parse(inode[key]);
                }

                float bulletAccelTurn = 0;
                key = "BulletAccelTurn";
                if (inode[key].ToString().Length > 0)
                {
                    bulletAccelTurn = float.Parse(inode[key]);
                }

                float attackSpeed = 0;
                key = "AttackSpeed";
                if (inode[key].ToString().Length > 0)
                {
                    attackSpeed = float.Parse(inode[key]);
                }
                float attackSpeedIncrease = 0;
                key = "IncreaseAS";
                if (inode[key].ToString().Length > 0)
                {
                    attackSpeedIncrease = float.Parse(inode[key]);
                }
                // Damage is an int column, so a fractional value in the file makes int.Parse throw
                // and drops the whole weapon.
                int bulletDamage = 0;
                key = "Damage";
                if (inode[key].ToString().Length > 0)
                {
                    bulletDamage = int.Parse(inode[key]);
                }
                float bulletIncreaseDamage = 0;
                key = "IncreaseDamage";
                if (inode[key].ToString().Length > 0)
                {
                    bulletIncreaseDamage = float.Parse(inode[key]);
                }
                string bulletPrefabName = string.Empty;
                key = "BulletPrefabName";
                if (inode[key].ToString().Length > 0)
                {
                    bulletPrefabName = inode[key];
                }

                string bulletAssetName = string.Empty;
                key = "BulletAssetName";
                if (inode[key].ToString().Length > 0)
                {
                    bulletAssetName = inode[key];
                }

                // bool.Parse accepts only the text true or false, in any letter case; any other
                // text drops the weapon.
                bool isRotate = false;
                key = "IsRotateBullet";
                if (inode[key].ToString().Length > 0)
                {
                    isRotate = bool.Parse(inode[key]);
                }

                bool isShakeCam = false;
                key = "IsShakeCamBullet";
                if (inode[key].ToString().Length > 0)
                {
                    isShakeCam = bool.Parse(inode[key]);
                }
                int shootType = 0;
                key = "ShootType";
                if (inode[key].ToString().Length > 0)
                {
                    shootType = int.Parse(inode[key]);
                }
                string assetName = string.Empty;
                key = "AssetName";
                if (inode[key].ToString().Length > 0)
                {
                    assetName = inode[key];
                }

                string endEffectName = string.Empty;
                key = "EndEffectName";
                if (inode[key].ToString().Length > 0)
                {
                    endEffectName = inode[key];
                }

                // -1 is kept when the column is empty, and SetSkill receives it unchanged.
                int skillID = -1;
                key = "SkillID";
                if (inode[key].ToString().Length > 0)
                {
                    skillID = int.Parse(inode["SkillID"]);
                }


                // Base values, fire stats and asset names go through separate PartInfo
                // initializers, and the remaining fields are assigned directly afterwards.
                PartInfo info = new PartInfo();
                info.Init(id, name, value1, incValue1, value2, incValue2);

                info.InitFirePower(shootType, bulletDamage, bulletIncreaseDamage, bulletSpeed, bulletSpeedIncrease, bulletMaxSpeed, bulletMinSpeed, bulletAcceeleration, bulletAmount, bulletAmountIncrease,attackSpeed,attackSpeedIncrease);

                info.InitName(bulletPrefabName, bulletAssetName, assetName);
                info.isRotateBullet = isRotate;
                info.isShakeCamBullet = isShakeCam;
                info.endEffectName = endEffectName;
                info.bulletAccelTurn = bulletAccelTurn;
                info.SetSkill(skillID);
                m_MainPartInfoList.Add(info);
            }
            catch (Exception e)
            {
                UnityEngine.Debug.Log("Erro  " + e.Message);
            }
        }
    }

    /// <summary>
    /// Applies the same element-by-element pattern as LoadMainWeapons to Data/Sub. Each entry keeps
    /// only the two value pairs, a sub fighter id and a skill id.
    /// </summary>
    public void LoadSubPart()
    {
        m_SubPartInfoList.Clear();
        TextAsset bindata = Resources.Load<TextAsset>("Data/Sub");

        JSONNode node = JSONNode.Parse(bindata.text);
        for (int i = 0; i < node.Count; i++)
        {
            try
            {
                JSONNode inode = JSONNode.Parse(node[i].ToString());

                int id = int.Parse(inode["ID"]);
                string name = string.Empty;
                if (inode["Name"].ToString().Length > 0)
                {
                    name = inode["Name"];
                }
                string key = string.Empty;
                float value1 = 0;
                key = "Value1";
                if (inode[key].ToString().Length > 0)
                {
                    value1 = float.Parse(inode[key]);
                }
                float incValue1 = 0;
                key = "IncreaseValue1";
                if (inode[key].ToString().Length > 0)
                {
                    // IncreaseValue1 is read with int.Parse in this loader, so the column must
                    // hold a whole number. A fractional value throws and drops the entry.
                    incValue1 = int.Parse(inode[key]);
                }
                float value2 = 0;
                key = "Value2";
                if (inode[key].ToString().Length > 0)
                {
                    value2 = float.Parse(inode[key]);
                }
                float incValue2 = 0;
                key = "IncreaseValue2";
                if (inode[key].ToString().Length > 0)
                {
                    incValue2 = float.Parse(inode[key]);
                }

                // SubFighterID links this part to an entry of m_SubFighterInfoList; 0 is kept when
                // the column is empty.
                int apear = 0;
                key = "SubFighterID";
                if (inode[key].ToString().Length > 0)
                {
                    apear = int.Parse(inode[key]);
                }

                int skillID = -1;
                key = "SkillID";
                if (inode[key].ToString().Length > 0)
                {
                    skillID = int.Parse(inode["SkillID"]);
                }
                PartInfo info = new PartInfo();
                info.Init(id, name, value1, incValue1, value2, incValue2);
                info.subFighterID = apear;
                info.SetSkill(skillID);
                m_SubPartInfoList.Add(info);
            }
            catch (Exception e)
            {
                UnityEngine.Debug.Log("Erro  " + e.Message);
            }
        }
    }

    /// <summary>
    /// Builds the core power table from the Data/Shield asset with the same per-element pattern.
    /// Each entry adds a third value pair, name and description text ids, and a power rate that
    /// GetPowerCorePoint multiplies in.
    /// </summary>
    public void LoadPowerCore()
    {
        m_ShieldPartInfoList.Clear();
        TextAsset bindata = Resources.Load<TextAsset>("Data/Shield");
        JSONNode node = JSONNode.Parse(bindata.text);
        for (int i = 0; i < node.Count; i++)
        {
            try
            {
                JSONNode inode = JSONNode.Parse(node[i].ToString());

                int id = int.Parse(inode["ID"]);
                string name = string.Empty;
                if (inode["Name"].ToString().Length > 0)
                {
                    name = inode["Name"];
                }
                string key = string.Empty;
                // Value1 is an int column in this loader, unlike in the other part loaders, so a
                // fractional value throws and drops the entry.
                int value1 = 0;
                key = "Value1";
                if (inode[key].ToString().Length > 0)
                {
                    value1 = int.Parse(inode[key]);
                }
                float incValue1 = 0;
                key = "IncreaseValue1";
                if (inode[key].ToString().Length > 0)
                {
                    incValue1 = float.Parse(inode[key]);
                }
                float value2 = 0;
                key = "Value2";
                if (inode[key].ToString().Length > 0)
                {
                    value2 = float.Parse(inode[key]);
                }
                float incValue2 = 0;
                key = "IncreaseValue2";
                if (inode[key].ToString().Length > 0)
                {
                    incValue2 = float.Parse(inode[key]);
                }

                float value3 = 0;
                key = "Value3";
                if (inode[key].ToString().Length > 0)
                {
                    value3 = float.Parse(inode[key]);
                }
                float incValue3 = 0;
                key = "IncreaseValue3";
                if (inode[key].ToString().Length > 0)
                {
                    incValue3 = float.Parse(inode[key]);
                }

                int nameTextID = 0;
                key = "NameID";
                if (inode[key].ToString().Length > 0)
                {
                    nameTextID = int.Parse(inode[key]);
                }
                int descriptionID = 0;
                key = "DescriptionID";
                if (inode[key].ToString().Length > 0)
                {
                    descriptionID = int.Parse(inode[key]);
                }
                // Power becomes powerRate, a multiplier in GetPowerCorePoint. For example, a rate
                // of 1.5 turns 200 HP into 300 before the rank bonus is applied.
                float power = 0;
                key = "Power";
                if (inode[key].ToString().Length > 0)
                {
                    power = float.Parse(inode[key]);
                }
                int skillID = -1;
                key = "SkillID";
                if (inode[key].ToString().Length > 0)
                {
                    skillID = int.Parse(inode["SkillID"]);
                }

                PartInfo info = new PartInfo();
                info.Init(id, name, value1, incValue1, value2, incValue2);
                info.InitText(nameTextID, descriptionID);
                info.value3 = value3;
                info.increaseValue3 = incValue3;
                info.descriptionID = descriptionID;
                info.powerRate = power;
                info.SetSkill(skillID);
                m_ShieldPartInfoList.Add(info);
            }
            catch(Exception e)
            {
                UnityEngine.Debug.Log("Erro  " + e.Message);
            }
        }
    }


    /// <summary>
    /// Reads Data/Fighter into CharacterInfo entries. Each fighter's size letter is mapped through
    /// GetSizeType. The Weapons column is a comma-separated list of main part ids, and the point
    /// formulas use its first entry.
    /// </summary>
    public void LoadFighter()
    {
        m_FighterInfoList.Clear();
        TextAsset bindata = Resources.Load<TextAsset>("Data/Fighter");

        JSONNode node = JSONNode.Parse(bindata.text);
        for (int i = 0; i < node.Count; i++)
        {
            try
            {
                JSONNode inode = JSONNode.Parse(node[i].ToString());

                int id = int.Parse(inode["ID"]);
                string name = string.Empty;
                if (inode["Name"].ToString().Length > 0)
                {
                    name = inode["Name"];
                }
                string key = string.Empty;
                float power = 0;
                key = "Power";
                if (inode[key].ToString().Length > 0)
                {
                    power = float.Parse(inode[key]);
                }
                string prefabName = string.Empty;
                key = "AssetName";
                if (inode[key].ToString().Length > 0)
                {
                    prefabName = inode[key];
                }
         
                float speed = 0;
                key = "Speed";
                if (inode[key].ToString().Length > 0)
                {
                    speed = float.Parse(inode[key]);
                }
               
                float maxspeed = 0;
                key = "MaxSpeed";
                if (inode[key].ToString().Length > 0)
                {
                    maxspeed = float.Parse(inode[key]);
                }
                float acceleration = 0;
                key = "Acceleration";
                if (inode[key].ToString().Length > 0)
                {
                    acceleration = float.Parse(inode[key]);
                }
           
                float rate1 = 0;
                key = "DeadDropRate";
                if (inode[key].ToString().Length > 0)
                {
                    rate1 = float.Parse(inode[key]);
                }
                float rate2 = 0;
                key = "DamagedDropRate";
                if (inode[key].ToString().Length > 0)
                {
                    rate2 = float.Parse(inode[key]);
                }
                int goldEarn = 0;
                key = "GoldEarn";
                if (inode[key].ToString().Length > 0)
                {
                    goldEarn = int.Parse(inode[key]);
                }
                // Size defaults to S. GetSizeType turns S, M and L into sizes and any other text
                // into SMALL as well.
                string sizeString = "S";
                key = "Size";
                if (inode[key].ToString().Length > 0)
                {
                    sizeString = inode[key];
                }
                CharacterSize sizeType = GetSizeType(sizeString);

                bool isChangeImage = false;
                key = "IsChangeImage";
                if (inode[key].ToString().Length > 0)
                {
                    isChangeImage = bool.Parse(inode[key]);
                }

                bool isShowHP = false;
                key = "IsShowHP";
                if (inode[key].ToString().Length > 0)
                {
                    isShowHP = bool.Parse(inode[key]);
                }



                // Weapons text such as 3,7 becomes the list [3, 7]. A space after a comma is
                // accepted, because int.Parse allows surrounding whitespace. Each piece that fails
                // to parse is logged with the element index and skipped, so one bad id does not
                // drop the fighter.
                string weaponString = string.Empty;
				List<int> weapons = new List<int>();
                if (inode["Weapons"].ToString().Length > 0)
                {
                    weaponString = inode["Weapons"];
                    string [] partIDs = weaponString.Split(',');
                    foreach(string part in partIDs)
                    {
                        try
                        {
                            int partID = int.Parse(part);
                            weapons.Add(partID);
                        }
                        catch (Exception ex)
                        {
                            UnityEngine.Debug.Log("Errr " + i + " e " + ex.Message);
                        }
                    }
                }
                int nameTextID = 0;
                key = "NameTextID";
                if (inode[key].ToString().Length > 0)
                {
                    nameTextID = int.Parse(inode[key]);
                }
                int descriptionID = 0;
                key = "DescriptionID";
                if (inode[key].ToString().Length > 0)
                {
                    descriptionID = int.Parse(inode[key]);
                }

                CharacterInfo info = new CharacterInfo();
                // HP 100 and HP growth 0 are fixed for every fighter; the file has no HP column
                // for fighters.
                info.init(id, name, 100, 0, prefabName, sizeType, isShowHP);
                info.powerRate = power;

                info.initMovement(speed, acceleration, maxspeed);
                info.initRate(rate1, rate2 , goldEarn);

                info.initWeapon(weapons);
                info.initText(nameTextID, descriptionID);

                info.isChangeImage = isChangeImage;
                m_FighterInfoList.Add(info);
            }
            catch (Exception e)
            {
                UnityEngine.Debug.Log("Erro  " + e.Message);
            }
        }
    }

    /// <summary>
    /// Reads Data/SubFighter with the same fields as LoadFighter, with two differences. The name
    /// text id comes from a NameID column instead of NameTextID, and weapon ids that fail to parse
    /// are skipped without any log entry.
    /// </summary>
    public void LoadSubFighter()
    {

        m_SubFighterInfoList.Clear();
        TextAsset bindata = Resources.Load<TextAsset>("Data/SubFighter");

        JSONNode node = JSONNode.Parse(bindata.text);
        for (int i = 0; i < node.Count; i++)
        {
            try
            {
                JSONNode inode = JSONNode.Parse(node[i].ToString());

                int id = int.Parse(inode["ID"]);
                string name = string.Empty;
                if (inode["Name"].ToString().Length > 0)
                {
                    name = inode["Name"];
                }
                string key = string.Empty;
                float power = 0;
                key = "Power";
                if (inode[key].ToString().Length > 0)
                {
                    power = float.Parse(inode[key]);
                }
                string prefabName = string.Empty;
                key = "AssetName";
                if (inode[key].ToString().Length > 0)
                {
                    prefabName = inode[key];
                }
                float speed = 0;
                key = "Speed";
                if (inode[key].ToString().Length > 0)
                {
                    speed = float.Parse(inode[key]);
                }

                float maxspeed = 0;
                key = "MaxSpeed";
                if (inode[key].ToString().Length > 0)
                {
                    maxspeed = float.Parse(inode[key]);
                }
                float acceleration = 0;
                key = "Acceleration";
                if (inode[key].ToString().Length > 0)
                {
                    acceleration = float.Parse(inode[key]);
                }

                float rate1 = 0;
                key = "DeadDropRate";
                if (inode[key].ToString().Length > 0)
                {
                    rate1 = float.Parse(inode[key]);
                }
                float rate2 = 0;
                key = "DamagedDropRate";
                if (inode[key].ToString().Length > 0)
                {
                    rate2 = float.Parse(inode[key]);
                }
                int goldEarn = 0;
                key = "GoldEarn";
                if (inode[key].ToString().Length > 0)
                {
                    goldEarn = int.Parse(inode[key]);
                }
                string sizeString = "S";
                key = "Size";
                if (inode[key].ToString().Length > 0)
                {
                    sizeString = inode[key];
                }
                CharacterSize sizeType = GetSizeType(sizeString);

                bool isChangeImage = false;
                key = "IsChangeImage";
                if (inode[key].ToString().Length > 0)
                {
                    isChangeImage = bool.Parse(inode[key]);
                }

                bool isShowHP = false;
                key = "IsShowHP";
                if (inode[key].ToString().Length > 0)
                {
                    isShowHP = bool.Parse(inode[key]);
                }

                string weaponString = string.Empty;
                List<int> weapons = new List<int>();
                if (inode["Weapons"].ToString().Length > 0)
                {
                    weaponString = inode["Weapons"];
                    string[] partIDs = weaponString.Split(',');
                    foreach (string part in partIDs)
                    {
                        try
                        {
                            int partID = int.Parse(part);
                            weapons.Add(partID);
                        }
                        catch (Exception)
                        {
                        }
                    }
                }
                int textID = 0;
                key = "NameID";
                if (inode[key].ToString().Length > 0)
                {
                    textID = int.Parse(inode[key]);
                }

                int descriptionID = 0;
                key = "DescriptionID";
                if (inode[key].ToString().Length > 0)
                {
                    descriptionID = int.Parse(inode[key]);
                }

                CharacterInfo info = new CharacterInfo();
                info.init(id, name, 100, 0, prefabName, sizeType, isShowHP);
                info.powerRate = power;
                info.initMovement(speed, acceleration, maxspeed);
                info.initRate(rate1, rate2, goldEarn);
                info.initWeapon(weapons);
                info.initText(textID, descriptionID);

                info.isChangeImage = isChangeImage;
                info.descriptionTextID = descriptionID;
                m_SubFighterInfoList.Add(info);
            }
            catch (Exception e)
            {
                UnityEngine.Debug.Log("Erro  " + e.Message);
            }
        }
    }

    /// <summary>
    /// Reads Data/Enemy. Enemies take HP and IncreaseHP from the file, which GetEnemyHP combines
    /// per level. They also get an EnemyType number, stored through initCharacterType and cast back
    /// to EnemyType by GetEnemyType.
    /// </summary>
    public void LoadEnemy()
    {
        m_EnemyInfoList.Clear();
        TextAsset bindata = Resources.Load<TextAsset>("Data/Enemy");
        JSONNode node = JSONNode.Parse(bindata.text);
        for (int i = 0; i < node.Count; i++)
        {
            try
            {
                JSONNode inode = JSONNode.Parse(node[i].ToString());

                int id = int.Parse(inode["ID"]);
                string name = string.Empty;
                if (inode["Name"].ToString().Length > 0)
                {
                    name = inode["Name"];
                }
                string key = string.Empty;
                int hp = 0;
                key = "HP";
                if (inode[key].ToString().Length > 0)
                {
                    hp = int.Parse(inode[key]);
                }

                int incrHP = 0;
                key = "IncreaseHP";
                if (inode[key].ToString().Length > 0)
                {
                    incrHP = int.Parse(inode[key]);
                }
              
                string prefabName = string.Empty;
                if (inode["AssetName"].ToString().Length > 0)
                {
                    prefabName = inode["AssetName"];
                }
            
              
                float speed = 0;
                key = "Speed";
                if (inode[key].ToString().Length > 0)
                {
                    speed = float.Parse(inode[key]);
                }
                float maxspeed = 0;
                key = "MaxSpeed";
                if (inode[key].ToString().Length > 0)
                {
                    maxspeed = float.Parse(inode[key]);
                }
                float acceleration = 0;
                key = "Acceleration";
                if (inode[key].ToString().Length > 0)
                {
                    acceleration = float.Parse(inode[key]);
                }
        
                float rate1 = 0;
                key = "DeadDropRate";
                if (inode[key].ToString().Length > 0)
                {
                    rate1 = float.Parse(inode[key]);
                }
                float rate2 = 0;
                key = "DamagedDropRate";
                if (inode[key].ToString().Length > 0)
                {
                    rate2 = float.Parse(inode[key]);
                }
                int goldEarn = 0;
                key = "GoldEarn";
                if (inode[key].ToString().Length > 0)
                {
                    goldEarn = int.Parse(inode[key]);
                }
                string sizeString = "S";
                key = "Size";
                if (inode[key].ToString().Length > 0)
                {
                    sizeString = inode[key];
                }
                bool isShowHP = false;
                key = "IsShowHP";
                if (inode[key].ToString().Length > 0)
                {
                    isShowHP = bool.Parse(inode[key]);
                }
                // 0 is kept when the column is empty. GetEnemyType casts the stored number
                // straight to EnemyType.
                int type = 0;
                key = "EnemyType";
                if (inode[key].ToString().Length > 0)
                {
                    type = int.Parse(inode[key]);
                }


                CharacterSize sizeType = GetSizeType(sizeString);
                string weaponString = string.Empty;
                  List<int> weapons = new List<int>();
                if (inode["Weapons"].ToString().Length > 0)
                {
                    weaponString = inode["Weapons"];
                    string[] partIDs = weaponString.Split(',');
                    foreach (string part in partIDs)
                    {
                        try
                        {
                            int partID = int.Parse(part);
                            weapons.Add(partID);
                        }
                        catch (Exception)
                        {
                        }
                    }
                }
                bool isChangeImage = false;
                key = "IsChangeImage";
                if (inode[key].ToString().Length > 0)
                {
                    isChangeImage = bool.Parse(inode[key]);
                }
                CharacterInfo info = new CharacterInfo();
                info.init(id, name, hp, incrHP,  prefabName, sizeType, isShowHP);
                info.initMovement(speed, acceleration, maxspeed);
                info.initRate(rate1, rate2, goldEarn);
                info.initWeapon(weapons);
                info.initCharacterType(type);
                info.isChangeImage = isChangeImage;
                m_EnemyInfoList.Add(info);
            }
            catch (Exception e)
            {
                // The log includes the raw element text, so the failing enemy row can be found in
                // the data.
                JSONNode inode = JSONNode.Parse(node[i].ToString());
                UnityEngine.Debug.Log("Erro  " + e.Message + " iNode " +node[i].ToString());
            }
        }
    }
  
    /// <summary>
    /// Reads Data/Power into one PowerInfo per level id, each holding main damage, sub damage and
    /// HP. GetPowerInfo later finds the entry whose ID equals a level number.
    /// </summary>
    public void LoadPower()
    {
        m_PowerInfoList.Clear();
        TextAsset bindata = Resources.Load<TextAsset>("Data/Power");
        JSONNode node = JSONNode.Parse(bindata.text);
        for (int i = 0; i < node.Count; i++)
        {
            try
            {
                JSONNode inode = JSONNode.Parse(node[i].ToString());

                int id = int.Parse(inode["ID"]);

                string key = string.Empty;
                int mainDamage = 0;
                key = "MainDamage";
                if (inode[key].ToString().Length > 0)
                {
                    mainDamage = int.Parse(inode[key]);
                }

                int subDamage = 0;
                key = "SubDamage";
                if (inode[key].ToString().Length > 0)
                {
                    subDamage = int.Parse(inode[key]);
                }


                int hp = 0;
                key = "HP";
                if (inode[key].ToString().Length > 0)
                {
                    hp = int.Parse(inode[key]);
                }
              
                PowerInfo info = new PowerInfo();
                info.Init(id, mainDamage, subDamage, hp);
                m_PowerInfoList.Add(info);
            }
            catch (Exception e)
            {
                UnityEngine.Debug.Log("Errr " + i + " e " + e.Message);
            }
        }
    }

    /// <summary>
    /// Reads Data/GoldBoosterPrice into a level-to-price map. Dictionary.Add throws on a repeated
    /// ID and the catch logs it, so the first row for each id wins.
    /// </summary>
    public void LoadBetGoldPrice()
    {
        m_BetGoldPrices.Clear();
        TextAsset bindata = Resources.Load<TextAsset>("Data/GoldBoosterPrice");
        JSONNode node = JSONNode.Parse(bindata.text);
        for (int i = 0; i < node.Count; i++)
        {
            try
            {
                JSONNode inode = JSONNode.Parse(node[i].ToString());

                int id = int.Parse(inode["ID"]);

                string key = string.Empty;
                int cost = 0;
                key = "Price";
                if (inode[key].ToString().Length > 0)
                {
                    cost = int.Parse(inode[key]);
                }


                m_BetGoldPrices.Add(id, cost);
            }
            catch (Exception e)
            {
                UnityEngine.Debug.Log("Errr " + i + " e " + e.Message);
            }
        }
    }

  
     /// <summary>
     /// The body is empty, so m_DecoMapList stays empty.
     /// </summary>
     public void LoadDeco()
    {

    }


    /// <summary>
    /// Builds five main and five outer colors, where index n is for bullet level n + 1. Both lists
    /// are cleared and rebuilt on each call.
    /// </summary>
    public void LoadBullet12Color()
    {
        m_Bullet12MainColors.Clear();
        m_Bullet12MainColors.Add(Utilss.GetColor(141,198,255));
        m_Bullet12MainColors.Add(Utilss.GetColor(255, 255, 80));
        m_Bullet12MainColors.Add(Utilss.GetColor(86, 255, 115));
        m_Bullet12MainColors.Add(Utilss.GetColor(192, 114, 255));
        m_Bullet12MainColors.Add(Utilss.GetColor(255, 70, 255));

        m_Bullet12OuterColors.Clear();
        m_Bullet12OuterColors.Add(Utilss.GetColor(0f, 155f, 255f));
        m_Bullet12OuterColors.Add(Utilss.GetColor(255, 255, 0f));
        m_Bullet12OuterColors.Add(Utilss.GetColor(20, 255, 0f));
        m_Bullet12OuterColors.Add(Utilss.GetColor(141, 0f, 255f));
        m_Bullet12OuterColors.Add(Utilss.GetColor(255f, 0f, 255f));
    }


    /// <summary>
    /// Shared loader for the three shop price files, which clears the caller's dictionary first.
    /// Each row is one level with up to five per-part columns, ID1 to ID5; empty columns stay 0.
    /// Rows are keyed by Level, so a repeated level throws in Add, is logged, and the first row for
    /// that level stays.
    /// </summary>
    private void LoadShopPrice(string _path, Dictionary<int, ShopPrice> _myStorage)
    {
        _myStorage.Clear();
        TextAsset bindata = Resources.Load<TextAsset>(_path);
        JSONNode node = JSONNode.Parse(bindata.text);
        for (int i = 0; i < node.Count; i++)
        {
            try
            {
                JSONNode inode = JSONNode.Parse(node[i].ToString());

                // Level is required, so a row without it is dropped.
                int lv = int.Parse(inode["Level"]);

                string key = string.Empty;
                // There are exactly five slots: ID1 goes into index 0 and ID5 into index 4.
                // Columns beyond ID5 are ignored.
                int[] ids = new int[5];
                for (int j = 0; j < 5; j++)
                {
                    key = "ID" + (j + 1);
                    if (inode[key].ToString().Length > 0)
                    {
                        ids[j] = int.Parse(inode[key]);
                    }
                }
              
                ShopPrice info = new ShopPrice();
                info.init(lv,ids);
                _myStorage.Add(lv, info);
            }
            catch (Exception e)
            {
                UnityEngine.Debug.Log("Erro  " + e.Message);
            }
        }
    }

    /// <summary>
    /// Each element's text goes to PetInfo.FromJson, and the result is stored under the id it
    /// reports. A parse failure or a repeated id drops only that element.
    /// </summary>
    private void LoadPetInfo()
    {
        m_PetInfos.Clear();
        TextAsset bindata = Resources.Load<TextAsset>("Data/Pet");
        JSONNode node = JSONNode.Parse(bindata.text);
        for (int i = 0; i < node.Count; i++)
        {
            try
            {
                PetInfo info = PetInfo.FromJson(node[i].ToString());
                m_PetInfos.Add(info.id, info);
            }
            catch(Exception e)
            {
                UnityEngine.Debug.Log("Erro  " + e.Message);
            }
        }
    }

    /// <summary>
    /// Reads skill prices: five level requirements and five diamond prices per skill id, from the
    /// Level_n and DiamondPrice_n columns. Empty columns are left 0.
    /// </summary>
    private void LoadSkillPrice()
    {
        m_SkillPrices.Clear();
        TextAsset bindata = Resources.Load<TextAsset>("Data/SkillPrice");
        JSONNode node = JSONNode.Parse(bindata.text);
        for (int i = 0; i < node.Count; i++)
        {
            try
            {
                JSONNode inode = JSONNode.Parse(node[i].ToString());

                int id = int.Parse(inode["ID"]);

                string key = string.Empty;
                int[] lvs = new int[5];
                int[] diamonds = new int[5];
                for (int j = 0; j < 5; j++)
                {
                    key = "Level_" + (j + 1);
                    if (inode[key].ToString().Length > 0)
                    {
                        lvs[j] = int.Parse(inode[key]);
                    }
                    key = "DiamondPrice_" + (j + 1);
                    if (inode[key].ToString().Length > 0)
                    {
                        diamonds[j] = int.Parse(inode[key]);
                    }
                }

                ShopPrice info = new ShopPrice();
                info.m_ID = id;
                info.init(id, lvs);
                info.SetDiamondPrice(diamonds);
                m_SkillPrices.Add(id, info);
            }
            catch (Exception e)
            {
                UnityEngine.Debug.Log("Erro  " + e.Message);
            }
        }
    }

    /// <summary>
    /// Reads Data/SkillInfo. Per-level values come from columns named with a space, Level 1 to
    /// Level 5, while star requirements use an underscore, Required_1 to Required_5; both arrays
    /// default to 0. When empty, currency, title and description default to 2, and the three
    /// required part ids default to -1.
    /// </summary>
    private void LoadSkillInfo()
    {
        m_SkillInfos.Clear();
        TextAsset bindata = Resources.Load<TextAsset>("Data/SkillInfo");

        JSONNode node = JSONNode.Parse(bindata.text);
        for (int i = 0; i < node.Count; i++)
        {
            try
            {
                JSONNode inode = JSONNode.Parse(node[i].ToString());

                int id = int.Parse(inode["ID"]);

                string key = string.Empty;
                // These column names contain a space, unlike the Level_n columns of the price
                // files.
                float[] values = new float[5];
                for (int j = 0; j < 5; j++)
                {
                    key = "Level " + (j + 1);
                    if (inode[key].ToString().Length > 0)
                    {
                        values[j] = float.Parse(inode[key]);
                    }
                }

                int[] starRequireds = new int[5];
                for (int j = 0; j < 5; j++)
                {
                    key = "Required_" + (j + 1);
                    if (inode[key].ToString().Length > 0)
                    {
                        starRequireds[j] = int.Parse(inode[key]);
                    }
                }

                string name = string.Empty;
                if (inode["Name"].ToString().Length > 0)
                {
                    name = inode["Name"];
                }

                int currency = 2;
                if (inode["CurrencyType"].ToString().Length > 0)
                {
                    currency = int.Parse(inode["CurrencyType"]);
                }

                int titleID = 2;
                key = "TitleID";
                if (inode[key].ToString().Length > 0)
                {
                    titleID = int.Parse(inode[key]);
                }

                int descriptionID = 2;
                key = "DescriptionID";
                if (inode[key].ToString().Length > 0)
                {
                    descriptionID = int.Parse(inode[key]);
                }

                int mainRequiredID = -1;
                key = "MainRequiredID";
                if (inode[key].ToString().Length > 0)
                {
                    mainRequiredID = int.Parse(inode[key]);
                }
                int subRequiredID = -1;
                key = "SubRequiredID";
                if (inode[key].ToString().Length > 0)
                {
                    subRequiredID = int.Parse(inode[key]);
                }
                int coreRequiredD = -1;
                key = "CorePowerRequiredID";
                if (inode[key].ToString().Length > 0)
                {
                    coreRequiredD = int.Parse(inode[key]);
                }

                SkillInfo info = new SkillInfo();
                info.init(id, name, values, starRequireds);
                info.initShopPrice();
                info.initText(titleID, descriptionID);
                info.initRequiredID(mainRequiredID, subRequiredID, coreRequiredD);
                // The currency number is cast straight to CURRENCY_UNIT, so it must match that
                // enum's values.
                info.currencyUnit = (CURRENCY_UNIT)currency;
                m_SkillInfos.Add(info);
            }
            catch (Exception e)
            {
                UnityEngine.Debug.Log("Erro  " + e.Message);
            }
        }
    }


    /// <summary>
    /// Works like LoadSkillPrice but reads three levels per card instead of five.
    /// </summary>
    private void LoadCardPrice()
    {
        m_CardPrices.Clear();
        TextAsset bindata = Resources.Load<TextAsset>("Data/CardPrice");
        JSONNode node = JSONNode.Parse(bindata.text);
        for (int i = 0; i < node.Count; i++)
        {
            try
            {
                JSONNode inode = JSONNode.Parse(node[i].ToString());

                int id = int.Parse(inode["ID"]);

                string key = string.Empty;
                int[] lvs = new int[3];
                int[] diamonds = new int[3];
                for (int j = 0; j < 3; j++)
                {
                    key = "Level_" + (j + 1);
                    if (inode[key].ToString().Length > 0)
                    {
                        lvs[j] = int.Parse(inode[key]);
                    }
                    key = "DiamondPrice_" + (j + 1);
                    if (inode[key].ToString().Length > 0)
                    {
                        diamonds[j] = int.Parse(inode[key]);
                    }
                }

                ShopPrice info = new ShopPrice();
                info.m_ID = id;
                info.init(id, lvs);
                info.SetDiamondPrice(diamonds);
                m_CardPrices.Add(id, info);
            }
            catch (Exception e)
            {
                UnityEngine.Debug.Log("Erro  " + e.Message);
            }
        }
    }

    /// <summary>
    /// Card version of LoadSkillInfo with three levels. It also reads an attribute string and a VIP
    /// number, both passed to CardInfo.init.
    /// </summary>
    private void LoadCardInfo()
    {
        m_CardInfos.Clear();
        TextAsset bindata = Resources.Load<TextAsset>("Data/CardInfo");

        JSONNode node = JSONNode.Parse(bindata.text);
        for (int i = 0; i < node.Count; i++)
        {
            try
            {
                JSONNode inode = JSONNode.Parse(node[i].ToString());

                int id = int.Parse(inode["ID"]);

                string key = string.Empty;
                float[] values = new float[3];
                for (int j = 0; j < 3; j++)
                {
                    key = "Level " + (j + 1);
                    if (inode[key].ToString().Length > 0)
                    {
                        values[j] = float.Parse(inode[key]);
                    }
                }

                // Cards have three levels, so only Required_1..Required_3 are read.
                int[] starRequireds = new int[3];
                for (int j = 0; j < 3; j++)
                {
                    key = "Required_" + (j + 1);
                    if (inode[key].ToString().Length > 0)
                    {
                        starRequireds[j] = int.Parse(inode[key]);
                    }
                }
                
                string name = string.Empty;
                if (inode["Name"].ToString().Length > 0)
                {
                    name = inode["Name"];
                }

                int currency = 2;
                if (inode["CurrencyType"].ToString().Length > 0)
                {
                    currency = int.Parse(inode["CurrencyType"]);
                }

                int titleID = 2;
                key = "TitleID";
                if (inode[key].ToString().Length > 0)
                {
                    titleID = int.Parse(inode[key]);
                }

                int descriptionID = 2;
                key = "DescriptionID";
                if (inode[key].ToString().Length > 0)
                {
                    descriptionID = int.Parse(inode[key]);
                }

                key = "AttributeString";
                string attribute = string.Empty;
                if (inode[key].ToString().Length > 0)
                {
                    attribute = inode[key];
                }
                int vip = 0;
                key = "VIP";
                if (inode[key].ToString().Length > 0)
                {
                    vip = int.Parse(inode[key]);
                }

                CardInfo info = new CardInfo();
                info.init(id, name, values, starRequireds,attribute,vip);
                info.initShopPrice();
                info.initText(titleID, descriptionID);
                info.currencyUnit = (CURRENCY_UNIT)currency;
                m_CardInfos.Add(info);
            }
            catch (Exception e)
            {
                UnityEngine.Debug.Log("Erro  " + e.Message);
            }
        }
    }


    #region =========== Achievement

    /// <summary>
    /// Both ID and TextID are required, so an element missing either one is dropped.
    /// </summary>
    public void LoadAchievement()
    {
        m_AchievementInfos.Clear();
        TextAsset bindata = Resources.Load<TextAsset>("Data/Achievement");
        JSONNode node = JSONNode.Parse(bindata.text);
        for (int i = 0; i < node.Count; i++)
        {
            try
            {
                JSONNode inode = JSONNode.Parse(node[i].ToString());

                int id = int.Parse(inode["ID"]);
                int textID = int.Parse(inode["TextID"]);
                AchievementInfo info = new AchievementInfo();
                info.Init(id,textID);
                m_AchievementInfos.Add(info);
            }
            catch (Exception e)
            {
                UnityEngine.Debug.Log("Erro  " + e.Message);
            }
        }
    }
    #endregion

    #region ======== Unlock Condition

    /// <summary>
    /// Loads three unlock tables with the same routine, one list per part kind. The piece price
    /// lookups near the end of the class search these lists by id.
    /// </summary>
    public void LoadUnlockCondition()
    {
        LoadUnlockCondition("Data/UnlockMainShipPrice", m_UnlockMainCondition);
        LoadUnlockCondition("Data/UnlockSubShipPrice", m_UnlockSubCondition);
        LoadUnlockCondition("Data/UnlockCorePowerPrice", m_UnlockCorePowerCondition);
    }

    /// <summary>
    /// Every column is required here, with no emptiness checks: ID, GoldPrice, DiamondPrice, Star,
    /// Level_1 to Level_6, CurrencyType and PiecePrice. A row missing any of them throws and is
    /// dropped. Its part then falls back to the default piece price of 5000 in the piece price
    /// lookups.
    /// </summary>
    public void LoadUnlockCondition(string path,List<UnlockCondition> conditions)
    {
        conditions.Clear();
        TextAsset bindata = Resources.Load<TextAsset>(path);
        JSONNode node = JSONNode.Parse(bindata.text);
        for (int i = 0; i < node.Count; i++)
        {
            try
            {
                JSONNode inode = JSONNode.Parse(node[i].ToString());

                int uID = int.Parse(inode["ID"]);
                int uGold = int.Parse(inode["GoldPrice"]);
                int uGem = int.Parse(inode["DiamondPrice"]);
                int uStar = int.Parse(inode["Star"]);
                int[] uLevels = new int[6];
                for (int j= 0; j < 6; j++)
                {
                    uLevels[j] = int.Parse(inode["Level_" + (j + 1)]);
                }

                int currenytType = int.Parse(inode["CurrencyType"]);

                int pp = int.Parse(inode["PiecePrice"]);

                UnlockCondition info = new UnlockCondition();
                info.Init(uID, uGold, uGem, uStar, uLevels,(CURRENCY_UNIT)currenytType);
                info.piecePrice = pp;
                conditions.Add(info);
            }
            catch (Exception e)
            {
                UnityEngine.Debug.Log("Erro  " + e.Message);
            }
        }
    }
    #endregion

    #region === Level Condition
    /// <summary>
    /// Reads Data/RequireDevicePower into a level-to-LevelCondition map using the Main and Sub
    /// columns. GetLevelCondition uses the indexer, so a level without a row throws
    /// KeyNotFoundException.
    /// </summary>
    public void LoadLevelConditions ()
    {
        m_LevelConditions.Clear();
        TextAsset bindata = Resources.Load<TextAsset>("Data/RequireDevicePower");

        JSONNode node = JSONNode.Parse(bindata.text);
        for (int i = 0; i < node.Count; i++)
        {
            try
            {
                JSONNode inode = JSONNode.Parse(node[i].ToString());

                int level = int.Parse(inode["Level"]);
                
                int rain1 = int.Parse(inode["Main"]);
                int rain2 = int.Parse(inode["Sub"]);

                LevelCondition info = new LevelCondition(level, rain1, rain2);
                m_LevelConditions.Add(level, info);

            }
            catch (Exception e)
            {
                UnityEngine.Debug.Log("Erro  " + e.Message);
            }
        }

    }
    #endregion

    #region ==== Mission Reward
    /// <summary>
    /// Builds one MissionReward per id with three difficulty tiers. Each tier reads PassLevel_n,
    /// ClearEnemy_n and Undamaged_n for n from 1 to 3, and all nine columns are required.
    /// GetMissionReward later compares this id against a level number.
    /// </summary>
    public void LoadMissionReward()
    {

        m_MissionRewards.Clear();
        TextAsset bindata = Resources.Load<TextAsset>("Data/MissionReward");
        JSONNode node = JSONNode.Parse(bindata.text);
        for (int i = 0; i < node.Count; i++)
        {
            try
            {
                JSONNode inode = JSONNode.Parse(node[i].ToString());

                int id = int.Parse(inode["ID"]);
                MissionReward info = new MissionReward();
                info.id = id;
                int nrt = int.Parse(inode["PassLevel_1"]);
                int ncl = int.Parse(inode["ClearEnemy_1"]);
                int nul = int.Parse(inode["Undamaged_1"]);
                info.initNormal(nrt, ncl, nul);
                int hrt = int.Parse(inode["PassLevel_2"]);
                int hcl = int.Parse(inode["ClearEnemy_2"]);
                int hul = int.Parse(inode["Undamaged_2"]);
                info.initHard(hrt, hcl, hul);
                int crt = int.Parse(inode["PassLevel_3"]);
                int ccl = int.Parse(inode["ClearEnemy_3"]);
                int cul = int.Parse(inode["Undamaged_3"]);
                info.initCrazy(crt, ccl, cul);
                m_MissionRewards.Add(info);
            }
            catch (Exception e)
            {
                UnityEngine.Debug.Log("Erro  " + e.Message);
            }
        }
    }
    #endregion
    #region ==== Game Text
    /// <summary>
    /// Scans the whole language list, so the last entry matching languageID wins. It then replaces
    /// m_GameTexts with the contents of Data/ plus that entry's file name. LoadLanguageInfo must
    /// run first: if nothing matches, currentLanguageInfo stays null and reading the file name
    /// throws. There is no per-element catch, so a bad element or a repeated ID leaves this method
    /// with the texts cleared and only partly refilled.
    /// </summary>
    public void LoadGameText(LANGUAGE_ID languageID = LANGUAGE_ID.EN)
    {
        LanguageInfo currentLanguageInfo = null;
        for(int i = 0; i < m_LanguageInfoList.Count; i++)
        {
            LanguageInfo inf = m_LanguageInfoList[i];
            if(inf.languageID == languageID)
            {
                currentLanguageInfo = inf;
            }
        }

        m_GameTexts.Clear();
        TextAsset bindata = Resources.Load<TextAsset>("Data/" + currentLanguageInfo.fileName);
        JSONNode node = JSONNode.Parse(bindata.text);
        for (int i = 0; i < node.Count; i++)
        {
            JSONNode inode = JSONNode.Parse(node[i].ToString());
            int id = int.Parse(inode["ID"]);
            string txt = inode["Text"];
            m_GameTexts.Add(id,txt);
        }
        // UpdateText listeners run only after the new texts are in place and the language is
        // recorded.
        GameManager.Instance.SetCurrentLanguage(languageID);
        EventManager.TriggerEvent("UpdateText");
    }

    

    /// <summary>
    /// Replaces the list with a new one holding English only, so LANGUAGE_ID.EN is the only
    /// language LoadGameText can load.
    /// </summary>
    public void LoadLanguageInfo()
    {
        m_LanguageInfoList = new List<LanguageInfo>();
        LanguageInfo info1 = new LanguageInfo(LANGUAGE_ID.EN, "English", "EN");
        m_LanguageInfoList.Add(info1);
    }

    /// <summary>
    /// Returns the first matching entry or null. GetLanguageInfos returns the live list, not a
    /// copy.
    /// </summary>
    public LanguageInfo GetLanguageInfo(LANGUAGE_ID lid)
    {
        for (int i = 0; i < m_LanguageInfoList.Count; i++)
        {
            LanguageInfo inf = m_LanguageInfoList[i];
            if (inf.languageID == lid)
            {
                return inf;
            }
        }
        return null;
    }

    public List<LanguageInfo> GetLanguageInfos()
    {
        return m_LanguageInfoList;
    }
    #endregion
    #region === IAP Packs

    /// <summary>
    /// Builds the purchasable catalog in code. The six currency packs go into both m_IAPPackages
    /// and m_IAPGemPackages. Box, spin ticket, double gold, subscription and piece packs go into
    /// m_IAPPackages only, and starter packs go into m_IAPPackages and m_StarterPackages.
    /// m_IAPPackages is cleared at the start here, so LoadGunPack, which appends to it, must run
    /// after this method.
    /// </summary>
    public void LoadIAPPack()
    {
        m_IAPPackages.Clear();
        m_IAPGemPackages.Clear();
        // Currency packs are added from largest to smallest, and both lists keep that order.
        IAPPackage iap6 = new IAPPackage(8, "com.infinite.shooting.galaxy.attack.iap.pack6",12000, 0, IAP_TYPE.NORMAL,114);
        iap6.SetPrice("49.99$", "49.99$");
        iap6.spriteName = "ico-chest-14";
        iap6.isDouble = false;
        iap6.isEffectByK = true;
        iap6.vipPoint = 5000;
        m_IAPPackages.Add(iap6);
        m_IAPGemPackages.Add(iap6);

        IAPPackage iap5 = new IAPPackage(7, "com.infinite.shooting.galaxy.attack.iap.pack5",4100, 0, IAP_TYPE.NORMAL, 113);
        iap5.SetPrice("19.99$", "19.99$");
        iap5.spriteName = "ico-chest-15";
        iap5.isDouble = false;
        iap5.isEffectByK = true;
        iap5.vipPoint = 2000;
        m_IAPPackages.Add(iap5);
        m_IAPGemPackages.Add(iap5);
        IAPPackage iap4 = new IAPPackage(6, "com.infinite.shooting.galaxy.attack.iap.pack4",2000, 0, IAP_TYPE.NORMAL, 112);
        iap4.SetPrice("9.99$", "9.99$");
        iap4.spriteName = "ico-chest-16";
        iap4.isDouble = false;
        iap4.isEffectByK = true;
        // GOLD_LIFE_PRICE supplies 1000 vip points here.
        iap4.vipPoint = GOLD_LIFE_PRICE;
        m_IAPPackages.Add(iap4);
        m_IAPGemPackages.Add(iap4);
        IAPPackage iap3 = new IAPPackage(5, "com.infinite.shooting.galaxy.attack.iap.pack3",950, 0, IAP_TYPE.NORMAL, 111);
        iap3.SetPrice("4.99$", "4.99$");
        iap3.spriteName = "ico-chest-18";
        iap3.isDouble = false;
        iap3.isEffectByK = true;
        iap3.vipPoint = 500;
        m_IAPPackages.Add(iap3);
        m_IAPGemPackages.Add(iap3);
        IAPPackage iap2 = new IAPPackage(4, "com.infinite.shooting.galaxy.attack.iap.pack2",350, 0, IAP_TYPE.NORMAL, 110);
        iap2.SetPrice("1.99$", "1.99$");
        iap2.spriteName = "ico-chest-17";
        iap2.isDouble = false;
        iap2.isEffectByK = true;
        iap2.vipPoint = 200;
        m_IAPPackages.Add(iap2);
        m_IAPGemPackages.Add(iap2);
        IAPPackage iap1 = new IAPPackage(3, "com.infinite.shooting.galaxy.attack.iap.pack1",150, 0, IAP_TYPE.NORMAL, 109);
        iap1.SetPrice("0.99$", "0.99$");
        iap1.spriteName = "ico-chest-19";
        iap1.isDouble = false;
        iap1.isEffectByK = true;
        iap1.vipPoint = 100;
        m_IAPPackages.Add(iap1);
        m_IAPGemPackages.Add(iap1);

        // Box and spin ticket packs carry their goods as ItemPackage entries and pass 0 as the
        // third constructor argument, unlike the currency packs above.
        IAPPackage boxiap1 = new IAPPackage(12, "com.infinite.shooting.galaxy.attack.iap.normalbox1", 0, 0, IAP_TYPE.NORMAL, 214);
        boxiap1.SetPrice("2.99$", "2.99$");
        boxiap1.spriteName = "ico-chest-12";
        boxiap1.isDouble = false;
        boxiap1.vipPoint = 300;
        boxiap1.isEffectByK = true;
        ItemPackage bnp1 = new ItemPackage();
        bnp1.init(Item.NORMAL_BOX, 10);
        bnp1.isEffectByK = true;
        boxiap1.AddItemPackages(bnp1);
        m_IAPPackages.Add(boxiap1);

        IAPPackage boxiap2 = new IAPPackage(16, "com.infinite.shooting.galaxy.attack.iap.normalbox2", 0, 0, IAP_TYPE.NORMAL, 219);
        boxiap2.SetPrice("12.99$", "12.99$");
        boxiap2.spriteName = "ico-chest-13";
        boxiap2.isDouble = false;
        boxiap2.isEffectByK = true;
        boxiap2.vipPoint = 1300;
        ItemPackage bnp2 = new ItemPackage();
        bnp2.init(Item.NORMAL_BOX, 50);
        bnp2.isEffectByK = true;
        boxiap2.AddItemPackages(bnp2);
        m_IAPPackages.Add(boxiap2);
        IAPPackage boxiap3 = new IAPPackage(13, "com.infinite.shooting.galaxy.attack.iap.epicbox1", 0, 0, IAP_TYPE.NORMAL, 215);
        boxiap3.SetPrice("5.99$", "5.99$");
        boxiap3.spriteName = "ico-chest-04";
        boxiap3.isDouble = false;
        boxiap3.isEffectByK = true;
        boxiap3.vipPoint = 600;
        ItemPackage epp1 = new ItemPackage();
        epp1.init(Item.EPIC_BOX, 5);
        epp1.isEffectByK = true;
        boxiap3.AddItemPackages(epp1);
        m_IAPPackages.Add(boxiap3);
        IAPPackage boxiap4 = new IAPPackage(15, "com.infinite.shooting.galaxy.attack.iap.epicbox2", 0, 0, IAP_TYPE.NORMAL, 220);
        boxiap4.SetPrice("29.99$", "29.99$");
        boxiap4.spriteName = "ico-chest-09";
        boxiap4.isDouble = false;
        boxiap4.isEffectByK = true;
        boxiap4.vipPoint = 3000;
        ItemPackage epp2 = new ItemPackage();
        epp2.init(Item.EPIC_BOX, 25);
        epp2.isEffectByK = true;
        boxiap4.AddItemPackages(epp2);
        m_IAPPackages.Add(boxiap4);

        IAPPackage boxiap5 = new IAPPackage(14, "com.infinite.shooting.galaxy.attack.iap.spinticket1", 0, 0, IAP_TYPE.NORMAL, 217);
        boxiap5.SetPrice("1.99$", "1.99$");
        boxiap5.spriteName = "ico-chest-10";
        boxiap5.isDouble = false;
        boxiap5.vipPoint = 200;
        boxiap5.isEffectByK = true;
        ItemPackage spp1 = new ItemPackage();
        spp1.init(Item.SPIN_TICKET, 10);
        spp1.isEffectByK = true;
        boxiap5.AddItemPackages(spp1);
        m_IAPPackages.Add(boxiap5);

        IAPPackage boxiap6 = new IAPPackage(17, "com.infinite.shooting.galaxy.attack.iap.spinticket2", 0, 0, IAP_TYPE.NORMAL, 221);
        boxiap6.SetPrice("8.99$", "8.99$");
        boxiap6.spriteName = "ico-chest-11";
        boxiap6.isDouble = false;
        boxiap6.isEffectByK = true;
        boxiap6.vipPoint = 900;
        ItemPackage spp2 = new ItemPackage();
        spp2.init(Item.SPIN_TICKET, 50);
        spp2.isEffectByK = true;
        boxiap6.AddItemPackages(spp2);
        m_IAPPackages.Add(boxiap6);

        // The double gold pack sets no isDouble, vipPoint or isEffectByK, so those fields keep
        // whatever IAPPackage starts them at.
        IAPPackage dgp = new IAPPackage(2, "com.infinite.shooting.galaxy.attack.iap.doublegold", 0, 0, IAP_TYPE.NORMAL, 66);
        dgp.SetPrice("9.99$", "9.99$");
        dgp.spriteName = "ico-chest-06";
        m_IAPPackages.Add(dgp);

        // The subscription pack uses IAP_TYPE.SUBCRIPTION and sets subsTime and totalSubEarn. It
        // carries two gem items, and the first amount of 1000 comes from GOLD_LIFE_PRICE.
        IAPPackage sp1 = new IAPPackage(18, "com.infinite.shooting.galaxy.attack.iap.premium1", 0, 0, IAP_TYPE.SUBCRIPTION, 66);
        sp1.SetPrice("9.99$", "9.99$");
        sp1.isDouble = false;
        sp1.vipPoint = 0;

        sp1.subsTime = 10;
        sp1.totalSubEarn = 4000;
        sp1.isEffectByK = true;
        ItemPackage sitem1 = new ItemPackage();
        sitem1.init(Item.GEM, GOLD_LIFE_PRICE);
        sitem1.isEffectByK = true;
        sp1.AddItemPackages(sitem1);
        ItemPackage sitem2 = new ItemPackage();
        sitem2.init(Item.GEM, 300);
        sitem2.isEffectByK = true;
        sp1.AddItemPackages(sitem2);
        m_IAPPackages.Add(sp1);

        // Each starter pack goes into both lists, and each contains a REMOVE_ADS item that has no
        // isEffectByK set.
        m_StarterPackages.Clear();
        IAPPackage sp4 = new IAPPackage(9, "com.infinite.shooting.galaxy.attack.iap.starterpack1", 0, 0, IAP_TYPE.STARTER_PACK, 146);
        sp4.descriptionID = 147;
        sp4.SetPrice("0.99$", "0.99$");
        sp4.spriteName = "ico-chest-07";
        sp4.SetSalePercent(80);
        sp4.isEffectByK = true;
        sp4.vipPoint = 100;
        sp4.descriptionID = 147;
        ItemPackage s1i1 = new ItemPackage();
        s1i1.init(Item.GEM, 500);
        s1i1.isEffectByK = true;
        sp4.AddItemPackages(s1i1);
        ItemPackage s1i2 = new ItemPackage();
        s1i2.init(Item.GOLD, 25000);
        s1i2.isEffectByK = true;
        sp4.AddItemPackages(s1i2);
        ItemPackage s1i3 = new ItemPackage();
        s1i3.init(Item.SPIN_TICKET, 2);
        s1i3.isEffectByK = true;
        sp4.AddItemPackages(s1i3);
        ItemPackage s1i4 = new ItemPackage();
        s1i4.init(Item.NORMAL_BOX, 2);
        s1i4.isEffectByK = true;
        sp4.AddItemPackages(s1i4);
        ItemPackage s1i5 = new ItemPackage();
        s1i5.init(Item.REMOVE_ADS, 1);
        sp4.AddItemPackages(s1i5);
        m_IAPPackages.Add(sp4);
        m_StarterPackages.Add(sp4);

        IAPPackage sp3 = new IAPPackage(1, "com.infinite.shooting.galaxy.attack.iap.starterpack", 0, 0, IAP_TYPE.STARTER_PACK, 115);
        sp3.SetSalePercent(70);
        sp3.spriteName = "ico-chest-08";
        sp3.descriptionID = 119;
        sp3.vipPoint = 300;
        sp3.isEffectByK = true;
        ItemPackage s3i1 = new ItemPackage();
        s3i1.init(Item.GEM, 1100);
        s3i1.isEffectByK = true;
        sp3.AddItemPackages(s3i1);
        ItemPackage s3i2 = new ItemPackage();
        s3i2.init(Item.GOLD, 35000);
        s3i2.isEffectByK = true;
        sp3.AddItemPackages(s3i2);
        ItemPackage s3i3 = new ItemPackage();
        s3i3.init(Item.SPIN_TICKET, 5);
        s3i3.isEffectByK = true;
        sp3.AddItemPackages(s3i3);
        ItemPackage s3i4 = new ItemPackage();
        s3i4.init(Item.NORMAL_BOX, 4);
        s3i4.isEffectByK = true;
        sp3.AddItemPackages(s3i4);
        sp3.SetPrice("2.99$", "2.99$");
        m_IAPPackages.Add(sp3);
        m_StarterPackages.Add(sp3);

        ItemPackage s3i5 = new ItemPackage();
        s3i5.init(Item.REMOVE_ADS, 1);
        sp3.AddItemPackages(s3i5);

        IAPPackage sp6 = new IAPPackage(10, "com.infinite.shooting.galaxy.attack.iap.starterpack2", 0, 0, IAP_TYPE.STARTER_PACK, 157);
        sp6.SetSalePercent(60);
        sp6.spriteName = "ico-chest-03";
        sp6.descriptionID = 158;
        sp6.vipPoint = 500;
        sp6.isEffectByK = true;
        ItemPackage s6i1 = new ItemPackage();
        s6i1.init(Item.GOLD, 150000);
        s6i1.isEffectByK = true;
        sp6.AddItemPackages(s6i1);
        ItemPackage s6i2 = new ItemPackage();
        s6i2.init(Item.NORMAL_BOX, 5);
        s6i2.isEffectByK = true;
        sp6.AddItemPackages(s6i2);
        ItemPackage s6i3 = new ItemPackage();
        s6i3.init(Item.EPIC_BOX, 1);
        s6i3.isEffectByK = true;
        sp6.AddItemPackages(s6i3);
        ItemPackage s6i4 = new ItemPackage();
        s6i4.init(Item.REMOVE_ADS, 1);
        sp6.AddItemPackages(s6i4);
        sp6.SetPrice("4.99$", "4.99$");
        m_IAPPackages.Add(sp6);
        m_StarterPackages.Add(sp6);

        IAPPackage sp5 = new IAPPackage(11, "com.infinite.shooting.galaxy.attack.iap.starterpack3", 0, 0, IAP_TYPE.STARTER_PACK, 143);
        sp5.SetSalePercent(50);
        sp5.isEffectByK = true;
        sp5.spriteName = "ico-chest-01";
        sp5.descriptionID = 159;
        sp5.SetPrice("9.99$", "9.99$");
        sp5.descriptionID = 144;
        sp5.vipPoint = GOLD_LIFE_PRICE;
        ItemPackage s5i1 = new ItemPackage();
        s5i1.init(Item.GEM, 2200);
        s5i1.isEffectByK = true;
        sp5.AddItemPackages(s5i1);
        ItemPackage s5i2 = new ItemPackage();
        s5i2.init(Item.GOLD, 150000);
        s5i2.isEffectByK = true;
        sp5.AddItemPackages(s5i2);
        ItemPackage s5i3 = new ItemPackage();
        s5i3.init(Item.EPIC_BOX, 4);
        s5i3.isEffectByK = true;
        sp5.AddItemPackages(s5i3);
        ItemPackage s5i4 = new ItemPackage();
        s5i4.init(Item.ALL_BOOSTER, 3);
        s5i4.isEffectByK = true;
        sp5.AddItemPackages(s5i4);
        ItemPackage s5i5 = new ItemPackage();
        s5i5.init(Item.REMOVE_ADS, 1);
        sp5.AddItemPackages(s5i5);
        m_IAPPackages.Add(sp5);
        m_StarterPackages.Add(sp5);

            #region 
            // Main ship piece packs: each gives 40 MAIN_PIECE through initPiece, plus gems and
            // gold, and sets no vipPoint.
            IAPPackage mspiap1 = new IAPPackage(20, "com.infinite.shooting.galaxy.attack.iap.piece.mainship.pack1", 0, 0, IAP_TYPE.NORMAL, 5);
        mspiap1.SetPrice("9.99$", "9.99$");
        mspiap1.spriteName = "ico-chest-09";
        mspiap1.isDouble = false;
        m_IAPPackages.Add(mspiap1);
        ItemPackage mspip = new ItemPackage();
        mspip.initPiece(Item.MAIN_PIECE, 40);
        mspiap1.AddItemPackages(mspip);
        ItemPackage mspinp1 = new ItemPackage();
        mspinp1.init(Item.GEM, 1200);
        mspinp1.isEffectByK = true;
        mspiap1.AddItemPackages(mspinp1);
        ItemPackage mspe1 = new ItemPackage();
        mspe1.init(Item.GOLD, 100000);
        mspe1.isEffectByK = true;
        mspiap1.AddItemPackages(mspe1);

        IAPPackage mspiap2 = new IAPPackage(21, "com.infinite.shooting.galaxy.attack.iap.piece.mainship.pack2", 0, 0, IAP_TYPE.NORMAL,6);
        mspiap2.SetPrice("9.99$", "9.99$");
        mspiap2.spriteName = "ico-chest-09";
        mspiap2.isDouble = false;
        m_IAPPackages.Add(mspiap2);
        ItemPackage mspip2 = new ItemPackage();
        mspip2.initPiece(Item.MAIN_PIECE, 40);
        mspiap2.AddItemPackages(mspip2);
        ItemPackage mspinp2 = new ItemPackage();
        mspinp2.init(Item.GEM, 1200);
        mspinp2.isEffectByK = true;
        mspiap2.AddItemPackages(mspinp2);
        ItemPackage mspe2 = new ItemPackage();
        mspe2.init(Item.GOLD, 100000);
        mspe2.isEffectByK = true;
        mspiap2.AddItemPackages(mspe2);

        IAPPackage mspiap3 = new IAPPackage(22, "com.infinite.shooting.galaxy.attack.iap.piece.mainship.pack3", 0, 0, IAP_TYPE.NORMAL, 7);
        mspiap3.SetPrice("9.99$", "9.99$");
        mspiap3.spriteName = "ico-chest-09";
        mspiap3.isDouble = false;
        m_IAPPackages.Add(mspiap3);
        ItemPackage mspip3 = new ItemPackage();
        mspip3.initPiece(Item.MAIN_PIECE, 40);
        mspiap3.AddItemPackages(mspip3);
        ItemPackage mspinp3 = new ItemPackage();
        mspinp3.init(Item.GEM, 1200);
        mspinp3.isEffectByK = true;
        mspiap3.AddItemPackages(mspinp3);
        ItemPackage mspe3 = new ItemPackage();
        mspe3.init(Item.GOLD, 100000);
        mspe3.isEffectByK = true;
        mspiap3.AddItemPackages(mspe3);

        IAPPackage mspiap4 = new IAPPackage(23, "com.infinite.shooting.galaxy.attack.iap.piece.mainship.pack4", 0, 0, IAP_TYPE.NORMAL, 151);
        mspiap4.SetPrice("12.99$", "12.99$");
        mspiap4.spriteName = "ico-chest-09";
        mspiap4.isDouble = false;
        m_IAPPackages.Add(mspiap4);
        ItemPackage mspip4 = new ItemPackage();
        mspip4.initPiece(Item.MAIN_PIECE, 40);
        mspiap4.AddItemPackages(mspip4);
        ItemPackage mspinp4 = new ItemPackage();
        mspinp4.init(Item.GEM, 1500);
        mspinp4.isEffectByK = true;
        mspiap4.AddItemPackages(mspinp4);
        ItemPackage mspe4 = new ItemPackage();
        mspe4.init(Item.GOLD, 150000);
        mspe4.isEffectByK = true;
        mspiap4.AddItemPackages(mspe4);

        IAPPackage mspiap5 = new IAPPackage(24, "com.infinite.shooting.galaxy.attack.iap.piece.mainship.pack5", 0, 0, IAP_TYPE.NORMAL, 204);
        mspiap5.SetPrice("14.99$", "14.99$");
        mspiap5.spriteName = "ico-chest-09";
        mspiap5.isDouble = false;
        m_IAPPackages.Add(mspiap5);
        ItemPackage mspip5 = new ItemPackage();
        mspip5.initPiece(Item.MAIN_PIECE, 40);
        mspiap5.AddItemPackages(mspip5);
        ItemPackage mspinp5 = new ItemPackage();
        mspinp5.init(Item.GEM, 2000);
        mspinp5.isEffectByK = true;
        mspiap5.AddItemPackages(mspinp5);
        ItemPackage mspe5 = new ItemPackage();
        mspe5.init(Item.GOLD, 250000);
        mspe5.isEffectByK = true;
        mspiap5.AddItemPackages(mspe5);


        // Sub ship piece packs follow the same three-item layout as the main ship ones, with lower
        // prices and smaller gold amounts.
        IAPPackage sspiap1 = new IAPPackage(25, "com.infinite.shooting.galaxy.attack.iap.piece.subship.pack1", 0, 0, IAP_TYPE.NORMAL, 8);
        sspiap1.SetPrice("4.99$", "4.99$");
        sspiap1.spriteName = "ico-chest-09";
        sspiap1.isDouble = false;
        m_IAPPackages.Add(sspiap1);
        ItemPackage sspsp1 = new ItemPackage();
        sspsp1.initPiece(Item.MAIN_PIECE, 40);
        sspiap1.AddItemPackages(sspsp1);
        ItemPackage sspin1 = new ItemPackage();
        sspin1.init(Item.GEM, GOLD_LIFE_PRICE);
        sspin1.isEffectByK = true;
        sspiap1.AddItemPackages(sspin1);
        ItemPackage sspe1 = new ItemPackage();
        sspe1.init(Item.GOLD, 75000);
        sspe1.isEffectByK = true;
        sspiap1.AddItemPackages(sspe1);

        IAPPackage sspiap2 = new IAPPackage(26, "com.infinite.shooting.galaxy.attack.iap.piece.subship.pack2", 0, 0, IAP_TYPE.NORMAL, 9);
        sspiap2.SetPrice("4.99$", "4.99$");
        sspiap2.spriteName = "ico-chest-09";
        sspiap2.isDouble = false;
        m_IAPPackages.Add(sspiap2);
        ItemPackage sspsp2 = new ItemPackage();
        sspsp2.initPiece(Item.MAIN_PIECE, 40);
        sspiap2.AddItemPackages(sspsp2);
        ItemPackage sspin2 = new ItemPackage();
        sspin2.init(Item.GEM, GOLD_LIFE_PRICE);
        sspin2.isEffectByK = true;
        sspiap2.AddItemPackages(sspin2);
        ItemPackage sspe2 = new ItemPackage();
        sspe2.init(Item.GOLD, 75000);
        sspe2.isEffectByK = true;
        sspiap2.AddItemPackages(sspe2);

        IAPPackage sspiap3 = new IAPPackage(27, "com.infinite.shooting.galaxy.attack.iap.piece.subship.pack3", 0, 0, IAP_TYPE.NORMAL, 10);
        sspiap3.SetPrice("8.99$", "8.99$");
        sspiap3.spriteName = "ico-chest-09";
        sspiap3.isDouble = false;
        m_IAPPackages.Add(sspiap3);
        ItemPackage sspsp3 = new ItemPackage();
        sspsp3.initPiece(Item.MAIN_PIECE, 40);
        sspiap3.AddItemPackages(sspsp3);
        ItemPackage sspin3 = new ItemPackage();
        sspin3.init(Item.GEM, 1500);
        sspin3.isEffectByK = true;
        sspiap3.AddItemPackages(sspin3);
        ItemPackage sspe3 = new ItemPackage();
        sspe3.init(Item.GOLD, 100000);
        sspe3.isEffectByK = true;
        sspiap3.AddItemPackages(sspe3);

        IAPPackage sspiap4 = new IAPPackage(28, "com.infinite.shooting.galaxy.attack.iap.piece.subship.pack3", 0, 0, IAP_TYPE.NORMAL, 153);
        sspiap4.SetPrice("12.99$", "12.99$");
        sspiap4.spriteName = "ico-chest-09";
        sspiap4.isDouble = false;
        m_IAPPackages.Add(sspiap4);
        ItemPackage sspsp4 = new ItemPackage();
        sspsp4.initPiece(Item.MAIN_PIECE, 40);
        sspiap4.AddItemPackages(sspsp4);
        ItemPackage sspin4 = new ItemPackage();
        sspin4.init(Item.GEM, 1500);
        sspin4.isEffectByK = true;
        sspiap4.AddItemPackages(sspin4);
        ItemPackage sspe4 = new ItemPackage();
        sspe4.init(Item.GOLD, 150000);
        sspe4.isEffectByK = true;
        sspiap4.AddItemPackages(sspe4);

            #endregion
            #endregion
            #region === Sale ==============================
        }

    /// <summary>
    /// Builds the discounted variants in m_IAPPackagesSale, each with a sale percent, a cooldown
    /// time of 3 and SALE_TYPE.SALE. Several reuse the pack id of the full-price pack they discount
    /// (8, 7, 6, 16, 15 and 13). Sale packs must therefore be found with GetIAPPackageSaleByID;
    /// GetIAPPackByID would return the full-price pack instead.
    /// </summary>
    private void LoadSaleIAPPackage()
    {
        IAPPackage dscp6 = new IAPPackage(19, "pack_double", 0, 0, IAP_TYPE.SALE_OFF, 114);
        dscp6.SetPrice("34.99$", "34.99$");
        dscp6.spriteName = "ico-chest-14";
        dscp6.SetSalePercent(30);
        dscp6.isDouble = false;
        dscp6.vipPoint = 5000;
        dscp6.SetCooldownTime(3);
        dscp6.saleType = SALE_TYPE.SALE;
        m_IAPPackagesSale.Add(dscp6);

        IAPPackage scp6 = new IAPPackage(8, "com.infinite.shooting.galaxy.attack.iap.pack6sale", 12000, 0, IAP_TYPE.SALE_OFF, 114);
        scp6.SetPrice("34.99$", "34.99$");
        scp6.spriteName = "ico-chest-14";
        scp6.SetSalePercent(30);
        scp6.isDouble = false;
        scp6.isEffectByK = true;
        scp6.vipPoint = 5000;
        scp6.SetCooldownTime(3);
        scp6.saleType = SALE_TYPE.SALE;
        m_IAPPackagesSale.Add(scp6);

        IAPPackage scp5 = new IAPPackage(7, "com.infinite.shooting.galaxy.attack.iap.pack5sale", 4100, 0, IAP_TYPE.SALE_OFF, 113);
        scp5.SetPrice("14.99$", "14.99$");
        scp5.spriteName = "ico-chest-15";
        scp5.SetSalePercent(30);
        scp5.isDouble = false;
        scp5.isEffectByK = true;
        scp5.vipPoint = 2000;
        scp5.SetCooldownTime(3);
        scp5.saleType = SALE_TYPE.SALE;

        m_IAPPackagesSale.Add(scp5);
        IAPPackage scp4 = new IAPPackage(6, "com.infinite.shooting.galaxy.attack.iap.pack4sale", 2000, 0, IAP_TYPE.SALE_OFF, 112);
        scp4.SetPrice("6.99$", "6.99$");
        scp4.spriteName = "ico-chest-14";
        scp4.SetSalePercent(30);
        scp4.isDouble = false;
        scp4.isEffectByK = true;
        scp4.vipPoint = GOLD_LIFE_PRICE;
        scp4.SetCooldownTime(3);
        scp4.saleType = SALE_TYPE.SALE;

        m_IAPPackagesSale.Add(scp4);
        IAPPackage scp1 = new IAPPackage(16, "com.infinite.shooting.galaxy.attack.iap.normalbox2sale", 0, 0, IAP_TYPE.SALE_OFF, 219);
        scp1.SetPrice("8.99$", "8.99$");
        scp1.spriteName = "ico-chest-13";
        scp1.SetSalePercent(30);
        scp1.isDouble = false;
        scp1.isEffectByK = true;
        scp1.vipPoint = 1300;
        scp1.SetCooldownTime(3);
        scp1.saleType = SALE_TYPE.SALE;
        ItemPackage scnp1 = new ItemPackage();
        scnp1.init(Item.NORMAL_BOX, 30);
        scnp1.isEffectByK = true;
        scp1.AddItemPackages(scnp1);
        m_IAPPackagesSale.Add(scp1);
        

        IAPPackage scp2 = new IAPPackage(15, "com.infinite.shooting.galaxy.attack.iap.epicbox2sale", 0, 0, IAP_TYPE.SALE_OFF, 220);
        scp2.SetPrice("19.99$", "19.99$");
        scp2.spriteName = "ico-chest-09";
        scp2.SetSalePercent(30);
        scp2.isDouble = false;
        scp2.isEffectByK = true;
        scp2.vipPoint = 3000;
        scp2.SetCooldownTime(3);
        scp2.saleType = SALE_TYPE.SALE;

        ItemPackage scepp2 = new ItemPackage();
        scepp2.init(Item.EPIC_BOX, 25);
        scepp2.isEffectByK = true;
        scp2.AddItemPackages(scepp2);
        m_IAPPackagesSale.Add(scp2);

        IAPPackage scp3 = new IAPPackage(13, "com.infinite.shooting.galaxy.attack.iap.epicbox1sale", 0, 0, IAP_TYPE.SALE_OFF, 215);
        scp3.SetPrice("2.99$", "2.99$");
        scp3.spriteName = "ico-chest-04";
        scp3.SetSalePercent(50);
        scp3.isDouble = false;
        scp3.isEffectByK = true;
        scp3.vipPoint = 600;
        scp3.SetCooldownTime(3);
        scp3.saleType = SALE_TYPE.SALE;
        ItemPackage scepp3 = new ItemPackage();
        scepp3.init(Item.EPIC_BOX, 5);
        scepp3.isEffectByK = true;
        scp3.AddItemPackages(scepp3);
        m_IAPPackagesSale.Add(scp3);
    }
    #endregion
    #region === Gun Pack
    /// <summary>
    /// Builds one bundle of main, sub and core part packages plus 10 free reselects. The bundle
    /// goes into both m_IAPGunPackages and the main catalog, and it depends on LoadIAPPack having
    /// cleared the catalog first.
    /// </summary>
    public void LoadGunPack()
    {
        m_IAPGunPackages.Clear();
        IAPPackage gunPack = new IAPPackage(19, "com.infinite.shooting.galaxy.attack.iap.gunpack1", 0, 0, IAP_TYPE.NORMAL,263);
        gunPack.SetPrice("14.99$", "14.99");
        gunPack.spriteName = "ico-chest-02";
        gunPack.isDouble = false;
        gunPack.vipPoint = 200;
        ItemPackage gpp = new ItemPackage();
        gpp.initPartPackage(Item.MAIN_PART, 5);
        gunPack.AddItemPackages(gpp);
        ItemPackage gpp1 = new ItemPackage();
        gpp1.initPartPackage(Item.SUB_PART, 4);
        gunPack.AddItemPackages(gpp1);
        ItemPackage gpp2 = new ItemPackage();
        gpp2.initPartPackage(Item.CORE_PART, 3);
        gunPack.AddItemPackages(gpp2);
        ItemPackage gip = new ItemPackage();
        gip.init(Item.FREE_RESELECT, 10);
        gunPack.AddItemPackages(gip);  
        m_IAPPackages.Add(gunPack);

        m_IAPGunPackages.Add(gunPack);

    }
    #endregion
    #region == Some Process
    /// <summary>
    /// Sets the isDouble flag on the six currency packs only; every other catalog entry is left
    /// untouched.
    /// </summary>
    public void SetDoubleForAllGemPack(bool isDouble)
    {
        for(int i = 0; i < m_IAPGemPackages.Count; i++)
        {
            IAPPackage pack = m_IAPGemPackages[i];
            pack.isDouble = isDouble;
        }
    }

    public List<IAPPackage> GetSaleIAPPackage()
    {
        return m_IAPPackagesSale;
    }

    

    public List<IAPPackage> GetIAPGunPackages()
    {
        return m_IAPGunPackages;
    }

    /// <summary>
    /// Turns off isDouble for each catalog pack the profile has already bought. Packs not yet
    /// bought keep their current flag, so this method can only clear flags, never set them.
    /// </summary>
    public void UpdateIAPPackageState()
    {
        for(int i = 0; i < m_IAPPackages.Count; i++)
        {
            IAPPackage pack = m_IAPPackages[i];
            if(ProfileManager.Instance.GetMyProfile().IsBoughtPack(pack.packID))
            {
                pack.isDouble = false;
            }
        }
    }
    #endregion

    #region === Trading Gold ===============

    /// <summary>
    /// Builds six gold trading packs, stored with ids 6 down to 1 in that order;
    /// GetTradingGoldPackage finds them by id. One of them passes GOLD_LIFE_PRICE, which is 1000,
    /// as its second argument.
    /// </summary>
    public void LoadTradingGoldPackage()
    {
        m_TradingGoldPackages.Clear();
        TradingGoldPack tgp1 = new TradingGoldPack(6,5000, 750000, 114);
        tgp1.spriteName = "ico-chest-20";
        m_TradingGoldPackages.Add(tgp1);

        TradingGoldPack tgp2 = new TradingGoldPack(5, 2500, 300000, 113);
        tgp2.spriteName = "ico-chest-21";
        m_TradingGoldPackages.Add(tgp2);
        TradingGoldPack tgp3 = new TradingGoldPack(4, GOLD_LIFE_PRICE, 100000, 112);

        tgp3.spriteName = "ico-chest-22";
        m_TradingGoldPackages.Add(tgp3);
        TradingGoldPack tgp4 = new TradingGoldPack(3, 500, 45000, 118);
        tgp4.spriteName = "ico-chest-25";
        m_TradingGoldPackages.Add(tgp4);
        TradingGoldPack tgp5 = new TradingGoldPack(2, 250, 20000, 117);
        tgp5.spriteName = "ico-chest-24";
        m_TradingGoldPackages.Add(tgp5);
        TradingGoldPack tgp6 = new TradingGoldPack(1, 100, 7500, 116);
        tgp6.spriteName = "ico-chest-23";
        m_TradingGoldPackages.Add(tgp6);
    }
    #endregion

    #region === Daily Gift ===================

    /// <summary>
    /// Builds twenty-eight daily packs in day order, each with a gift type and two items.
    /// GetDailyGiftPackByDay maps day 1 to the first call below and accepts days 1 to 28.
    /// </summary>
    public void LoadDailyGift()
    {

        m_DailyGiftPacks.Clear();

        AddDailyGiftPack(DailyGiftType.GOLD, Item.GEM, 50, Item.BOOSTER_B, 1);
        AddDailyGiftPack(DailyGiftType.OTHER2, Item.GOLD, 2500, Item.NORMAL_BOX, 1);
        AddDailyGiftPack(DailyGiftType.OTHER, Item.GOLD, 5000, Item.SPIN_TICKET, 1);
        AddDailyGiftPack(DailyGiftType.GOLD, Item.GEM, 50, Item.BOOSTER_HP, 1);
        AddDailyGiftPack(DailyGiftType.GOLD, Item.GOLD, 5000, Item.SUPER_SHIELD, 1);
        AddDailyGiftPack(DailyGiftType.GOLD, Item.GEM, 50, Item.SUPER_BOOM, 1);
        AddDailyGiftPack(DailyGiftType.OTHER2, Item.GOLD, 5000, Item.EPIC_BOX, 1);


        AddDailyGiftPack(DailyGiftType.OTHER, Item.GOLD, 7500, Item.SPIN_TICKET, 2);
        AddDailyGiftPack(DailyGiftType.OTHER2, Item.GOLD, 7500, Item.NORMAL_BOX, 1);
        AddDailyGiftPack(DailyGiftType.GOLD, Item.GOLD, 7500, Item.BOOSTER_HP, 2);
        AddDailyGiftPack(DailyGiftType.GOLD, Item.GEM, 50, Item.FREE_RESELECT, 2);

        AddDailyGiftPack(DailyGiftType.OTHER2, Item.GOLD, 10000, Item.NORMAL_BOX, 2);
        AddDailyGiftPack(DailyGiftType.GOLD, Item.GEM, 50, Item.BOOSTER_MAGNET, 2);
        AddDailyGiftPack(DailyGiftType.OTHER2, Item.GOLD, 10000, Item.EPIC_BOX, 1);
        AddDailyGiftPack(DailyGiftType.GOLD, Item.GOLD, 10000, Item.BOOSTER_DOUBLEGOLD, 2);

        AddDailyGiftPack(DailyGiftType.GOLD, Item.GEM, 75, Item.BOOSTER_B, 2);
        AddDailyGiftPack(DailyGiftType.OTHER, Item.GOLD, 15000, Item.SPIN_TICKET, 2);
        AddDailyGiftPack(DailyGiftType.GOLD, Item.GEM, 75, Item.FREE_RESELECT, 2);
        AddDailyGiftPack(DailyGiftType.OTHER2, Item.GOLD, 15000, Item.NORMAL_BOX, 2);

        AddDailyGiftPack(DailyGiftType.GOLD, Item.GOLD, 20000, Item.SUPER_SHIELD, 2);
        AddDailyGiftPack(DailyGiftType.OTHER2, Item.GOLD, 20000, Item.EPIC_BOX, 1);
        AddDailyGiftPack(DailyGiftType.OTHER, Item.GOLD, 25000, Item.SPIN_TICKET, 3);
        AddDailyGiftPack(DailyGiftType.GOLD, Item.GEM, 75, Item.BOOSTER_DOUBLEGOLD, 2);

        AddDailyGiftPack(DailyGiftType.OTHER2, Item.GOLD, 25000, Item.EPIC_BOX, 1);
        AddDailyGiftPack(DailyGiftType.GOLD, Item.GEM, 100, Item.BOOSTER_MAGNET, 2);
        AddDailyGiftPack(DailyGiftType.OTHER2, Item.GOLD, 40000,Item.NORMAL_BOX, 3);
        AddDailyGiftPack(DailyGiftType.OTHER, Item.GOLD, 50000, Item.SPIN_TICKET, 4);
        AddDailyGiftPack(DailyGiftType.GOLD,Item.GEM, 100, Item.EPIC_BOX, 1);
    }


    /// <summary>
    /// Each pack receives its gift type and then exactly two gifts, in argument order.
    /// </summary>
    private void AddDailyGiftPack(DailyGiftType _giftType, Item _item1, int amount1, Item _item2, int amount2)
    {
        DailyGiftPack pack = new DailyGiftPack();
        pack.SetDailyGiftType(_giftType);
        pack.AddDailyGift(_item1, amount1);
        pack.AddDailyGift(_item2, amount2);
        m_DailyGiftPacks.Add(pack);
    }
    #endregion

    #region ==== VIP Package ==========
    /// <summary>
    /// Builds ten VIP tiers with ids 1 to 10 and requiredVipPoint rising strictly from 100 to
    /// 100000, the order GetVipRank relies on. Benefit descriptions are resolved from m_GameTexts
    /// at this moment, with numbers appended. Game text must therefore already be loaded, and these
    /// strings keep the language that was loaded at that time.
    /// </summary>
    public void LoadVipPackage()
    {
        m_VipPackages.Clear();
        VipPackage vip1 = new VipPackage();
        vip1.id = 1;
        vip1.AddVipItem(Item.GOLD, 5000);
        vip1.requiredVipPoint = 100;
        vip1.AddBenefitDescription(GetGameTextByID(170));
        m_VipPackages.Add(vip1);


        VipPackage vip2 = new VipPackage();
        vip2.id = 2;
        vip2.AddVipItem(Item.FREE_RESELECT, 2);
        vip2.AddVipItem(Item.BOOSTER_B, 2);
        vip2.requiredVipPoint = 200;
        vip2.AddCard(1);
        vip2.AddBenefitDescription(GetGameTextByID(171));
        m_VipPackages.Add(vip2);


        VipPackage vip3 = new VipPackage();
        vip3.id = 3;
        vip3.AddVipItem(Item.SUPER_BOOM, 3);
        vip3.AddVipItem(Item.SUPER_SHIELD, 3);
        vip3.AddCard(3);
        vip3.requiredVipPoint = 500;
        vip3.AddBenefitDescription(GetGameTextByID(172) +" 2");
        vip3.AddBenefitDescription(GetGameTextByID(173) + " 2");
        m_VipPackages.Add(vip3);


        VipPackage vip4 = new VipPackage();
        vip4.id = 4;
        vip4.AddVipItem(Item.GOLD, 10000);
        vip4.AddVipItem(Item.BOOSTER_HP, 2);
        vip4.AddCard(4);
        vip4.requiredVipPoint = GOLD_LIFE_PRICE;
        vip4.AddBenefitDescription(GetGameTextByID(174));
        vip4.AddBenefitDescription(GetGameTextByID(175)+" " + 15);
        m_VipPackages.Add(vip4);

        VipPackage vip5 = new VipPackage();
        vip5.id = 5;
        vip5.AddVipItem(Item.GOLD, 20000);
        vip5.AddVipItem(Item.FREE_RESELECT, 5);
        vip5.AddCard(2);
        vip5.requiredVipPoint = 2000;
        vip5.AddBenefitDescription(GetGameTextByID(180) + " " + 2000);
        vip5.AddBenefitDescription(GetGameTextByID(179) + " " + 2);
        m_VipPackages.Add(vip5);

        VipPackage vip6 = new VipPackage();
        vip6.id = 6;
        vip6.AddVipItem(Item.GOLD, 50000);
        vip6.AddVipItem(Item.BOOSTER_DOUBLEGOLD, 5);
        vip6.AddCard(6);
        vip6.requiredVipPoint = 5000;
        vip6.AddBenefitDescription(GetGameTextByID(181));
        vip6.AddBenefitDescription(GetGameTextByID(175) + " " + 20);
        m_VipPackages.Add(vip6);

        VipPackage vip7 = new VipPackage();
        vip7.id = 7;
        vip7.AddVipItem(Item.GOLD,150000);
        vip7.AddVipItem(Item.SUPER_BOOM, 10);
        vip7.AddCard(7);
        vip7.requiredVipPoint = 10000;
        vip7.AddBenefitDescription(GetGameTextByID(172) + " 3");
        vip7.AddBenefitDescription(GetGameTextByID(176));
        m_VipPackages.Add(vip7);

        VipPackage vip8 = new VipPackage();
        vip8.id = 8;
        vip8.AddVipItem(Item.GOLD, 200000);
        vip8.AddVipItem(Item.GEM, 5000);
        vip8.AddCard(5);
        vip8.requiredVipPoint = 20000;
        vip8.AddBenefitDescription(GetGameTextByID(173) + " 3");
        vip8.AddBenefitDescription(GetGameTextByID(177));
        m_VipPackages.Add(vip8);

        VipPackage vip9 = new VipPackage();
        vip9.id = 9;
        vip9.AddVipItem(Item.GOLD, 250000);
        vip9.requiredVipPoint = 50000;
        vip9.AddBenefitDescription(GetGameTextByID(178));
        vip9.AddBenefitDescription(GetGameTextByID(179)+" "+ 3);
        m_VipPackages.Add(vip9);

        VipPackage vip10 = new VipPackage();
        vip10.id = 10;
        vip10.AddVipItem(Item.GOLD, 500000);
        vip10.requiredVipPoint = 100000;
        vip10.AddBenefitDescription(GetGameTextByID(182));
        vip10.AddBenefitDescription(GetGameTextByID(183));
        m_VipPackages.Add(vip10);
    }
    #endregion

    #region === Online package 
    /// <summary>
    /// Builds five online rewards in rising requiredTime order, from 600 to 7200. GetOnlinePackages
    /// returns a copy of this list.
    /// </summary>
    private void LoadOnlinePackage()
    {
        m_OnlinePackages.Clear();
        OnlinePackage op1 = new OnlinePackage();
        op1.AddItem(Item.GOLD, 3000);
        op1.requiredTime = 600;
        m_OnlinePackages.Add(op1);

        OnlinePackage op2 = new OnlinePackage();
        op2.AddItem(Item.GOLD, 5000);
        op2.requiredTime = 1200;
        m_OnlinePackages.Add(op2);

        OnlinePackage op3 = new OnlinePackage();
        op3.AddItem(Item.NORMAL_BOX, 1);
        op3.requiredTime = 1800;
        m_OnlinePackages.Add(op3);

        OnlinePackage op4 = new OnlinePackage();
        op4.AddItem(Item.NORMAL_BOX, 2);
        op4.requiredTime = 3600;
        m_OnlinePackages.Add(op4);

        OnlinePackage op5 = new OnlinePackage();
        op5.AddItem(Item.EPIC_BOX, 1);
        op5.requiredTime = 7200;
        m_OnlinePackages.Add(op5);
    }
    #endregion
    #region === Spin Item + Other Package
    /// <summary>
    /// Builds twelve spin entries with ids 1 to 12. Each Setup call takes an id, an item, an amount
    /// and a fourth number that SpinPackage interprets.
    /// </summary>
    public void LoadSpinPackage()
    {
        m_SpinPackages.Clear();
        SpinPackage sp1 = new SpinPackage();
        sp1.Setup(1, Item.BOOSTER_B, 1, 200);
        m_SpinPackages.Add(sp1);

        SpinPackage sp2 = new SpinPackage();
        sp2.Setup(2,Item.NORMAL_BOX, 1,20);
        m_SpinPackages.Add(sp2);

        SpinPackage sp3 = new SpinPackage();
        sp3.Setup(3, Item.GEM, 50, 1);
        m_SpinPackages.Add(sp3);

        SpinPackage sp4 = new SpinPackage();
        sp4.Setup(4, Item.SUPER_SHIELD, 1, 170);
        m_SpinPackages.Add(sp4);

        SpinPackage sp5 = new SpinPackage();
        sp5.Setup(5,Item.BOOSTER_HP, 1, 120);
        m_SpinPackages.Add(sp5);

        SpinPackage sp6 = new SpinPackage();
        sp6.Setup(6, Item.EPIC_BOX, 1, 1);
        m_SpinPackages.Add(sp6);

        SpinPackage sp7 = new SpinPackage();
        sp7.Setup(7, Item.BOOSTER_DOUBLEGOLD, 1, 151);
        m_SpinPackages.Add(sp7);

        SpinPackage sp8 = new SpinPackage();
        sp8.Setup(8,Item.GEM, 200, 1);
        m_SpinPackages.Add(sp8);

        SpinPackage sp9 = new SpinPackage();
        sp9.Setup(9, Item.SUPER_BOOM, 1, 80);
        m_SpinPackages.Add(sp9);

        SpinPackage sp10 = new SpinPackage();
        sp10.Setup(10, Item.BOOSTER_MAGNET, 1, 180);
        m_SpinPackages.Add(sp10);

        SpinPackage sp11 = new SpinPackage();
        sp11.Setup(11, Item.GOLD, 25000, 1);
        m_SpinPackages.Add(sp11);

        SpinPackage sp12 = new SpinPackage();
        sp12.Setup(12, Item.RANDOM_PIECE, 2, 75);
        m_SpinPackages.Add(sp12);
    }
    #endregion

    #region === Box Rewards
    /// <summary>
    /// Builds the normal box table with ids 1 to 21 passed to Setup. The variable names skip brp15,
    /// so from brp16 onwards each variable's number is one above its id.
    /// </summary>
    public void LoadBoxRewardPackages()
    {
        m_NormalBoxRewardPackages.Clear();
        BoxRewardPackage brp1 = new BoxRewardPackage();
        brp1.Setup(1, Item.BOOSTER_B, 1, 130);
        m_NormalBoxRewardPackages.Add(brp1);

        BoxRewardPackage brp2 = new BoxRewardPackage();
        brp2.Setup(2, Item.BOOSTER_DOUBLEGOLD, 1, 110);
        m_NormalBoxRewardPackages.Add(brp2);

        BoxRewardPackage brp3 = new BoxRewardPackage();
        brp3.Setup(3, Item.BOOSTER_MAGNET, 1, 120);
        m_NormalBoxRewardPackages.Add(brp3);

        BoxRewardPackage brp4 = new BoxRewardPackage();
        brp4.Setup(4,Item.BOOSTER_HP, 1, 100);
        m_NormalBoxRewardPackages.Add(brp4);

        BoxRewardPackage brp5 = new BoxRewardPackage();
        brp5.Setup(5, Item.SUPER_SHIELD, 1, 70);
        m_NormalBoxRewardPackages.Add(brp5);

        BoxRewardPackage brp6 = new BoxRewardPackage();
        brp6.Setup(6, Item.SUPER_BOOM, 1, 50);
        m_NormalBoxRewardPackages.Add(brp6);

        BoxRewardPackage brp7 = new BoxRewardPackage();
        brp7.Setup(7, Item.GOLD, GOLD_LIFE_PRICE, 130);
        m_NormalBoxRewardPackages.Add(brp7);

        BoxRewardPackage brp8 = new BoxRewardPackage();
        brp8.Setup(8, Item.GOLD, 2000, 68);
        m_NormalBoxRewardPackages.Add(brp8);

        BoxRewardPackage brp9 = new BoxRewardPackage();
        brp9.Setup(9, Item.GOLD, 5000, 25);
        m_NormalBoxRewardPackages.Add(brp9);

        BoxRewardPackage brp10 = new BoxRewardPackage();
        brp10.Setup(10, Item.GOLD, 10000, 3);
        m_NormalBoxRewardPackages.Add(brp10);

        BoxRewardPackage brp11 = new BoxRewardPackage();
        brp11.Setup(11, Item.GOLD, 25000, 2);
        m_NormalBoxRewardPackages.Add(brp11);

        BoxRewardPackage brp12 = new BoxRewardPackage();
        brp12.Setup(12, Item.GOLD, 50000, 1);
        m_NormalBoxRewardPackages.Add(brp12);


        BoxRewardPackage brp13 = new BoxRewardPackage();
        brp13.Setup(13, Item.GEM, 10, 40);
        m_NormalBoxRewardPackages.Add(brp13);

        BoxRewardPackage brp14 = new BoxRewardPackage();
        brp14.Setup(14, Item.GEM, 20, 20);
        m_NormalBoxRewardPackages.Add(brp14);

        BoxRewardPackage brp16 = new BoxRewardPackage();
        brp16.Setup(15,Item.GEM, 50, 3);
        m_NormalBoxRewardPackages.Add(brp16);

        BoxRewardPackage brp17 = new BoxRewardPackage();
        brp17.Setup(16, Item.GEM, 100, 2);
        m_NormalBoxRewardPackages.Add(brp17);

        BoxRewardPackage brp18 = new BoxRewardPackage();
        brp18.Setup(17, Item.GEM, 200, 1);
        m_NormalBoxRewardPackages.Add(brp18);
        #region
        BoxRewardPackage brp19 = new BoxRewardPackage();
        brp19.Setup(18, Item.MAIN_PIECE, 1, 20);
        m_NormalBoxRewardPackages.Add(brp19);

        BoxRewardPackage brp20 = new BoxRewardPackage();
        brp20.Setup(19, Item.SUB_PIECE, 1, 30);
        m_NormalBoxRewardPackages.Add(brp20);

        BoxRewardPackage brp21 = new BoxRewardPackage();
        brp21.Setup(20, Item.CORE_PIECE, 1, 35);
        m_NormalBoxRewardPackages.Add(brp21);

        BoxRewardPackage brp22 = new BoxRewardPackage();
        brp22.Setup(21, Item.RANDOM_PIECE, 1, 40);
        m_NormalBoxRewardPackages.Add(brp22);
        #endregion
    }

    /// <summary>
    /// Builds the epic box table with the same layout and ids 1 to 23. Here too the variable names
    /// run one ahead of the ids from brp16 onwards.
    /// </summary>
    public void LoadEpicBoxRewards()
    {
        m_EpicBoxRewardPackages.Clear();
        BoxRewardPackage brp1 = new BoxRewardPackage();
        brp1.Setup(1, Item.BOOSTER_B, 3, 60);
        m_EpicBoxRewardPackages.Add(brp1);

        BoxRewardPackage brp2 = new BoxRewardPackage();
        brp2.Setup(2, Item.BOOSTER_DOUBLEGOLD, 3, 40);
        m_EpicBoxRewardPackages.Add(brp2);

        BoxRewardPackage brp3 = new BoxRewardPackage();
        brp3.Setup(3, Item.BOOSTER_MAGNET, 3, 40);
        m_EpicBoxRewardPackages.Add(brp3);

        BoxRewardPackage brp4 = new BoxRewardPackage();
        brp4.Setup(4, Item.BOOSTER_HP, 3, 50);
        m_EpicBoxRewardPackages.Add(brp4);

        BoxRewardPackage brp5 = new BoxRewardPackage();
        brp5.Setup(5, Item.SUPER_SHIELD, 2, 70);
        m_EpicBoxRewardPackages.Add(brp5);

        BoxRewardPackage brp6 = new BoxRewardPackage();
        brp6.Setup(6,Item.SUPER_BOOM, 2, 45);
        m_EpicBoxRewardPackages.Add(brp6);

        BoxRewardPackage brp7 = new BoxRewardPackage();
        brp7.Setup(7, Item.GOLD, 5000, 90);
        m_EpicBoxRewardPackages.Add(brp7);

        BoxRewardPackage brp8 = new BoxRewardPackage();
        brp8.Setup(8, Item.GOLD, 10000, 60);
        m_EpicBoxRewardPackages.Add(brp8);

  
        BoxRewardPackage brp9 = new BoxRewardPackage();
        brp9.Setup(9, Item.GOLD, 25000, 50);
        m_EpicBoxRewardPackages.Add(brp9);

        BoxRewardPackage brp10 = new BoxRewardPackage();
        brp10.Setup(10, Item.GOLD, 50000, 20);
        m_EpicBoxRewardPackages.Add(brp10);

        BoxRewardPackage brp11 = new BoxRewardPackage();
        brp11.Setup(11, Item.GOLD, 100000, 10);
        m_EpicBoxRewardPackages.Add(brp11);

        BoxRewardPackage brp12 = new BoxRewardPackage();
        brp12.Setup(12, Item.GEM, 50, 25);
        m_EpicBoxRewardPackages.Add(brp12);

        BoxRewardPackage brp13 = new BoxRewardPackage();
        brp13.Setup(13, Item.GEM, 75, 10);
        m_EpicBoxRewardPackages.Add(brp13);

        BoxRewardPackage brp14 = new BoxRewardPackage();
        brp14.Setup(14, Item.GEM,100, 5);
        m_EpicBoxRewardPackages.Add(brp14);

        BoxRewardPackage brp16 = new BoxRewardPackage();
        brp16.Setup(15, Item.GEM, 300, 5);
        m_EpicBoxRewardPackages.Add(brp16);

        BoxRewardPackage brp17 = new BoxRewardPackage();
        brp17.Setup(16, Item.MAIN_PIECE, 4, 70);
        m_EpicBoxRewardPackages.Add(brp17);

        BoxRewardPackage brp18 = new BoxRewardPackage();
        brp18.Setup(17, Item.SUB_PIECE, 4, 80);
        m_EpicBoxRewardPackages.Add(brp18);
        BoxRewardPackage brp19 = new BoxRewardPackage();
        brp19.Setup(18, Item.CORE_PIECE, 4, 80);
        m_EpicBoxRewardPackages.Add(brp19);
        BoxRewardPackage brp20 = new BoxRewardPackage();
        brp20.Setup(19, Item.RANDOM_PIECE, 4, 90);
        m_EpicBoxRewardPackages.Add(brp20);
        BoxRewardPackage brp21 = new BoxRewardPackage();
        brp21.Setup(20, Item.SUPER_SHIELD, 2, 20);
        m_EpicBoxRewardPackages.Add(brp21);
        BoxRewardPackage brp22 = new BoxRewardPackage();
        brp22.Setup(21, Item.SUPER_BOOM, 2, 20);
        m_EpicBoxRewardPackages.Add(brp22);
        BoxRewardPackage brp23 = new BoxRewardPackage();
        brp23.Setup(22, Item.NORMAL_BOX, 1, 40);
        m_EpicBoxRewardPackages.Add(brp23);
        BoxRewardPackage brp24 = new BoxRewardPackage();
        brp24.Setup(23, Item.NORMAL_BOX, 2, 20);
        m_EpicBoxRewardPackages.Add(brp24);


    }
    #endregion
    #region === Tips ====
    /// <summary>
    /// Registers eight tip text ids, 279 to 286, which are resolved through game text when shown.
    /// </summary>
    public void LoadTips()
    {
        m_TipKeys.Clear();
        m_TipKeys.Add(279);
        m_TipKeys.Add(280);
        m_TipKeys.Add(281);
        m_TipKeys.Add(282);
        m_TipKeys.Add(283);
        m_TipKeys.Add(284);
        m_TipKeys.Add(285);
        m_TipKeys.Add(286);
    }
    #endregion

    #region === Device Package

    public void LoadDevicePiecePackage()
    {
        m_DevicePiecePackages.Clear();
        DevicePiecePackage dpp1 = new DevicePiecePackage();
    }

    #endregion



    #region === Get Some Function!!!

    /// <summary>
    /// Random.Range with int bounds excludes the upper bound, so every tip id can be picked and
    /// none past the end. An id without text yields an empty string. The list must not be empty, or
    /// the index throws.
    /// </summary>
    public string GetRandomTips()
    {
        int randomTipID = m_TipKeys[UnityEngine.Random.Range(0, m_TipKeys.Count)];
        return GetGameTextByID(randomTipID);
    }

    /// <summary>
    /// Linear search by id that returns null when absent; GetEpicRewardByID below does the same
    /// over the epic table.
    /// </summary>
    public BoxRewardPackage GetNormalRewardByID(int id)
    {
        for(int i = 0, imax = m_NormalBoxRewardPackages.Count; i < imax; i++)
        {
            BoxRewardPackage brp = m_NormalBoxRewardPackages[i];
            if(id == brp.id)
            {
                return brp;
            }
        }
        return null;
    }

    public BoxRewardPackage GetEpicRewardByID(int id)
    {
        for (int i = 0, imax = m_EpicBoxRewardPackages.Count; i < imax; i++)
        {
            BoxRewardPackage brp = m_EpicBoxRewardPackages[i];
            if (id == brp.id)
            {
                return brp;
            }
        }
        return null;
    }

    /// <summary>
    /// Both box prices are constants that do not depend on any loaded table.
    /// </summary>
    public int GetNormalBoxPrice()
    {
        return 5000;
    }

    public int GetEpicBoxPrice()
    {
        return 200;
    }
    #endregion


    #region === Level Conditions
    /// <summary>
    /// Uses the indexer, so a level missing from Data/RequireDevicePower throws
    /// KeyNotFoundException instead of returning null.
    /// </summary>
    public LevelCondition GetLevelCondition(int level)
    {
        return m_LevelConditions[level];
    }
    #endregion
    /// <summary>
    /// Returns a new list, so callers can reorder or remove entries without altering the stored
    /// one.
    /// </summary>
    public List<OnlinePackage> GetOnlinePackages()
    {
        return new List<OnlinePackage>(m_OnlinePackages);
    }

    /// <summary>
    /// Walks all tiers and keeps the id of the last one whose requiredVipPoint is at most vipPoint,
    /// so it depends on tiers being stored in ascending order. With 750 points, tiers 1 to 3
    /// qualify and the result is 3. Below 100 points no tier qualifies and the result is 0.
    /// </summary>
    public int GetVipRank(int vipPoint)
    {
        int rank = 0;
        for(int i = m_VipPackages.Count, j = 0; j < i; j++)
        {
            VipPackage vipP = m_VipPackages[j];
            int requiredPoint =vipP.requiredVipPoint;
            if(vipPoint >= requiredPoint)
            {
                rank = vipP.id;
            }
        }
        return rank;
    }

    /// <summary>
    /// Returns a copy of the spin list; GetNormalBoxRewardPackages and GetEpicBoxRewardPackages
    /// below copy their lists the same way.
    /// </summary>
    public List<SpinPackage> GetSpinePackages()
    {
        return new List<SpinPackage>(m_SpinPackages);
    }

    public List<BoxRewardPackage> GetNormalBoxRewardPackages()
    {
        return new List<BoxRewardPackage>(m_NormalBoxRewardPackages);
    }

    public List<BoxRewardPackage> GetEpicBoxRewardPackages()
    {
        return new List<BoxRewardPackage>(m_EpicBoxRewardPackages);
    }
    
    /// <summary>
    /// Linear search by tier id. Rank 0 from GetVipRank matches no tier and returns null.
    /// </summary>
    public VipPackage GetVipPackageByRank(int vipRank)
    {
        for(int i = m_VipPackages.Count, j = 0; j < i; j++)
        {
            VipPackage vipP = m_VipPackages[j];

            if(vipRank == vipP.id)
            {
                return vipP;
            }
        }
        return null;
    }
    #region === Daily Gift ===
    /// <summary>
    /// Returns the stored list itself, not a copy.
    /// </summary>
    public List<DailyGiftPack> GetDailyGift()
    {
        return m_DailyGiftPacks;
    }

    /// <summary>
    /// Day is one-based, so day 1 reads index 0. A day below 1 or above the 28 loaded packs throws
    /// ArgumentOutOfRangeException.
    /// </summary>
    public DailyGiftPack GetDailyGiftPackByDay(int day)
    {
        return m_DailyGiftPacks[day - 1];
    }
    #endregion
    #region === Get IAP Packs
    /// <summary>
    /// Returns the first catalog entry with this product id, or null. Sale packs are not searched.
    /// </summary>
    public IAPPackage GetIAPPackageByProductID(string productID)
    {
        for (int i = m_IAPPackages.Count, j = 0; j < i; j++)
        {
            IAPPackage pack = m_IAPPackages[j];
            if (pack.productID == productID)
            {

                return pack;
            }
        }
        return null;
    }

    /// <summary>
    /// Searches only the sale list.
    /// </summary>
    public IAPPackage GetSaleIAPPackageByProductID(string productID)
    {
        for (int i = m_IAPPackagesSale.Count, j = 0; j < i; j++)
        {
            IAPPackage pack = m_IAPPackagesSale[j];
            if (pack.productID == productID)
            {
                return pack;
            }
        }
        return null;
    }

    /// <summary>
    /// Searches only the sale list, whose ids overlap with those of full-price packs.
    /// </summary>
    public IAPPackage GetIAPPackageSaleByID(int ID)
    {
        for (int i = m_IAPPackagesSale.Count, j = 0; j < i; j++)
        {
            IAPPackage pack = m_IAPPackagesSale[j];
            if (pack.packID == ID)
            {
                return pack;
            }
        }
        return null;
    }

    /// <summary>
    /// Linear search by id that returns null when no pack matches.
    /// </summary>
    public TradingGoldPack GetTradingGoldPackage(int id)
    {
        for(int i = m_TradingGoldPackages.Count, j = 0; j < i; j++)
        {
            TradingGoldPack tgp = m_TradingGoldPackages[j];
            if(tgp.id == id)
            {
                return tgp;
            }
        }
        return null;
    }

    /// <summary>
    /// Returns the live catalog list, so any change the caller makes affects every lookup here.
    /// </summary>
    public List<IAPPackage> GetIAPList()
    {
        return m_IAPPackages;
    }
    /// <summary>
    /// Searches only the main catalog and returns the first match. Sale packs share ids with
    /// full-price packs, so the list searched decides which pack comes back.
    /// </summary>
    public IAPPackage GetIAPPackByID(int packID)
    {
        for (int i = m_IAPPackages.Count, j = 0; j < i; j++)
        {
            IAPPackage pack = m_IAPPackages[j];
            if (packID == pack.packID)
            {
                return pack;
            }
        }
        return null;
    }

    public List<TradingGoldPack> GetTradingGoldList()
    {
        return m_TradingGoldPackages;
    }
    #endregion
    #region === Get Game Texts !!!
    /// <summary>
    /// Returns an empty string for unknown ids, so callers such as LoadVipPackage can concatenate
    /// the result directly.
    /// </summary>
    public string GetGameTextByID(int id)
    {
        string rs = string.Empty;
        if(m_GameTexts.TryGetValue(id,out rs))
        {
            return rs;
        }
        return string.Empty;
    }
    #endregion
    #region === Get Skill!!
    /// <summary>
    /// Linear search that returns null for unknown ids.
    /// </summary>
    public SkillInfo GetSkillInfo(int id)
    {
        for (int i = m_SkillInfos.Count, j = 0; j < i; j++)
        {
            SkillInfo info = m_SkillInfos[j];
            if (info.id == id)
            {
                return info; 
            }
        }
        return null;
    }

    public List<SkillInfo> GetListSkillInfo()
    {
        return m_SkillInfos;
    }

    /// <summary>
    /// Returns null when the skill has no price row.
    /// </summary>
    public ShopPrice GetSkillPrice (int id)
    {
        ShopPrice info = null;
        if(m_SkillPrices.TryGetValue(id,out info))
        {
            return info;
        }
        return null;
    }
    #endregion

    #region === Get Card!!
    public List<CardInfo> GetCardInfoList()
    {
        return m_CardInfos;
    }

    /// <summary>
    /// Linear search over the cards that returns null when no card matches.
    /// </summary>
    public CardInfo GetCardInfo(int id)
    {
        for (int i = m_CardInfos.Count, j = 0; j < i; j++)
        {
            CardInfo info = m_CardInfos[j];
            if (info.id == id)
            {
                return info;
            }
        }
        return null;
    }

    /// <summary>
    /// Returns null when the card has no price row.
    /// </summary>
    public ShopPrice GetCardPrice(int id)
    {
        ShopPrice info = null;
        if (m_CardPrices.TryGetValue(id, out info))
        {
            return info;
        }
        return null;
    }
    #endregion
    /// <summary>
    /// map is one-based. With m_DecoMapList empty, map 1 or higher returns null, while map 0 or
    /// lower makes the index negative and throws.
    /// </summary>
    public DecoMap GetDecoMap(int map)
    {
        if ((map - 1) < m_DecoMapList.Count)
        {
            return m_DecoMapList[map - 1];
        }
        return null;
    }

 #region === Parse Attribute by ID

    /// <summary>
    /// Picks the list by part type: MAIN uses the weapon table, COREPOWER the Data/Shield table and
    /// SUB the sub part table; any other type returns null. Within the chosen list the first entry
    /// with the id wins, and an unknown id returns null.
    /// </summary>
    public PartInfo GetPartInfo(int id, PartType pt)
    {
        if (pt == PartType.MAIN)
        {
            for (int i = m_MainPartInfoList.Count, j = 0; j < i; j++)
            {
                PartInfo info = m_MainPartInfoList[j];
                if (info.id == id)
                {
                    return info;
                }
            }
            return null;
        }
        else if (pt == PartType.COREPOWER)
        {
            for (int i = m_ShieldPartInfoList.Count, j = 0; j < i; j++)
            {
                PartInfo info = m_ShieldPartInfoList[j];
                if (info.id == id)
                {
                    return info;
                }
            }
            return null;
        }
        else if (pt == PartType.SUB)
        {
            for (int i = m_SubPartInfoList.Count, j = 0; j < i; j++)
            {
                PartInfo info = m_SubPartInfoList[j];
                if (info.id == id)
                {
                    return info;
                }
            }
            return null;
        }
        return null;
    }

    /// <summary>
    /// Has no guard: mainID must be 1 to 3 and level 1 to 5, or the dictionary lookup or list index
    /// throws.
    /// </summary>
    public Vector3 GetShieldPosition(int mainID, int level)
    {
        return m_ShieldPositionMap[mainID][level-1];
    }

    /// <summary>
    /// Any failed lookup, whether an unknown main id or a level outside 1 to 5, is caught and
    /// returns Vector3.zero instead.
    /// </summary>
    public Vector3 GetMainPosition(int mainID, int level)
    {

        try
        {
            return m_MainPositionMap[mainID][level-1];
        }
        catch
        {
            return Vector3.zero;
        }

    }

    /// <summary>
    /// Finds the PowerInfo whose ID equals the level and returns null when the level has no row.
    /// The point formulas dereference the result without a check.
    /// </summary>
    public PowerInfo GetPowerInfo(int pl)
    {
        for (int i = m_PowerInfoList.Count, j = 0; j < i; j++)
        {
            PowerInfo info = m_PowerInfoList[j];
            if (info.ID == pl)
            {
                return info;
            }
        }
        return null;
    }

    /// <summary>
    /// HP grows linearly with the full level: hp 100, increaseHP 20 and level 3 give 160, and level
    /// 0 gives the base hp.
    /// </summary>
    public int GetEnemyHP(CharacterInfo ch, int level)
    {
        return ch.hp + ch.increaseHP * (level);
    }

    /// <summary>
    /// Unknown enemy ids fall back to EnemyType.SMALL.
    /// </summary>
    public EnemyType GetEnemyType(int id)
    {
        for (int i = m_EnemyInfoList.Count, j = 0; j < i; j++)
        {
            CharacterInfo info = m_EnemyInfoList[j];
            if (info.id == id)
            {
                return (EnemyType)info.characterType;
            }
        }
        return EnemyType.SMALL;
    }

    public int GetDamage(PartInfo pi, int level)
    {
        // Base damage plus growth for each level above 1. At level 1 this is the base damage.
        return pi.damage + (int)(pi.increaseDamage * (level - 1));
    }
    

    #endregion


    #region === Get Charater And Companion and Enemy Info

    /// <summary>
    /// Returns the live list, not a copy.
    /// </summary>
    public List<CharacterInfo> GetFighterInfos()
    {
        return m_FighterInfoList;
    }

    /// <summary>
    /// Returns the first fighter with this id, or null. GetMachineTitle and the attack formulas
    /// dereference the result without checking.
    /// </summary>
    public CharacterInfo GetFighterInfo(int id)
    {
        for (int i = 0, imax = m_FighterInfoList.Count; i < imax; i++)
        {
            if (m_FighterInfoList[i].id == id)
            {
                return m_FighterInfoList[i];
            }
        }
        return null;
    }

    public List<CharacterInfo> GetSubFighterInfos()
    {
        return m_SubFighterInfoList;
    }

    /// <summary>
    /// Same search over sub ships, likewise dereferenced without a check by its callers in this
    /// class.
    /// </summary>
    public CharacterInfo GetSubFighter(int id)
    {
        for (int i = 0, imax = m_SubFighterInfoList.Count; i < imax; i++)
        {
            if (m_SubFighterInfoList[i].id == id)
            {
                return m_SubFighterInfoList[i];
            }
        }
        return null;
    }

    /// <summary>
    /// Same search over enemies.
    /// </summary>
    public CharacterInfo GetEnemyInfo(int id)
    {
        for (int i = 0, imax = m_EnemyInfoList.Count; i < imax; i++)
        {
            if (m_EnemyInfoList[i].id == id)
            {
                return m_EnemyInfoList[i];
            }
        }
        return null;
    }
    #endregion

    /// <summary>
    /// Returns a scale factor per size; any size outside the three named ones gets 0.6.
    /// </summary>
    public static float GetSize(CharacterSize cs)
    {
        switch (cs)
        {
            case CharacterSize.SMALL:
                return 0.3f;
            case CharacterSize.MEDIUM:
                return 0.5f;
            case CharacterSize.LARGE:
                return 0.7f;
        }
        return 0.6f;
    }
    /// <summary>
    /// Only exact upper-case S, M and L are recognized. Any other text, including lower case,
    /// becomes SMALL.
    /// </summary>
    public static CharacterSize GetSizeType(string s)
    {
        switch (s)
        {
            case "S":
                return CharacterSize.SMALL;
            case "M":
                return CharacterSize.MEDIUM;
            case "L":
                return CharacterSize.LARGE;
        }
        return CharacterSize.SMALL;
    }

    /// <summary>
    /// Maps the source of a package to a currency channel. ONLINE and any unlisted source both give
    /// NONE.
    /// </summary>
    public static CURRENCY_CHANNEL GetCurrencyChannelFromPackageSource (PACK_SOURCE ps)
    {
        switch (ps)
        {
            case PACK_SOURCE.BOX:
                return CURRENCY_CHANNEL.BOX;
            case PACK_SOURCE.DAILY_MISSION:
                return CURRENCY_CHANNEL.DAILY_MISSION;
            case PACK_SOURCE.IAP_PACKAGE:
                return CURRENCY_CHANNEL.IAP;
            case PACK_SOURCE.ONLINE:
                return CURRENCY_CHANNEL.NONE;
            case PACK_SOURCE.SPIN:
                return CURRENCY_CHANNEL.SPIN;
            case PACK_SOURCE.VIP:
                return CURRENCY_CHANNEL.VIP;
        }
        return CURRENCY_CHANNEL.NONE;
    }

    /// <summary>
    /// Returns the upgrade consume channel for each part type, and NONE for any other type.
    /// </summary>
    public static CONSUME_CHANNEL GetConsumeChannelFromShopItem( PartType type)
    {
        switch (type)
        {
            case PartType.MAIN:
                return CONSUME_CHANNEL.UPGRADE_MAINSHIP;
            case PartType.SUB:
                return CONSUME_CHANNEL.UPGRADE_SUBSHIP;
            case PartType.COREPOWER:
                return CONSUME_CHANNEL.UPGRADE_COREPOWER;
        }
        return CONSUME_CHANNEL.NONE;
    }
    /// <summary>
    /// Levels above the list size reuse the last color, so level 7 reads index 4. Level 0 or lower
    /// gives a negative index and throws.
    /// </summary>
    public Color GetBullet12MainColor(int level)
    {
        int cl = level - 1;
        if (cl >= m_Bullet12MainColors.Count)
        {
            cl = m_Bullet12MainColors.Count - 1;
        }
        return m_Bullet12MainColors[cl];
    }

    /// <summary>
    /// Does not clamp, so level must be between 1 and 5.
    /// </summary>
    public Color GetBullet12OuterColor(int level)
    {
        return m_Bullet12OuterColors[level - 1]; ;
    }

    /// <summary>
    /// Casts the enum to an index into the six explosion colors, so its values must lie between 0
    /// and 5.
    /// </summary>
    public Color GetExplosionColor(BulletExplosionColor c)
    {
        return m_ExplosionColor[(int)c];
    }

    /// <summary>
    /// Player ids 1 to 5 each get their own color type; any other id gets NORMAL.
    /// </summary>
    public BulletExplosionColor GetPlayerExplosionColorType(int id)
    {
        switch (id)
        {
            case 1: return BulletExplosionColor.BLUE;
            case 2: return BulletExplosionColor.YELLOW;
            case 3: return BulletExplosionColor.GREEN;
            case 4: return BulletExplosionColor.PURPLE;
            case 5: return BulletExplosionColor.PINK;
        }
        return BulletExplosionColor.NORMAL;
    }

    /// <summary>
    /// Milestones 0 to 5 each have a color. Any other milestone keeps the initial value, which
    /// equals milestone 1's color.
    /// </summary>
    public Color GetBulletColor(int milestone)
    {
        Color typpe = Utilss.GetColor(0, 234, 255);

        switch (milestone)
        {
            case 0:
                typpe = Utilss.GetColor(255, 142, 0);
                break;
            case 1:
                typpe = Utilss.GetColor(0, 234, 255);
                break;
            case 2:
                typpe = Utilss.GetColor(250, 247, 91);
                break;
            case 3:
                typpe = Utilss.GetColor(101,247,97);
                break;
            case 4:
                typpe = Utilss.GetColor(167, 87, 247);
                break;
            case 5:
                typpe = Utilss.GetColor(244,89,238);
                break;
        }
        return typpe;
    }

    /// <summary>
    /// One-based: valid ids are 1 to 3.
    /// </summary>
    public Color GetAuraItemColor(int id)
    {
        return m_AuraItemColor[id - 1];
    }

    /// <summary>
    /// Zero-based: valid ids are 0 to 2.
    /// </summary>
    public Color GetShieldAuraColor(int id)
    {
        return m_ShieldAura[id];
    }


    #region ===== SHOP PRICE ==============

    /// <summary>
    /// Looks up the level's price row in the table for the part type and reads slot _id - 1, so
    /// part id 1 reads the first slot. A level without a row throws KeyNotFoundException, and so
    /// does an id outside the row's range. Any other part type returns 0.
    /// </summary>
    public int GetShopPrice(int _id, int _level, PartType pt)
    {
        int rs = 0;
        switch (pt)
        {
            case PartType.MAIN:
                rs = m_ShopMainShipPrices[_level].m_Price[_id - 1];
                break;
            case PartType.SUB:
                rs = m_ShopSubShipPrices[_level].m_Price[_id - 1];
                break;
            case PartType.COREPOWER:
                rs = m_ShopCorPowerPrices[_level].m_Price[_id - 1];
                break;
        }
        return rs;
    }

    /// <summary>
    /// Integer division by 75, rounded down but never below 1: 1000 gold gives 13 diamonds, and 50
    /// gold gives 1.
    /// </summary>
    public int ConvertGoldToDiamond(int gold)
    {
        int rs = gold/75;
        if(rs < 1)
        {
            rs = 1;
        }
        return rs;
    }
    /// <summary>
    /// Same as ConvertGoldToDiamond but divides by 50: 1000 gold gives 20.
    /// </summary>
    public int ConvertGoldToDiamondSpecial(int gold)
    {
        int rs = gold / 50;
        if (rs < 1)
        {
            rs = 1;
        }
        return rs;
    }
    /// <summary>
    /// Rolls a random coin count by enemy size. Both bounds are inclusive because max + 1 is passed
    /// to the int Random.Range: SMALL always gives 1, MEDIUM 3 to 5, LARGE 6 to 10, and other sizes
    /// 2 to 4. If Utilss.GetTotalZero(gold) returns 3 or more, the count is multiplied by that
    /// value minus 1. With 4, a LARGE roll of 7 becomes 21.
    /// </summary>
    public int GetGoldPiece(int gold, CharacterSize cz)
    {
        int zeroNumber = Utilss.GetTotalZero(gold);
        int rs = 2;
        int min = 2;
        int max = 4;
        switch(cz)
        {
            case CharacterSize.SMALL:
                min = 1; max = 1;
                break;
            case CharacterSize.MEDIUM:
                min = 3; max = 5;
                break;
            case CharacterSize.LARGE:
                min = 6; max = 10;
                break;
        }
        rs = UnityEngine.Random.Range(min,max+1);
        if (zeroNumber >= 3) 
        {
            rs *=  (zeroNumber-1);
        }
        return rs;
    }

    /// <summary>
    /// Clamps currentBooster - 1 into the range 0 to 5 and returns it as text: 0 gives "0", 3 gives
    /// "2", and 9 gives "5".
    /// </summary>
    public string GetExtensionByBooster(int currentBooster)
    {
        int ext = currentBooster - 1;
        if (ext < 0)
        {
            ext = 0;
        }
        if(ext > 5)
        {
            ext = 5;
        }
        
        return ext+"";
    }

    /// <summary>
    /// Level 40 and above gives 4 stars; only this check is inclusive. Then 31 to 39 give 3, 21 to
    /// 30 give 2, 11 to 20 give 1, and 10 or below gives 0. GetFreshMachinePart sets maxLevel 40,
    /// so a part at its cap shows 4 stars.
    /// </summary>
    public int GetStarByLevel(int level)
    {
        if (level >= 40)
        {
            return 4;
        }
        else if (level > 30)
        {
            return 3;
        }
        else if (level > 20)
        {
            return 2;
        }
        else if (level > 10)
        {
            return 1;
        }
        return 0;
    }
    #endregion

    /// <summary>
    /// Uses the indexer, so a type not registered in LoadPreBoosterPackage throws.
    /// </summary>
    public PreBoosterPackageInfo GetPreBoosterPackagedInfo(PreBoosterType pbt)
    {
        return m_PreBoosterPackageInfos[pbt];
    }

    public PreBoosterPackageInfo GetSuperPreBoosterPackageInfo(SuperPreBoosterType pbt)
    {
        return m_SuperPreBoosterPackageInfos[pbt];
    }
    #region === Boost Price
    /// <summary>
    /// 1000 gold per life, so 3 lives cost 3000.
    /// </summary>
    public int GetGoldLifePrice(int lifes)
    {
        return GOLD_LIFE_PRICE * lifes;
    }

    /// <summary>
    /// 7 gems per life, so 3 lives cost 21.
    /// </summary>
    public int GetGemLifePrice(int lifes)
    {
        return GEM_LIFE_PRICE * lifes;
    }
    #endregion

    #region === Free Re Select
    /// <summary>
    /// Starts at 1000 gold and adds 500 for every full 5 levels passed in the profile. With 12
    /// levels passed, 12 / 5 = 2, so the price is 2000.
    /// </summary>
    public int GetReplacePlanePrice()
    {
        int baseP = GOLD_LIFE_PRICE;
        int level = ProfileManager.Instance.GetMyProfile().GetLevelPass();

        int lv = level/5;
        baseP = baseP + (lv*500);
        return baseP;
    }

    /// <summary>
    /// Uses the first reward row whose id equals the level and asks it for the amount for this
    /// mission target and mode. A level with no row gives 0.
    /// </summary>
    public int GetMissionReward(int level, GameMode gm, MissionTargetID mt)
    {
        MissionReward mr = null;
        for(int i = m_MissionRewards.Count, j = 0; j < i; j++)
        {
            MissionReward mm = m_MissionRewards[j];
            if(mm.id == level)
            {
                mr = mm;
                break;
            }
        }
        if(mr != null)
        {
            return mr.GetReward(mt,gm);
        }
        return 0;
    }

    #endregion
    #region ++++++ Item Color ++++++++++++
    /// <summary>
    /// Items without a configured color get white.
    /// </summary>
    public Color GetItemColor(Item it)
    {
        if(m_ItemColors.ContainsKey(it))
        {
            return m_ItemColors[it];
        }
        return Color.white;
    }

    public List<IAPPackage> GetStarterPackages()
    {
        return new List<IAPPackage>(m_StarterPackages);
    }

    #endregion

    #region === Gold Booster 
    /// <summary>
    /// Returns 0 for levels without a price row.
    /// </summary>
    public int GetBetPrice(int level)
    {
        if(m_BetGoldPrices.ContainsKey(level))
        {
            return m_BetGoldPrices[level];
        }
        return 0;
    }
    #endregion

    #region === Function For Endless Mission

    /// <summary>
    /// Sums the per-level targets for levels 0 to level - 1. Level 3 gives 0 + 20 + 30 = 50, and
    /// level 0 gives 0.
    /// </summary>
    public int GetNextTargetEndlessMission(int level)
    {
        int rs = 0;
        for (int i = 0; i < level; i++)
        {
            rs += GetNextTargetEndlessMission2(i);
        }
        return rs;
    }
    /// <summary>
    /// Level 0 gives 0. Otherwise the result starts at 20 and adds i * step for i from 0 to level -
    /// 1. The step starts at 10 and grows by 10 after every tenth iteration. Level 1 gives 20,
    /// level 2 gives 30, level 3 gives 50 and level 10 gives 470. Level 11 gives 470 + 10 * 20 =
    /// 670.
    /// </summary>
    public int GetNextTargetEndlessMission2 (int level)
    {
        if(level == 0)
        {
            return 0;
        }
        int init = 20;
        int nextMi = 10;
        int adding = 10;
        int index = 0;

        int rs = init;
        for (int i = 0; i < level; i++)
        {
            // index counts iterations, so the step grows right after i = 9, 19, 29 and so on.
            rs += i * nextMi;
            index++;
            if(index == 10)
            {
                index = 0;
                nextMi += adding;
            }
        }
      
        return rs;
    }

    /// <summary>
    /// Ten times the target of this single level, so level 2 gives 30 * 10 = 300.
    /// </summary>
    public int GetEndlessMissionReward(int level)
    {
        int next = GetNextTargetEndlessMission2(level);
        return next * 10;
    }
    #endregion

    #region === Target Points =====
    /// <summary>
    /// Derives a main ship's attack rating from its first weapon. Damage at this level is damage +
    /// level * increaseDamage, and the shot interval is attackSpeed - level * increaseAttackSpeed.
    /// Example: damage 10, growth 2, attack speed 0.5, growth 0.02 and level 5 give damage 20,
    /// interval 0.4 and rateTime 2.5 * 20 / 100 = 0.5. The ship, its first weapon, the power row
    /// for the level and rank configs 1 to rank must all exist, or a lookup throws.
    /// </summary>
    public int GetAttackMainShipPoint(int id, int level , int rank)
    {
        if (level == 0)
        {
            return 0;
        }
        CharacterInfo ch = GetFighterInfo(id);

        float powerRate = ch.powerRate;

        PartInfo partInfo = GameManager.Instance.GetGameData().GetPartInfo(ch.weapons[0], PartType.MAIN);


        // Damage grows with the full level here, one step more than GetDamage gives for the same
        // level.
        float dame = partInfo.damage + level* partInfo.increaseDamage;
        float timeBetweenAs = partInfo.attackSpeed - (level * partInfo.increaseAttackSpeed);
        float rateTime = (1 / timeBetweenAs) * dame  / 100;

        // The base figure is the MainDamage of the power row whose ID equals the level.
        int powerLevel = GetPowerInfo(level).MainDamage;

         // Cards with id 5 add their summed values as a percentage bonus.
         List<Card> cards = ProfileManager.Instance.GetMyProfile().GetCardByID(5);

        float totalCardEffect = 0;
        for (int i = 0, im = cards.Count; i < im; i++)
        {
            Card c = cards[i];
            totalCardEffect += c.GetValue();
        }

        // The rank bonus is the sum of changedValue over rank configs 1 to rank, so rank must be
        // at most 3.
        float rankValue = 0;
        for(int i = 1; i <= rank; i++)
        {
            rankValue += GetRankChangedValue(i);
        }

        // Applies the steps in order, truncating to int after each. 1000 with a 10 percent card
        // bonus becomes 1100. Times rateTime 0.5 gives 550. Times powerRate 1.2 and (100 + a rank
        // bonus of 40) / 100 gives 924.
        powerLevel += (int)(powerLevel * totalCardEffect / 100);

        powerLevel = (int)(powerLevel * rateTime);
        powerLevel = (int)(powerLevel * powerRate * (100 +rankValue) /100) ;

        return powerLevel;
    }

    /// <summary>
    /// Same derivation as GetAttackMainShipPoint for a sub ship, with three differences. The base
    /// is four times the level's SubDamage, the card bonus comes from cards with id 6, and the
    /// ship's first weapon is still looked up among the main weapon parts.
    /// </summary>
    public int GetAttackSubShipPoint(int id, int level, int rank)
    {
        if( level == 0)
        {
            return 0;
        }
        CharacterInfo ch = GetSubFighter(id);

        float powerRate = ch.powerRate;

        PartInfo partInfo = GameManager.Instance.GetGameData().GetPartInfo(ch.weapons[0], PartType.MAIN);

        float dame = partInfo.damage + level * partInfo.increaseDamage;
        float timeBetweenAs = partInfo.attackSpeed - (level * partInfo.increaseAttackSpeed);
        float rateTime = (1 / timeBetweenAs) * dame /100;

        int powerLevel = GetPowerInfo(level).SubDamage;
        powerLevel *= 4;

        List<Card> cards = ProfileManager.Instance.GetMyProfile().GetCardByID(6);

        float totalCardEffect = 0;
        for (int i = 0, im = cards.Count; i < im; i++)
        {
            Card c = cards[i];
           
            totalCardEffect += c.GetValue();
        }
        float rankValue = 0;
        for (int i = 1; i <= rank; i++)
        {
            rankValue += GetRankChangedValue(i);
        }

        powerLevel += (int)(powerLevel * totalCardEffect / 100);

        powerLevel = (int)(powerLevel * rateTime);
        powerLevel = (int)(powerLevel * powerRate * (100 + rankValue) / 100);

        return powerLevel;
    }

    /// <summary>
    /// Core power rating: the HP of the level's power row, scaled by the part's powerRate and the
    /// summed rank bonus; no card bonus or weapon rate applies. Example: HP 200, powerRate 1.5 and
    /// a rank bonus of 40 give (int)(200 * 1.5 * 140 / 100) = 420.
    /// </summary>
    public int GetPowerCorePoint(int id, int level, int rank)
    {
        if (level == 0)
        {
            return 0;
        }
        PartInfo partInfo = GetPartInfo(id, PartType.COREPOWER);

        float powerRate = partInfo.powerRate;


        int powerLevel = GetPowerInfo(level).HP;

        float rankValue = 0;
        for (int i = 1; i <= rank; i++)
        {
            rankValue += GetRankChangedValue(i);
        }
        powerLevel = (int)(powerLevel * powerRate * (100 + rankValue) / 100);

        return powerLevel;
    }
    #endregion
     

    /// <summary>
    /// 24 hours expressed in seconds, which is 86400.
    /// </summary>
    public  double GetSaleExpiredTime()
    {
        return 24*3600;
    }
    public  PetInfo GetPetInfoByID(int id)
    {
        if(m_PetInfos.ContainsKey(id))
        {
            return m_PetInfos[id];
        }
        return null;
    }

    /// <summary>
    /// Creates a new part at level 1 of 40, rank 1 and no pieces; rank 1 is the lowest rank config.
    /// </summary>
    public MachinePart GetFreshMachinePart(int id, PartType pt)
    {
        MachinePart mp = new MachinePart();
        mp.id = id;
        mp.level = 1;
        mp.maxLevel = 40;
        mp.partType = pt;
        mp.rank = 1;
        mp.piece = 0;
        return mp;
    }
    /// <summary>
    /// Uses the indexer, so rank ids other than 1 to 3 throw KeyNotFoundException.
    /// </summary>
    public MachineRankConfig GetMachineRankConfig(int rankID)
    {
        return m_MachineRankConfigs[rankID];
    }

    /// <summary>
    /// Rank 2 gives "b"; rank 1 and every other rank give "a".
    /// </summary>
    public string GetSpineNameByRank(int rank)
    {
        string spine = "a";
        switch(rank)
        {
            case 1:
                return spine = "a";
            case 2:
                return spine = "b";
        }
        return spine;
    }

    /// <summary>
    /// Returns the pieces needed to reach nextRank, read from the rank config; nextRank must be
    /// between 1 and 3.
    /// </summary>
    public int GetTargetPieceToRank(int nextRank)
    {
        return m_MachineRankConfigs[nextRank].targetPiece;
    }

    public string GetRankTiltle(int rankID)
    {
        return GetMachineRankConfig(rankID).name;
    }

    public int GetRankChangedValue(int rankID)
    {
        return GetMachineRankConfig(rankID).changedValue;
    }

    #region === Device Pack

    /// <summary>
    /// Returns the piece price from the unlock row with this id, or 5000 when no row matches, which
    /// includes rows dropped during loading. The sub and core versions below work the same way on
    /// their own tables.
    /// </summary>
    public int GetMainShipPiecePriceByID(int id)
    {
        for(int i= 0; i < m_UnlockMainCondition.Count; i++)
        {
            UnlockCondition con = m_UnlockMainCondition[i];
            if(con.id == id)
            {
                return con.piecePrice;
            }
        }
        return 5000;
    }
    public int GetSubShipPiecePriceByID(int id)
    {
        for (int i = 0; i < m_UnlockSubCondition.Count; i++)
        {
            UnlockCondition con = m_UnlockSubCondition[i];
            if (con.id == id)
            {
                return con.piecePrice;
            }
        }
        return 5000;
    }
    public int GetCorePowerPiecePriceByID(int id)
    {
        for (int i = 0; i < m_UnlockCorePowerCondition.Count; i++)
        {
            UnlockCondition con = m_UnlockCorePowerCondition[i];
            if (con.id == id)
            {
                return con.piecePrice;
            }
        }
        return 5000;
    }

    /// <summary>
    /// Creates a random offer for a main ship: a ship id from GameManager, a piece count from
    /// GetMinMaxPieceByID, and gold or gem pricing chosen at random. The int Random.Range excludes
    /// its upper bound, so ids 1 and 2 get 4 or 5 pieces and ids 3 to 5 get 3 to 5. Price is
    /// per-piece price times pieces: at 5000 gold per piece, 4 pieces cost 20000 gold. In gems,
    /// 5000 / 150 = 33, rounded down to 30, times 4 gives 120.
    /// </summary>
    public DevicePiecePackage CreateNewMainDevicePack()
    {
        int id = GameManager.Instance.GetRandomMainShipID();
        int[] mima = GetMinMaxPieceByID(id);
        int piece = UnityEngine.Random.Range(mima[0], mima[1]);
        
        int priceOf1Piece = GameManager.Instance.GetGameData().GetMainShipPiecePriceByID(id);
        // Range(0, 2) yields 0 or 1, which is cast to CURRENCY_UNIT, so only the two enum values
        // numbered 0 and 1 can come out.
        CURRENCY_UNIT unit = (CURRENCY_UNIT)(UnityEngine.Random.Range(0, 2));
        if(unit == CURRENCY_UNIT.GEM)
        {
            priceOf1Piece = ConvertGoldPriceToGemPrice(priceOf1Piece);
        }
        int finalPrice = priceOf1Piece * piece;

        DevicePiecePackage dpp = new DevicePiecePackage();
        dpp.init(id, piece, finalPrice, PartType.MAIN, unit);
        return dpp;
    }

    /// <summary>
    /// Sub ship version of CreateNewMainDevicePack, priced from the sub unlock table.
    /// </summary>
    public DevicePiecePackage CreateNewSubDevivePack()
    {
        int id = GameManager.Instance.GetRandomSubShipID();
        int[] mima = GetMinMaxPieceByID(id);
        int piece = UnityEngine.Random.Range(mima[0], mima[1]);

        int priceOf1Piece = GameManager.Instance.GetGameData().GetSubShipPiecePriceByID(id);
        CURRENCY_UNIT unit = (CURRENCY_UNIT)(UnityEngine.Random.Range(0, 2));
        if (unit == CURRENCY_UNIT.GEM)
        {
            priceOf1Piece = ConvertGoldPriceToGemPrice(priceOf1Piece);
        }
        int finalPrice = priceOf1Piece * piece;

        DevicePiecePackage dpp = new DevicePiecePackage();
        dpp.init(id, piece, finalPrice, PartType.SUB, unit);
        return dpp;
    }

    /// <summary>
    /// Core power version of CreateNewMainDevicePack, priced from the core power unlock table.
    /// </summary>
    public DevicePiecePackage CreateNewCoreDevivePack()
    {
        int id = GameManager.Instance.GetRandomCorePowerID();
        int[] mima = GetMinMaxPieceByID(id);
        int piece = UnityEngine.Random.Range(mima[0], mima[1]);

        int priceOf1Piece = GameManager.Instance.GetGameData().GetCorePowerPiecePriceByID(id);
        CURRENCY_UNIT unit = (CURRENCY_UNIT)(UnityEngine.Random.Range(0, 2));
        if (unit == CURRENCY_UNIT.GEM)
        {
            priceOf1Piece = ConvertGoldPriceToGemPrice(priceOf1Piece);
        }
        int finalPrice = priceOf1Piece * piece;

        DevicePiecePackage dpp = new DevicePiecePackage();
        dpp.init(id, piece, finalPrice, PartType.COREPOWER, unit);
        return dpp;
    }

    /// <summary>
    /// Returns piece bounds per id; the upper bound is exclusive once passed to Random.Range. Ids
    /// outside 1 to 5 keep [0, 0], so the offer gets 0 pieces and a price of 0.
    /// </summary>
    public int[] GetMinMaxPieceByID(int id)
    {
        int[] mima = new int[2];
        switch (id)
        {
            case 1:
                mima[0] = 4;
                mima[1] = 6;
                break;
            case 2:
                mima[0] = 4;
                mima[1] = 6;
                break;
            case 3:
                mima[0] = 3;
                mima[1] = 6;
                break;
            case 4:
                mima[0] = 3;
                mima[1] = 6;
                break;
            case 5:
                mima[0] = 3;
                mima[1] = 6;
                break;
        }
        return mima;
    }

    /// <summary>
    /// Divides by 150 and rounds down to a multiple of 5. 5000 gives 33 and then 30; any amount
    /// below 750 gives 0.
    /// </summary>
    public int ConvertGoldPriceToGemPrice(int amount)
    {
        int rs = amount / 150;
        rs = (rs / 5) * 5;
        return rs;
    }
    #endregion

    /// <summary>
    /// Clamps the level into the range 10 to 50 and uses it as the price: level 5 costs 10, level
    /// 30 costs 30, and level 70 costs 50.
    /// </summary>
    public int GetSkipQuestPrice(int level)
    {
        if(level < 10)
        {
            return 10;
        }
        if(level > 50)
        {
            return 50;
        }
        return level;
    }

}
