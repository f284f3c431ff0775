/*
 * Holds the game's record types and the runtime objects built on them. Info classes such as
 * SkillInfo and CardInfo are filled through their init methods, then fetch localized text by id
 * and shop prices from GameManager's game data. Runtime objects such as Skill, Card and
 * MachinePart keep an id with a level, rank or piece count and read their values from that data.
 * Achievement and its subclasses act as observers: on a matching mission event they reread a
 * running total from the player's profile, fire a claim-check event when the total crosses its
 * target, and move through tiers that set the target and reward.
 */
using LitJson;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Static description of one skill: per-level values, star costs, text ids, unlock requirements and
/// shop price. Build it with init, initText and initRequiredID; call initShopPrice before any price
/// lookup.
/// </summary>
public class SkillInfo
{
  public int id;
  public string name;
  /// <summary>
  /// Indexed by level directly from zero, unlike CardInfo, which subtracts one from the level.
  /// </summary>
  public float[] skillValues;
  /// <summary>
  /// Star requirements per level, stored as given to init; nothing in this class reads them.
  /// </summary>
  public int[] requiredStars;

  //Show on UI
  public int titleID;
  public int descriptionID;

  //Require to unlock
  public int requiredSubShipID;
  /// <summary>
  /// In each of the three required ids, -1 means that kind of part is not required. The unlock,
  /// description and type methods below all test for that value.
  /// </summary>
  public int requiredMainShipID;
  public int requiredCorePowerID;

  //Pay
  public CURRENCY_UNIT currencyUnit;
  /// <summary>
  /// Null until initShopPrice runs, so GetPrice and GetDiamondPrice throw NullReferenceException if
  /// called earlier.
  /// </summary>
  ShopPrice m_ShopPrice;

  /// <summary>
  /// Only the top is clamped: a level past the end returns the last value, so level 9 with five
  /// values reads skillValues[4]. A negative level is not clamped and throws.
  /// </summary>
  public float GetValueByLevel(int level)
  {
    if (level >= skillValues.Length)
    {
      level = skillValues.Length - 1;
    }
    return skillValues[level];
  }

  public void init(int _id, string _name, float[] _values, int[] _stars)
  {
    id = _id;
    name = _name;
    skillValues = _values;
    requiredStars = _stars;
  }

  /// <summary>
  /// Reads the price table for this id from game data. It needs GameManager.Instance and its game
  /// data to be ready, so call it after loading rather than from init.
  /// </summary>
  public void initShopPrice()
  {
    m_ShopPrice = GameManager.Instance.GetGameData().GetSkillPrice(id);
  }

  public void initText(int _titleID, int _desID)
  {
    titleID = _titleID;
    descriptionID = _desID;
  }

  public void initRequiredID(int mainID, int subID, int coreID)
  {
    requiredMainShipID = mainID;
    requiredSubShipID = subID;
    requiredCorePowerID = coreID;
  }

  public string GetDescription()
  {
    return GameManager.Instance.GetGameTextByID(descriptionID);
  }

  public string GetTitle()
  {
    return GameManager.Instance.GetGameTextByID(this.titleID);
  }

  /// <summary>
  /// Level is 1-based here: level 1 reads m_Price[0]. Level 0 or a level past the table throws
  /// IndexOutOfRangeException.
  /// </summary>
  public int GetPrice(int level)
  {
    return m_ShopPrice.m_Price[level - 1];
  }

  /// <summary>
  /// Takes the same gold price GetPrice would return and asks game data to turn it into a diamond
  /// amount; the conversion rule lives there.
  /// </summary>
  public int GetDiamondPrice(int level)
  {
    int goldPrice = m_ShopPrice.m_Price[level - 1];
    int price = GameManager.Instance.GetGameData().ConvertGoldToDiamond(goldPrice);
    return price;
  }

  public CURRENCY_UNIT GetCurrencyUnity()
  {
    return this.currencyUnit;
  }

  /// <summary>
  /// Checks the requirements in the order main ship, sub ship, core power, and the first id that is
  /// not -1 decides alone. With main = 3 and sub = 5, only main ship 3 is checked and the sub ship
  /// id is ignored. With no requirement the skill counts as unlockable.
  /// </summary>
  public bool IsGoodToUnlockSkill()
  {
    if (requiredMainShipID != -1)
    {
      return ProfileManager.Instance.GetMyProfile().IsUnlockMainShip(requiredMainShipID);
    }
    if (requiredSubShipID != -1)
    {
      return ProfileManager.Instance.GetMyProfile().IsUnlockSubShip(requiredSubShipID);
    }
    if (requiredCorePowerID != -1)
    {
      return ProfileManager.Instance.GetMyProfile().IsUnlockCorePower(requiredCorePowerID);
    }
    return true;
  }

  /// <summary>
  /// Starts from the localized text with id 106 and adds, after a space, the title of each required
  /// part that is set. Unlike IsGoodToUnlockSkill it lists every set requirement, not just the
  /// first.
  /// </summary>
  public string GetSubRequire()
  {
    string subRequire = GameManager.Instance.GetGameTextByID(106);
    if (requiredMainShipID != -1)
    {
      string shipName = GameManager.Instance.GetGameData().GetMachineTitle(PartType.MAIN, requiredMainShipID);
      subRequire += " " + shipName;
    }
    if (requiredSubShipID != -1)
    {
      string shipName = GameManager.Instance.GetGameData().GetMachineTitle(PartType.SUB, requiredSubShipID);
      subRequire += " " + shipName;
    }
    if (requiredCorePowerID != -1)
    {
      string roundAndCircleName = GameManager.Instance.GetGameData().GetMachineTitle(PartType.COREPOWER, requiredCorePowerID);
      subRequire += " " + roundAndCircleName;
    }
    return subRequire;
  }

