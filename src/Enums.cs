// The game's rule enums. Where the code casts ints to an enum or indexes lists by it, the
// order below is the one those uses rely on (see the comments beside each).

// Slots 0, 1, 2 of PlayerProfile.m_CurrentUsingParts are main, sub, core. A dropped ship part
// (SHIP) is a main ship.
public enum PartType
{
    MAIN = 0,
    SUB = 1,
    COREPOWER = 2,
    NONE = 3,
    SHIP = MAIN
}

// Machine engagement buckets in PlayerProfile: 0 main, 1 sub, 2 core.
public enum SubMachine
{
    MAIN = 0,
    SUB = 1,
    CORE = 2
}

public enum Item
{
    GOLD,
    GEM,
    STAR,
    COIN,
    NORMAL_BOX,
    EPIC_BOX,
    SPIN_TICKET,
    REMOVE_ADS,
    FREE_RESELECT,
    PERMANENT_RESELECT,
    PERMANENT_DOUBLE_GOLD,
    BOOSTER_B,
    BOOSTER_DOUBLEGOLD,
    BOOSTER_MAGNET,
    BOOSTER_HP,
    ALL_BOOSTER,
    SUPER_SHIELD,
    SUPER_BOOM,
    CARD,
    RANDOM_CARD,
    MAIN_PART,
    SUB_PART,
    CORE_PART,
    MAIN_PIECE,
    SUB_PIECE,
    CORE_PIECE,
    RANDOM_PIECE
}

public enum ItemType
{
    MISC,
    POWER_BOOSTER,
    FIGHER_PART,
    RECOVERY,
    REWARD_BOSS_MODE_2
}

// Scores, stars and mission rewards are indexed by (int)GameMode: 0 normal, 1 hard, 2 crazy.
// Normal is the easiest mode, so EASY names the same value.
public enum GameMode
{
    NORMAL = 0,
    HARD = 1,
    CRAZY = 2,
    GM_EVENT_ENDLESS = 3,
    EASY = NORMAL
}

// The profile keeps the selected play mode in a field that is not saved, so a fresh start is
// PM_CAMPAIGN (0). Story and offline campaign are the campaign.
public enum PlayMode
{
    PM_CAMPAIGN = 0,
    PM_ENDLESS = 1,
    PM_ENDLESS_EDITOR = 2,
    PM_PVP = 3,
    PM_BOSS_EVENT = 4,
    PM_TRIAL = 5,
    PM_EVENT = 6,
    PM_STORY = PM_CAMPAIGN,
    PM_OFFLINECAMPAIGN = PM_CAMPAIGN
}

// EndlessConfig scores (int)mode + 1.
public enum DifficultMode
{
    NORMAL = 0,
    HARD = 1,
    CRAZY = 2
}

// PvP configs read "mode,amount": 0 is a diamond (gem) bet, 1 a gold bet, 2 an inactive slot.
public enum BettingMode
{
    DIAMOND = 0,
    GOLD = 1,
    GEM = DIAMOND
}

// Pre-boosters are stored by index in the profile: 0 B, 1 double coin, 2 magnet, 3 max HP.
public enum PreBoosterType
{
    B_BOOSTER = 0,
    DOUBLE_COIN = 1,
    MAGNET = 2,
    MAX_HP = 3
}

// Super boosters are stored by index in the profile: 0 shield, 1 boom.
public enum SuperPreBoosterType
{
    SUPER_SHIELD = 0,
    SUPER_BOOM = 1
}

public enum LANGUAGE_ID
{
    EN
}

public enum TRIAL_TYPE
{
    NONE,
    MAIN_SHIP,
    SUB_SHIP,
    CORE_POWER
}

// Random.Range(0, 2) picks gold or gem for device piece packs; skill and card tables default to 2.
public enum CURRENCY_UNIT
{
    GOLD = 0,
    GEM = 1,
    BOTH = 2
}

public enum CURRENCY_CHANNEL
{
    NONE,
    IAP,
    BOX,
    SPIN,
    VIP,
    ONLINE,
    PVP,
    DAILY_MISSION,
    WATCH_VIDEO
}