  /// <summary>
  /// Uses the same priority as IsGoodToUnlockSkill, so the type returned is the one that actually
  /// gates the unlock; it returns NONE when all three ids are -1.
  /// </summary>
  public PartType GetRequiredType()
  {
    if (requiredMainShipID != -1)
    {
      return PartType.MAIN;
    }
    if (requiredSubShipID != -1)
    {
      return PartType.SUB;
    }
    if (requiredCorePowerID != -1)
    {
      return PartType.COREPOWER;
    }
    return PartType.NONE;
  }
}

/// <summary>
/// One skill the player owns. Call InitSkillInfo after setting id, and before UpdateValue or
/// LevelUp, because both read through skillInfo.
/// </summary>
public class Skill
{
  public int id;
  public int level;

  SkillInfo skillInfo;
  /// <summary>
  /// Cached result of the last UpdateValue; GetValue returns it unchanged until UpdateValue runs
  /// again.
  /// </summary>
  private float currentValue;

  public void InitSkillInfo()
  {
    skillInfo = GameManager.Instance.GetGameData().GetSkillInfo(id);
  }

  public void UpdateValue()
  {
    currentValue = skillInfo.GetValueByLevel(level);
  }

  /// <summary>
  /// The level is capped at 5 no matter how many values the skill has. The refresh that follows
  /// still clamps to the array, so a skill with only three values keeps returning its last one.
  /// </summary>
  public void LevelUp()
  {
    level++;
    if (level > 5)
    {
      level = 5;
    }
    UpdateValue();
  }

  public float GetValue()
  {
    return currentValue;
  }
}

/// <summary>
/// Static description of a card: per-level values and star costs, a VIP requirement, an attribute
/// string, text ids and a shop price. Like SkillInfo, initShopPrice must run before any price call.
/// </summary>
public class CardInfo
{
  public int id;
  public string name;
  public float[] cardValues;
  public int[] requiredStars;
  public int requireVip;

  public int titleID;
  public int descriptionID;
  public string attributeString;

  public CURRENCY_UNIT currencyUnit;
  ShopPrice m_ShopPrice;

  /// <summary>
  /// Level is 1-based: level 1 reads cardValues[0]. Level 0 or a level past the end throws
  /// IndexOutOfRangeException, because nothing is clamped.
  /// </summary>
  public float GetValueByLevel(int level)
  {
    return cardValues[level - 1];
  }

  public void init(int _id, string _name, float[] _values, int[] _stars, string _strAttribute, int vip)
  {
    id = _id;
    name = _name;
    cardValues = _values;
    requiredStars = _stars;
    attributeString = _strAttribute;
    requireVip = vip;
  }

  public void initShopPrice()
  {
    m_ShopPrice = GameManager.Instance.GetGameData().GetCardPrice(id);
  }

  public void initText(int _titleID, int _desID)
  {
    titleID = _titleID;
    descriptionID = _desID;
  }

  public int GetID()
  {
    return id;
  }
  public string GetDescription()
  {
    return GameManager.Instance.GetGameTextByID(descriptionID);
  }
  public string GetTitle()
  {
    return GameManager.Instance.GetGameTextByID(this.titleID);
  }

  /// <summary>
  /// Same 1-based indexing as GetValueByLevel, read from the price table loaded by initShopPrice.
  /// </summary>
  public int GetPrice(int level)
  {
    return m_ShopPrice.m_Price[level - 1];
  }

  public int GetDiamondPrice(int level)
  {
    int goldPrice = m_ShopPrice.m_Price[level - 1];
    int price = GameManager.Instance.GetGameData().ConvertGoldToDiamond(goldPrice);
    return price;
  }

  /// <summary>
  /// Level is 1-based: level 1 returns requiredStars[0].
  /// </summary>
  public int GetRequireStar(int level)
  {
    return this.requiredStars[level - 1];
  }

  public string GetName()
  {
    return name;
  }

  public string GetAttributeString()
  {
    return attributeString;
  }

  public int GetVip()
  {
    return this.requireVip;
  }

  public CURRENCY_UNIT GetCurrencyUnity()
  {
    return this.currencyUnit;
  }
}

/// <summary>
/// One card the player owns. Set id, then call InitCardInfo, and only then UpdateValue; a level of
/// 0 makes UpdateValue throw because CardInfo indexes from level - 1.
/// </summary>
public class Card
{
  public int id;
  public int level;

  CardInfo cardInfo;
  float currentValue;

  public void InitCardInfo()
  {
    cardInfo = GameManager.Instance.GetGameData().GetCardInfo(id);
  }

  public void UpdateValue()
  {
    currentValue = cardInfo.GetValueByLevel(level);
  }

  public float GetValue()
  {
    return currentValue;
  }
}

/// <summary>
/// Plain record of the gold, gem and star costs and the star-upgrade list for one item. Init sets
/// every field except piecePrice.
/// </summary>
public class UnlockCondition
{
  public int id;
  public int goldValue;
  public int gemValue;
  public int starValue;
  public int[] starUpgrade;
  public int piecePrice;
  public CURRENCY_UNIT currencyType;

  public void Init(int _id, int _goldValue, int _gemValue, int _starValue, int[] _starUpgrade, CURRENCY_UNIT _cu)
  {
    id = _id;
    goldValue = _goldValue;
    gemValue = _gemValue;
    starValue = _starValue;
    starUpgrade = _starUpgrade;
    currencyType = _cu;
  }
}

/// <summary>
/// Holds mission rewards per difficulty. Slot 0 is filled by initNormal, slot 1 by initHard and
/// slot 2 by initCrazy; a slot never filled keeps its zero.
/// </summary>
public class MissionReward
{
  public int id;
  public int[] passedLevelReward = new int[3] { 0, 0, 0 };
  public int[] clearEnemyReward = new int[3] { 0, 0, 0 };
  public int[] undamagedReward = new int[3] { 0, 0, 0 };

  public void initNormal(int _passedReward, int _clearReward, int _undamagedReward)
  {
    passedLevelReward[0] = _passedReward;
    clearEnemyReward[0] = _clearReward;
    undamagedReward[0] = _undamagedReward;
  }

  public void initHard(int _passedReward, int _clearReward, int _undamagedReward)
  {
    passedLevelReward[1] = _passedReward;
    clearEnemyReward[1] = _clearReward;
    undamagedReward[1] = _undamagedReward;
  }

  public void initCrazy(int _passedReward, int _clearReward, int _undamagedReward)
  {
    passedLevelReward[2] = _passedReward;
    clearEnemyReward[2] = _clearReward;
    undamagedReward[2] = _undamagedReward;
  }

  /// <summary>
  /// The game mode's integer value picks the slot, so it must be 0, 1 or 2, or the lookup throws
  /// IndexOutOfRangeException. A target id outside the three handled cases returns 0.
  /// </summary>
  public int GetReward(MissionTargetID mID, GameMode gm)
  {
    switch (mID)
    {
      case MissionTargetID.PASSED_LEVEL:
        return passedLevelReward[(int)gm];
      case MissionTargetID.DESTROY_ALL:
        return clearEnemyReward[(int)gm];
      case MissionTargetID.UNDAMAGED:
        return undamagedReward[(int)gm];
    }

    return 0;
  }
}

public class LanguageInfo
{
  public string name;
  public string fileName;
  public LANGUAGE_ID languageID;

  public LanguageInfo(LANGUAGE_ID lid, string lname, string lfileName)
  {
    languageID = lid;
    name = lname;
    fileName = lfileName;
  }
}

/// <summary>
/// Quest template: a starting target, how much the target grows, and a rank range. Init fills
/// desFormat but not desFormatTextID, and GetDesFormat reads only the text id.
/// </summary>
public class QuestInfo
{
  public int id;
  public string desFormat;
  public int startTarget;
  public int increaseTarget;
  public int startRank;
  public int maxRank;
  public int desFormatTextID;

  public void Init(int _id, string _desFormat, int _startTarget, int _increaseTarget, int _startRank, int _maxRank)
  {
    id = _id;
    desFormat = _desFormat;
    startTarget = _startTarget;
    increaseTarget = _increaseTarget;
    startRank = _startRank;
    maxRank = _maxRank;
  }

  public string GetDesFormat()
  {
    return GameManager.Instance.GetGameTextByID(desFormatTextID);
  }
}

public class LevelCondition
{
  public int level;
  public int mainShipLevel;
  public int subShipLevel;

  public LevelCondition(int _level, int _mainShipLevel, int _subShipLevel)
  {
    level = _level;
    mainShipLevel = _mainShipLevel;
    subShipLevel = _subShipLevel;
  }

  /// <summary>
  /// Passing either check is enough: with main = 5 and sub = 8, a main ship at level 5 allows play
  /// even when the sub ship is at level 1.
  /// </summary>
  public bool IsGoodToPlay(int msLevel, int ssLevel)
  {
    if (mainShipLevel <= msLevel) return true;
    if (subShipLevel <= ssLevel) return true;
    return false;
  }
}

/// <summary>
/// Decoration layout with a name, decoration ids and positions. Public lists are what LitJson's
/// JsonMapper writes out, and the private Vector3 list is rebuilt from the string lists.
/// </summary>
public class DecoMap
{
  public string m_Name;

  public List<int> m_MapIDs = new List<int>();
  /// <summary>
  /// X and Y are kept as parallel string lists, index-aligned with m_MapIDs, so the layout
  /// serializes without Vector3. Only x and y are kept.
  /// </summary>
  public List<string> m_MapLocalPositionsX = new List<string>();
  public List<string> m_MapLocalPositionsY = new List<string>();

  /// <summary>
  /// Runtime copy of the positions. After loading from JSON it holds only what ReloadPosition puts
  /// in it.
  /// </summary>
  private List<Vector3> m_MapLocalPosition = new List<Vector3>();

  public void SetName(string name)
  {
    m_Name = name;
  }

  /// <summary>
  /// Appends to all four lists together to keep every index aligned across them.
  /// </summary>
  public void AddDeco(int id, Vector3 pos)
  {
    m_MapIDs.Add(id);
    m_MapLocalPositionsX.Add(pos.x.ToString());
    m_MapLocalPositionsY.Add(pos.y.ToString());
    m_MapLocalPosition.Add(pos);
  }

  /// <summary>
  /// Rebuilds the Vector3 list from the string lists with z set to 0. It walks the X count, so the
  /// Y list must be at least as long. float.Parse and ToString both follow the current culture, so
  /// text written under another decimal separator may not parse back.
  /// </summary>
  public void ReloadPosition()
  {
    m_MapLocalPosition.Clear();
    for (int i = 0; i < m_MapLocalPositionsX.Count; i++)
    {
      m_MapLocalPosition.Add(new Vector3(float.Parse(m_MapLocalPositionsX[i]), float.Parse(m_MapLocalPositionsY[i])));
    }
  }