public enum CONSUME_CHANNEL
{
    NONE,
    ASK_LIFE,
    ASK_RESELECT,
    BUY_PIECE,
    FINISH_QUEST,
    SPIN_BOX,
    TRADING_GOLD,
    UPGRADE_MAINSHIP,
    UPGRADE_SUBSHIP,
    UPGRADE_COREPOWER,
    UPGRADE_SKILL
}

public enum PACK_SOURCE
{
    IAP_PACKAGE,
    BOX,
    SPIN,
    VIP,
    ONLINE,
    DAILY_MISSION,
    MAIN_QUEST
}

public enum IAP_TYPE
{
    NORMAL,
    SALE_OFF,
    STARTER_PACK,
    SUBCRIPTION
}

public enum SALE_TYPE
{
    NONE,
    SALE
}

public enum VideoRewardType
{
    ASK_LIFE,
    RESELECT,
    BOX,
    SPIN,
    GET_GEM
}

public enum SUBSCRIPTION_TYPE
{
    PREMIUM_10_DAYS,
    PREMIUM_30_DAYS
}

public enum DailyGiftType
{
    GOLD,
    GEM,
    OTHER,
    OTHER2
}

// Enemy.json's EnemyType column is cast to this. Plain enemies are small ones.
public enum EnemyType
{
    SMALL = 0,
    MEDIUM = 1,
    BOSS = 2,
    TOWER = 3,
    METEORITE = 4,
    NORMAL = SMALL
}

// HpBarManager grows the bar by (int)size.
public enum CharacterSize
{
    SMALL = 0,
    MEDIUM = 1,
    LARGE = 2
}

public enum MissionTargetID
{
    PASSED_LEVEL,
    DESTROY_ALL,
    UNDAMAGED,
    DESTROY_ENEMY,
    DESTROY_BOSS,
    DESTROY_SMALL,
    DESTROY_MEDIUM,
    DESTROY_TOWER,
    DESTROY_ENDLESSMODE_ENEMY,
    TOTAL_DESTROYED,
    USE_BOOSTER,
    USE_SUPERBOOSTER,
    UPGRADE_MAINSHIP,
    UPGRADE_SUBSHIP,
    UPGRADE_COREPOWER,
    UNLOCKED_SKILL,
    UNLOCKED_CARD,
    COLLECTED_STAR,
    PLAY_TIME,
    WON_PVP
}

// Quest ids as the quest managers switch on them (1..15).
public enum QuestID
{
    DESTROY_ENEMY = 1,
    DESTROY_BOSS = 2,
    WIN_LEVEL = 3,
    USE_BOOSTER = 4,
    USE_SUPER_BOOSTER = 5,
    PLAY_ENDLESS_MODE = 6,
    DESTROY_ENEMY_ENDLESS_MODE = 7,
    UPGRADE_MAIN_SHIP = 8,
    UPGRADE_TINY_SHIP = 9,
    UPGRADE_POWER_CORE = 10,
    DESTROY_MEDIUM_ENEMY = 11,
    DESTROY_SMALL_ENEMY = 12,
    PASS_ONE_LEVEL = 13,
    PVP_PLAY_TIME = 14,
    DESTROY_TOWER_ENEMY = 15
}

public enum BuffTypeID
{
    NONE,
    HP,
    DAMAGE,
    SPEED,
    REGEN,
    TAKE_DAMAGE,
    BLOCK_CHANCE,
    EXHAUSTED,
    SLOW_BULLET,
    SLASH_CHANCE
}

// Game text ids (rows of Resources/Data/EN.json) that the code names.
public enum TextID
{
    DIAMOND = 901,
    CONGRATULATIONS = 902,
    YOU_RECEIVE = 903,
    SPIN_TICKETS = 904,
    NORMAL_BOXES = 905,
    EPIC_BOXES = 906,
    WEAPONS_ITEM_DISCOUNT = 907
}

// What a MyImageLoader puts the downloaded texture on.
public enum LoaderType
{
    SPRITE,
    IMAGE,
    MATERIAL
}

// Skills with these ids were cards before cards had their own list; card id = skill id - 6.
public enum CardID
{
    Card1 = 7,
    Card2 = 8,
    Card3 = 9,
    Card4 = 10,
    Card5 = 11,
    Card6 = 12
}

public static class Constant
{
    public const int SECONDS_TO_MINUTE = 60;
    public const int MINUTES_TO_HOUR = 60;
}