  /// <summary>
  /// Hands out the internal list itself, so a caller that edits it changes this map's positions.
  /// </summary>
  public List<Vector3> GetLocalPosition()
  {
    return this.m_MapLocalPosition;
  }

  /// <summary>
  /// Serializes with ToJsonString and overwrites the file at path. File errors such as a missing
  /// folder come out as the usual System.IO exceptions.
  /// </summary>
  public void SaveDataToLocal(string path)
  {
    string jsonToSave = ToJsonString();
    SaveDataToJsonFile(path, jsonToSave);
  }

  void SaveDataToJsonFile(string path, string jsonString)
  {
    System.IO.File.WriteAllText(path, jsonString);
  }

  public string ToJsonString()
  {
    return JsonMapper.ToJson(this);
  }
}

/// <summary>
/// Links an achievement id to the text id of its description format; Achievement's GetTitle and
/// getDescription fill that format with the target count.
/// </summary>
public class AchievementInfo
{
  public int id;
  string desFormat;
  public int desFormatTextID;

  public void Init(int _id, int _desFormatTextID)
  {
    id = _id;
    desFormatTextID = _desFormatTextID;
  }

  public string GetDesFormat()
  {
    return GameManager.Instance.GetGameTextByID(desFormatTextID);
  }
}

/// <summary>
/// Booster package record with an amount, a price, a value and text ids. GetPrice is virtual so a
/// package can compute its price instead of using the stored one.
/// </summary>
public class PreBoosterPackageInfo
{
  public int id;
  public int amount;
  public int price;
  public float value;

  public int titleID;
  public int descriptionID;

  public void init(int _id, int _amount, int _price, float _value)
  {
    id = _id;
    amount = _amount;
    price = _price;
    value = _value;
  }

  public void TextID(int _titleID, int _desID)
  {
    titleID = _titleID;
    descriptionID = _desID;
  }

  public string GetTitle()
  {
    return GameManager.Instance.GetGameTextByID(this.titleID);
  }

  public string GetDescription()
  {
    return GameManager.Instance.GetGameTextByID(this.descriptionID);
  }

  public virtual int GetPrice()
  {
    return price;
  }
}

public class DoubleGoldBoosterPackageInfo : PreBoosterPackageInfo
{
  /// <summary>
  /// Ignores the stored price and asks game data for a bet price keyed by the number of levels the
  /// player has passed.
  /// </summary>
  public override int GetPrice()
  {
    int passedLevel = ProfileManager.Instance.GetMyProfile().GetLevelPass();
    GameMode mode = ProfileManager.Instance.GetMyProfile().GetCurrentGameMode();
    int price = GameManager.Instance.GetGameData().GetBetPrice(passedLevel);
    return price;
  }
}

/// <summary>
/// A ship part the player holds. Level is clamped between 1 and maxLevel, pieces pile up toward the
/// next rank, and ranking up keeps the surplus pieces.
/// </summary>
public class MachinePart
{
  public int id;
  public int level;
  public int maxLevel;

  public int piece;
  public int rank = 1;

  public PartType partType;

  /// <summary>
  /// Piece count for the next rank, cached by Init and RankUp and read by IsGoodToRankUp.
  /// </summary>
  private int targetPiece;

  /// <summary>
  /// A part at level 0 returns before targetPiece is computed. Otherwise the target for rank + 1 is
  /// cached, and a part already above rank 1 gets maxLevel 60.
  /// </summary>
  public void Init()
  {
    if (level == 0) return;

    targetPiece = GetNextRankTarget();

    if (rank > 1)
    {
      maxLevel = 60;
    }
  }

  /// <summary>
  /// The result is clamped to 1..maxLevel, so maxLevel must be set, by data or by Init or RankUp,
  /// before levelling.
  /// </summary>
  public void LevelUp(int amount = 1)
  {
    level += amount;
    level = Mathf.Clamp(level, 1, maxLevel);
  }

  public void LevelDown(int amount = 1)
  {
    level -= amount;
    level = Mathf.Clamp(level, 1, maxLevel);
  }
  
  public void AddPiece(int amount = 1)
  {
    piece += amount;
  }

  public string GetSkinNameByRank()
  {
    return GameManager.Instance.GetGameData().GetSpineNameByRank(rank);
  }

  /// <summary>
  /// Gives a rank from the piece count in steps of 40, capped at 2: 39 pieces gives 1, and 40 or 79
  /// gives 2. It works apart from the stored rank field.
  /// </summary>
  public int CountRank()
  {
    int re = piece / 40 + 1;
    if (re > 2)
    {
      re = 2;
    }

    return re;
  }

  public string GetProgressRankString()
  {
    return piece + "/" + GetNextRankTarget();
  }

  /// <summary>
  /// Float ratio of pieces to the next rank's target; 30 of 40 gives 0.75. It is not capped, so
  /// surplus pieces give more than 1.
  /// </summary>
  public float GetRankProgress()
  {
    return ((float)piece / (float)GetNextRankTarget());
  }

  /// <summary>
  /// Get next rank target
  /// </summary>
  public int GetNextRankTarget()
  {
    return GameManager.Instance.GetGameData().GetTargetPieceToRank(rank + 1);
  }

  public string GetName()
  {
    return GameManager.Instance.GetGameData().GetMachineTitle(this.partType, this.id);
  }

  public string GetCurrentRankTitle()
  {
    return GameManager.Instance.GetGameData().GetRankTiltle(this.rank);
  }

  public string GetNextRankTitle()
  {
    return GameManager.Instance.GetGameData().GetRankTiltle(this.rank + 1);
  }

  /// <summary>
  /// Compares against the cached targetPiece, not a fresh lookup, so the result is only current
  /// after Init or RankUp.
  /// </summary>
  public bool IsGoodToRankUp()
  {
    return piece >= targetPiece;
  }

  /// <summary>
  /// Keeps the surplus: 50 pieces against a target of 40 leaves 10 toward the new target, which is
  /// read for the next rank up.
  /// </summary>
  public void RankUp()
  {
    rank++;
    piece = piece - targetPiece;
    targetPiece = GetNextRankTarget();
    maxLevel = 60;
  }

  public int GetRankValue()
  {
    return GameManager.Instance.GetGameData().GetRankChangedValue(rank);
  }

  /// <summary>
  /// One milestone per ten levels, counted from 1: level 9 gives 1, level 10 gives 2, level 25
  /// gives 3.
  /// </summary>
  public int GetMilestoneLevel()
  {
    return (this.level / 10) + 1;
  }
}

/// <summary>
/// Pairs a value of any type with an integer chance.
/// </summary>
public class ChanceValue<T>
{
  public int chance;
  public T id;

  public ChanceValue(T id, int chance)
  {
    this.chance = chance; this.id = id;
  }
}

/// <summary>
/// Achievement base class. Progress is counted in collected against targetNum for the current
/// level, and isClaimed marks whether that level's reward has been taken. Subclasses override init,
/// onNotify, onCollect and onUpLevel to read their totals from the profile.
/// </summary>
public class Achievement : Observer
{
  public AchievementInfo achievementInfo;

  public int id { get; set; }
  public string description { get; set; }
  public int collected { get; set; }
  public int targetNum { get; set; }
  public int level { get; set; }
  public int maxLevel { get; set; }
  public int reward { get; set; }
  public bool isClaimed { get; set; }
  public MissionTargetID targetID { get; set; }

  public Achievement()
  {
  }

  public Achievement(int _id, int _level, string _des, MissionTargetID _targetID)
  {
    this.id = _id;
    this.level = _level;
    this.description = _des;
    this.targetID = _targetID;
  }

  /// <summary>
  /// The base class ignores notifications; only subclasses react to their own target id.
  /// </summary>
  public override void onNotify(MissionTargetID id, string info)
  {

  }

  public virtual void init()
  {

  }

  public void SetupProgress(int _collected, int _targetNum, int _level, int _reward, bool _isClaimed)
  {
    collected = _collected;
    targetNum = _targetNum;
    level = _level;
    reward = _reward;
    isClaimed = _isClaimed;
  }

  public virtual float getProgress()
  {
    // Integer per-mille is taken before dividing, so progress moves in steps of 0.001 and rounds
    // down: 7 of 3 gives 7000/3 = 2333, shown as 1. A targetNum of zero throws
    // DivideByZeroException. The product is taken in long, so large totals do not overflow.
    int permil = (int)(((long)collected * 1000) / targetNum);
    float progress = permil / 1000f;
    if (progress > 1f)
    {
      progress = 1f;
    }
    return progress;
  }

  /// <summary>
  /// Both this and getDescription return the same text: the format from achievementInfo, filled
  /// with targetNum as argument {0}. achievementInfo must be set first.
  /// </summary>
  public virtual string GetTitle()
  {
    string format = this.achievementInfo.GetDesFormat();
    return string.Format(format, this.targetNum);
  }

  public virtual string getDescription()
  {
    string format = this.achievementInfo.GetDesFormat();
    return string.Format(format, this.targetNum);
  }

  public virtual string getProgressString()
  {
    return collected + "/" + targetNum;
  }

  public virtual void onCollect(int amount) 
  {
    collected += amount;
  }

  public virtual void claimReward()
  {
    isClaimed = true;
  }

  /// <summary>
  /// Records the level-up in the profile, then opens the next level for claiming. Unlike the
  /// subclass overrides, it has no maxLevel check.
  /// </summary>
  public virtual void onUpLevel()
  {
    ProfileManager.Instance.GetMyProfile().LevelUpAchievement(id);
    level++;
    isClaimed = false;
  }

  public virtual bool IsCompleted()
  {
    if (collected >= targetNum)
    {
      return true;
    }
    return false;
  }

  /// <summary>
  /// Besides answering, this records the achievement as completed in the profile whenever all three
  /// conditions hold, so each true call writes to the profile again.
  /// </summary>
  public virtual bool IsCompletedAll()
  {
    if (IsCompleted() && isClaimed && level == maxLevel)
    {
      ProfileManager.Instance.GetMyProfile().CompleteAchievement(id);
      return true;
    }
    return false;
  }
}

/// <summary>
/// Tiers for total enemies destroyed, levels 0 to 12. The count comes from the profile, not from
/// the amounts passed in.
/// </summary>
public class DestroyEnemyAchievement : Achievement
{
  public DestroyEnemyAchievement(int _id, int _level, string _des) : base(_id, _level, _des, MissionTargetID.TOTAL_DESTROYED)
  {
    maxLevel = 12;
  }

  /// <summary>
  /// isClaimed is rebuilt from the profile's completed flag, collected from its destroyed total,
  /// and then the tier table runs, clamping the level.
  /// </summary>
  public override void init()
  {
    isClaimed = ProfileManager.Instance.GetMyProfile().IsCompletedAchievement(id);
    collected = ProfileManager.Instance.GetMyProfile().GetTotalDestroyedEnemy();
    UpdateAchievementInfo();
  }

  /// <summary>
  /// At maxLevel this does nothing, so the profile is not told of a level-up past the last tier.
  /// </summary>
  public override void onUpLevel()
  {
    if (level < maxLevel)
    {
      ProfileManager.Instance.GetMyProfile().LevelUpAchievement(id);
      level++;
      isClaimed = false;
      UpdateAchievementInfo();
    }
  }

  /// <summary>
  /// The level is clamped first so every value hits a case; level 4, for example, needs 20000 kills
  /// and pays 20.
  /// </summary>
  void UpdateAchievementInfo()
  {
    level = Mathf.Clamp(level, 0, maxLevel);

    switch (level)
    {
      case 0:
        targetNum = 1000;
        reward = 5;
        break;
      case 1:
        targetNum = 2000;
        reward = 5;
        break;
      case 2:
        targetNum = 5000;
        reward = 10;
        break;
      case 3:
        targetNum = 10000;
        reward = 15;
        break;
      case 4:
        targetNum = 20000;
        reward = 20;
        break;
      case 5:
        targetNum = 50000;
        reward = 25;
        break;
      case 6:
        targetNum = 100000;
        reward = 30;
        break;
      case 7:
        targetNum = 200000;
        reward = 35;
        break;
      case 8:
        targetNum = 500000;
        reward = 40;
        break;
      case 9:
        targetNum = 1000000;
        reward = 45;
        break;
      case 10:
        targetNum = 2000000;
        reward = 50;
        break;
      case 11:
        targetNum = 5000000;
        reward = 50;
        break;
      case 12:
        targetNum = 10000000;
        reward = 50;
        break;
    }
  }

  /// <summary>
  /// Only this achievement's own target id triggers a refresh; the info string is not used.
  /// </summary>
  public override void onNotify(MissionTargetID id, string info)
  {
    if (targetID == id)
    {
      onCollect(0);
    }
  }

  /// <summary>
  /// The amount is ignored and the count reread from the profile. The claim-check event fires only
  /// on the update that crosses the target upward, so later updates above the target stay quiet.
  /// </summary>
  public override void onCollect(int amount)
  {
    int oldCollected = collected;
    collected = ProfileManager.Instance.GetMyProfile().GetTotalDestroyedEnemy();
    if (oldCollected < targetNum && collected >= targetNum)
    EventManager.TriggerEvent("CheckQuestOrAchievementClaim");
  }
}

/// <summary>
/// Tiers for bosses killed, levels 0 to 7, from 1 boss paying 5 up to 2000 paying 60; it works like
/// DestroyEnemyAchievement.
/// </summary>
public class KilledBossAchievement : Achievement
{
  public KilledBossAchievement(int _id, int _level, string _des) : base(_id, _level, _des, MissionTargetID.DESTROY_BOSS)
  {
    maxLevel = 7;
  }

  public override void init()
  {
    isClaimed = ProfileManager.Instance.GetMyProfile().IsCompletedAchievement(id);
    collected = ProfileManager.Instance.GetMyProfile().GetTotalKilledBoss();
    UpdateAchievementInfo();
  }

  public override void onUpLevel()
  {
    if (level < maxLevel)
    {
      ProfileManager.Instance.GetMyProfile().LevelUpAchievement(id);
      level++;
      isClaimed = false;
      UpdateAchievementInfo();
    }
  }

  /// <summary>
  /// After clamping, level 3 for example needs 100 bosses and pays 20.
  /// </summary>
  void UpdateAchievementInfo()
  {
    level = Mathf.Clamp(level, 0, maxLevel);

    switch (level)
    {
      case 0:
        targetNum = 1;
        reward = 5;
        break;
      case 1:
        targetNum = 10;
        reward = 10;
        break;
      case 2:
        targetNum = 50;
        reward = 15;
        break;
      case 3:
        targetNum = 100;
        reward = 20;
        break;
      case 4:
        targetNum = 200;
        reward = 30;
        break;
      case 5:
        targetNum = 500;
        reward = 40;
        break;
      case 6:
        targetNum = 1000;
        reward = 50;
        break;
      case 7:
        targetNum = 2000;
        reward = 60;
        break;
    }
  }

  public override void onNotify(MissionTargetID id, string info)
  {
    if (targetID == id)
    {
      onCollect(0);
    }
  }

  /// <summary>
  /// Rereads the profile's boss total and fires the claim check only when the total crosses the
  /// current target.
  /// </summary>
  public override void onCollect(int amount)
  {
    int oldCollected = collected;
    collected = ProfileManager.Instance.GetMyProfile().GetTotalKilledBoss();
    if (oldCollected < targetNum && collected >= targetNum)
    EventManager.TriggerEvent("CheckQuestOrAchievementClaim");
  }
}

/// <summary>
/// Star achievement with no tier table: target and reward grow in a line with the level, and
/// maxLevel is set very high.
/// </summary>
public class CollectedStar : Achievement
{
  public CollectedStar(int _id, int _level, string _des) : base(_id, _level, _des, MissionTargetID.COLLECTED_STAR)
  {
    maxLevel = 9999;
  }

  public override void init()
  {
    isClaimed = ProfileManager.Instance.GetMyProfile().IsCompletedAchievement(id);
    collected = ProfileManager.Instance.GetMyProfile().GetTotalStar();
    UpdateAchievementInfo();
  }

  /// <summary>
  /// Unlike the other subclasses there is no maxLevel check and no clamping, so each call raises
  /// the level by one.
  /// </summary>
  public override void onUpLevel()
  {
    ProfileManager.Instance.GetMyProfile().LevelUpAchievement(id);
    level++;
    isClaimed = false;
    UpdateAchievementInfo();
  }

  /// <summary>
  /// Linear tiers: level 0 needs 5 stars and pays 5, and level 3 needs 35 and pays 20.
  /// </summary>
  void UpdateAchievementInfo()
  {
    targetNum = 5 + (level * 10);
    reward = 5 + (level * 5);
  }

  public override void onNotify(MissionTargetID id, string info)
  {
    if (targetID == id)
    {
      onCollect(0);
    }
  }

  public override void onCollect(int amount)
  {
    int oldCollected = collected;
    collected = ProfileManager.Instance.GetMyProfile().GetTotalStar();
    if (oldCollected < targetNum && collected >= targetNum)
    EventManager.TriggerEvent("CheckQuestOrAchievementClaim");
  }
}

/// <summary>
/// Tiers for unlocked skills, levels 0 to 4, from 1 skill paying 5 up to 15 paying 40.
/// </summary>
public class UnlockedSkillAchievement : Achievement
{
  public UnlockedSkillAchievement(int _id, int _level, string _des) : base(_id, _level, _des, MissionTargetID.UNLOCKED_SKILL)
  {
    maxLevel = 4;
  }

  public override void init()
  {
    isClaimed = ProfileManager.Instance.GetMyProfile().IsCompletedAchievement(id);
    collected = ProfileManager.Instance.GetMyProfile().GetTotalUnlockedSkill();
    UpdateAchievementInfo();
  }

  public override void onUpLevel()
  {
    if (level < maxLevel)
    {
      ProfileManager.Instance.GetMyProfile().LevelUpAchievement(id);
      level++;
      isClaimed = false;
      UpdateAchievementInfo();
    }
  }

  void UpdateAchievementInfo()
  {
    level = Mathf.Clamp(level, 0, maxLevel);

    switch (level)
    {
      case 0:
        targetNum = 1;
        reward = 5;
        break;
      case 1:
        targetNum = 3;
        reward = 10;
        break;
      case 2:
        targetNum = 5;
        reward = 20;
        break;
      case 3:
        targetNum = 10;
        reward = 30;
        break;
      case 4:
        targetNum = 15;
        reward = 40;
        break;
    }
  }

  public override void onNotify(MissionTargetID id, string info)
  {
    if (targetID == id)
    {
      onCollect(0);
    }
  }

  public override void onCollect(int amount)
  {
    int oldCollected = collected;
    collected = ProfileManager.Instance.GetMyProfile().GetTotalUnlockedSkill();
    if (oldCollected < targetNum && collected >= targetNum)
    EventManager.TriggerEvent("CheckQuestOrAchievementClaim");
  }

  /// <summary>
  /// Refreshes collected from the profile before comparing, so the answer is current even when no
  /// notification has arrived. This refresh does not fire the claim-check event.
  /// </summary>
  public override bool IsCompleted()
  {
    collected = ProfileManager.Instance.GetMyProfile().GetTotalUnlockedSkill();
    if (collected >= targetNum)
    {
      return true;
    }
    return false;
  }
}

/// <summary>
/// Tiers for total main ship upgrade levels, levels 0 to 10. Each tier's reward equals its target.
/// </summary>
public class UpgradeMainShipAchievement : Achievement
{
  public UpgradeMainShipAchievement(int _id, int _level, string _des) : base(_id, _level, _des, MissionTargetID.UPGRADE_MAINSHIP)
  {
    maxLevel = 10;
  }

  public override void init()
  {
    isClaimed = ProfileManager.Instance.GetMyProfile().IsCompletedAchievement(id);
    int count = ProfileManager.Instance.GetMyProfile().GetTotalUpgradedMainShipLevel();
    collected = count;
    UpdateAchievementInfo();
  }

  public override void onUpLevel()
  {
    if (level < maxLevel)
    {
      ProfileManager.Instance.GetMyProfile().LevelUpAchievement(id);
      level++;
      isClaimed = false;
      UpdateAchievementInfo();
    }
  }

  /// <summary>
  /// Tiers run from 5 up to 250 upgrade levels; level 5, for example, needs 100 and pays 100.
  /// </summary>
  void UpdateAchievementInfo()
  {
    level = Mathf.Clamp(level, 0, maxLevel);

    switch (level)
    {
      case 0:
        targetNum = 5;
        break;
      case 1:
        targetNum = 10;
        break;
      case 2:
        targetNum = 25;
        break;
      case 3:
        targetNum = 50;
        break;
      case 4:
        targetNum = 75;
        break;
      case 5:
        targetNum = 100;
        break;
      case 6:
        targetNum = 125;
        break;
      case 7:
        targetNum = 150;
        break;
      case 8:
        targetNum = 175;
        break;
      case 9:
        targetNum = 200;
        break;
      case 10:
        targetNum = 250;
        break;
    }

    // Set after the switch, so every tier pays the same number it asks for.
    reward = targetNum;
  }

  public override void onNotify(MissionTargetID id, string info)
  {
    if (targetID == id)
    {
      onCollect(0);
    }
  }

  public override void onCollect(int amount)
  {
    int oldcollected = collected;
    collected = ProfileManager.Instance.GetMyProfile().GetTotalUpgradedMainShipLevel();
    if (oldcollected < targetNum && collected >= targetNum)
    EventManager.TriggerEvent("CheckQuestOrAchievementClaim");
  }

  /// <summary>
  /// Like UnlockedSkillAchievement, it rereads the total so the check does not depend on a prior
  /// notification.
  /// </summary>
  public override bool IsCompleted()
  {
    int count = ProfileManager.Instance.GetMyProfile().GetTotalUpgradedMainShipLevel();
    collected = count;
    if (collected >= targetNum)
    {
      return true;
    }
    return false;
  }
}

/// <summary>
/// Same tier table and reward rule as the main ship achievement, counting sub ship upgrade levels
/// instead.
/// </summary>
public class UpgradeSubShipAchievement : Achievement
{
  public UpgradeSubShipAchievement(int _id, int _level, string _des) : base(_id, _level, _des, MissionTargetID.UPGRADE_SUBSHIP)
  {
    maxLevel = 10;
  }

  public override void init()
  {
    isClaimed = ProfileManager.Instance.GetMyProfile().IsCompletedAchievement(id);
    int count = ProfileManager.Instance.GetMyProfile().GetTotalUpgradedSubShipLevel();
    collected = count;
    UpdateAchievementInfo();
  }

  public override void onUpLevel()
  {
    if (level < maxLevel)
    {
      ProfileManager.Instance.GetMyProfile().LevelUpAchievement(id);
      level++;
      isClaimed = false;
      UpdateAchievementInfo();
    }
  }

  void UpdateAchievementInfo()
  {
    level = Mathf.Clamp(level, 0, maxLevel);

    switch (level)
    {
      case 0:
        targetNum = 5;
        break;
      case 1:
        targetNum = 10;
        break;
      case 2:
        targetNum = 25;
        break;
      case 3:
        targetNum = 50;
        break;
      case 4:
        targetNum = 75;
        break;
      case 5:
        targetNum = 100;
        break;
      case 6:
        targetNum = 125;
        break;
      case 7:
        targetNum = 150;
        break;
      case 8:
        targetNum = 175;
        break;
      case 9:
        targetNum = 200;
        break;
      case 10:
        targetNum = 250;
        break;
    }

    reward = targetNum;
  }

  public override void onNotify(MissionTargetID id, string info)
  {
    if (targetID == id)
    {
      onCollect(0);
    }
  }

  /// <summary>
  /// Rereads the sub ship total and fires the claim check only on the update that crosses the
  /// target.
  /// </summary>
  public override void onCollect(int amount)
  {
    int oldcollected = collected;
    int count = ProfileManager.Instance.GetMyProfile().GetTotalUpgradedSubShipLevel();
    collected = count;
    if (oldcollected < targetNum && collected >= targetNum)
    EventManager.TriggerEvent("CheckQuestOrAchievementClaim");
  }

  public override bool IsCompleted()
  {
    int count = ProfileManager.Instance.GetMyProfile().GetTotalUpgradedSubShipLevel();
    collected = count;
    if (collected >= targetNum)
    {
      return true;
    }
    return false;
  }
}

/// <summary>
/// Same tiers and reward rule again, counting power core upgrade levels from the profile.
/// </summary>
public class UpgradeCorePowerAchievement : Achievement
{
  public UpgradeCorePowerAchievement(int _id, int _level, string _des) : base(_id, _level, _des, MissionTargetID.UPGRADE_COREPOWER)
  {
    maxLevel = 10;
  }

  public override void init()
  {
    isClaimed = ProfileManager.Instance.GetMyProfile().IsCompletedAchievement(id);
    int count = ProfileManager.Instance.GetMyProfile().GetTotalUpgradedPowerCoreLevel();
    collected = count;
    UpdateAchievementInfo();
  }

  public override void onUpLevel()
  {
    if (level < maxLevel)
    {
      ProfileManager.Instance.GetMyProfile().LevelUpAchievement(id);
      level++;
      isClaimed = false;
      UpdateAchievementInfo();
    }
  }

  void UpdateAchievementInfo()
  {
    level = Mathf.Clamp(level, 0, maxLevel);

    switch (level)
    {
      case 0:
        targetNum = 5;
        break;
      case 1:
        targetNum = 10;
        break;
      case 2:
        targetNum = 25;
        break;
      case 3:
        targetNum = 50;
        break;
      case 4:
        targetNum = 75;
        break;
      case 5:
        targetNum = 100;
        break;
      case 6:
        targetNum = 125;
        break;
      case 7:
        targetNum = 150;
        break;
      case 8:
        targetNum = 175;
        break;
      case 9:
        targetNum = 200;
        break;
      case 10:
        targetNum = 250;
        break;
    }

    reward = targetNum;
  }

  public override void onNotify(MissionTargetID id, string info)
  {
    if (targetID == id)
    {
      onCollect(0);
    }
  }

  public override void onCollect(int amount)
  {
    int oldcollected = collected;
    int count = ProfileManager.Instance.GetMyProfile().GetTotalUpgradedPowerCoreLevel();
    collected = count;
    if (oldcollected < targetNum && collected >= targetNum)
    EventManager.TriggerEvent("CheckQuestOrAchievementClaim");
  }

  /// <summary>
  /// Refreshes collected from the profile's power core total before comparing it with the target.
  /// </summary>
  public override bool IsCompleted()
  {
    int count = ProfileManager.Instance.GetMyProfile().GetTotalUpgradedPowerCoreLevel();
    collected = count;
    if (collected >= targetNum)
    {
      return true;
    }
    return false;
  }
}
