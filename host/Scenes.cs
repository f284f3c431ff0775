// The host's scene and prefab table: what each scene that the code loads holds, and which
// component a prefab field or pool name carries. Data only; the engine stand-in builds and fills.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

public static partial class Scenes
{
    public const string First = "Loading";

    // GUIManager's popup prefab fields: the popup class each carries and the id it registers under.
    static readonly Dictionary<string, KeyValuePair<Type, UIID>> Popups = new Dictionary<string, KeyValuePair<Type, UIID>>
    {
        { "m_PopupAskLife", Pop(typeof(PopupAskLife), UIID.ASK_LIFE) },
        { "m_PopupAskRevive", Pop(typeof(PopupAskRevive), UIID.ASK_REVIVE) },
        { "m_PopupBossResult", Pop(typeof(PopupBossModeResult), UIID.BOSS_MODE_RESULT) },
        { "m_PopupBox", Pop(typeof(PopupBox), UIID.BOX) },
        { "m_PopupBuyPreBooster", Pop(typeof(PopupBuyPrebooster), UIID.BUY_PREBOOSTER) },
        { "m_PopupCard", Pop(typeof(PopupCard), UIID.CARD) },
        { "m_PopupQuest", Pop(typeof(PopupQuest), UIID.DAILY_QUEST) },
        { "m_PopupDailyBenefit", Pop(typeof(PopupDailyBenefit), UIID.DAILY_BENEFIT) },
        { "m_PopupReselect", Pop(typeof(PopupReSelect), UIID.RESELECT) },
        { "m_PopupMapDetails", Pop(typeof(PopupMapDetails), UIID.MAP_DETAILS) },
        { "m_PopupGameRankingBoard", Pop(typeof(PopupGameRankingBoard), UIID.GAME_RANKING_BOARD) },
        { "m_PopupIAP", Pop(typeof(PopupInAppManager), UIID.InApp) },
        { "m_PopupStarterPack", Pop(typeof(StarterPack), UIID.IAPStarterPack) },
        { "m_PopupAskReselect", Pop(typeof(PopupAskReselect), UIID.ASK_RESELECT) },
        { "m_PopupRankingBoard", Pop(typeof(PopupRankingBoard), UIID.RANKING_BOARD) },
        { "m_PopupRateMe", Pop(typeof(PopupRateGame), UIID.RateGame) },
        { "m_PopupError", Pop(typeof(PopupMessage), UIID.MESSAGE) },
        { "m_PopupOnlineRewards", Pop(typeof(PopupOnlineRewards), UIID.ONLINE_REWARDS) },
        { "m_PopupPauseCampain", Pop(typeof(PopupPause), UIID.PAUSE) },
        { "m_PopupPauseEndless_Trial", Pop(typeof(PopupPauseEndless), UIID.PAUSE_ENDLESS) },
        { "m_PopupPvPResult", Pop(typeof(PopupPvPResult), UIID.PVP_RESULT) },
        { "m_PopupPvpConfirmQuit", Pop(typeof(PopupPvPConfirmQuit), UIID.PVP_CONFIRM_QUIT) },
        { "m_PopupQuitGame", Pop(typeof(PopupQuitGame), UIID.QuitGame) },
        { "m_PopupTutorial", Pop(typeof(PopupTutorial), UIID.Tutorial) },
        { "m_PopupUnlockShipSuccess", Pop(typeof(PopupUnlockSkill_ShipSucess), UIID.UnlockSkill_ShipSucess) },
        { "m_PopupSettings", Pop(typeof(PopupSettings), UIID.SETTING) },
        { "m_PopupSpecialPack", Pop(typeof(PopupSpecialPack), UIID.SPECIAL_PACK) },
        { "m_PopupSpecialOffer", Pop(typeof(PopupSpecialOffer), UIID.SpecialOffer) },
        { "m_PopupSpin", Pop(typeof(PopupSpin), UIID.SPIN) },
        { "m_PopupSubscription", Pop(typeof(PopupSubcription), UIID.SUBCRIPTION) },
        { "m_PopupRewards", Pop(typeof(PopupRewards), UIID.REWARDS) },
        { "m_PopupRewardVideo", Pop(typeof(Defender.PopupRewardVideo), UIID.REWARD_VIDEO) },
        { "m_PopupRegisterName", Pop(typeof(PopupRegisterName), UIID.PVP_REGISTER_NAME) },
        { "m_PopupResult", Pop(typeof(PopupResult), UIID.RESULT) },
        { "m_PopupUpgradeRemind", Pop(typeof(PopupUpgradeRemind), UIID.UPGRADE_REMIND) },
        { "m_PopupUpgradeShop", Pop(typeof(PanelShop), UIID.UPGRADE) },
        { "m_PopupSkill", Pop(typeof(PopupUpgradeSkill), UIID.UPGRADE_SKILL) },
        { "m_PopupUpgradeRank", Pop(typeof(PopupUpgradeRank), UIID.UPGRADE_RANK) },
        { "m_PopupVip", Pop(typeof(PopupVipRank), UIID.VIP_RANK) },
        { "m_BossRank", Pop(typeof(PopupBossRank), UIID.BOSS_RANK) },
    };

    // Popup prefabs are saved inactive: an instance wakes (and registers) when ShowUIPopup shows it.
    // The map details' and the skills popup's openers set them up before showing them, with what
    // their Awake made: those two are saved active.
    static readonly HashSet<string> ActivePopups = new HashSet<string> { "m_PopupMapDetails", "m_PopupSkill" };

    // Serialized arrays and lists that a scene fills with this many entries; any other one is empty.
    static readonly Dictionary<string, int> Sizes = new Dictionary<string, int>
    {
        { "UISelectPlayModeController._ColorTextMode", 2 },
        { "UISelectPlayModeController._SpriteNormalMode", 3 },
        { "UISelectPlayModeController._SpriteHardMode", 3 },
        { "UISelectPlayModeController._SpriteCrazyMode", 3 },
        { "LevelActiveManager.ListLevel", 50 },
        { "LevelActiveManager._ViewX", 50 },
        { "LevelActiveManager._SpriteLevelNormalActive", 4 },
        { "LevelActiveManager._SpriteLevelBossActive", 4 },
        { "PanelMainQuest.m_UIMainQuests", 5 },
        { "UIPanelNotificationIngame.m_NotifiQuestIngames", 5 },
        { "PanelIngame.m_SkillButtonSprites", 5 },
        { "SoundManager.m_ExplosionFxes", 3 },
        { "PopupResult.m_UIMainQuestIngames", 5 },
        { "PopupResult.m_LabelMissions", 3 },
        { "PopupResult.m_ImageCompletedMissions", 3 },
        { "PopupResult._StateMissionReward", 3 },
        { "SoundManager.m_ShootingFxes", 5 },
        { "PanelIngame.m_BoosterImages", 6 },
        { "UIMainControlButton._spriteButton", 2 },
        { "UIMainControlButton._colorIcon", 2 },
        { "PanelShop._spriteButtonShipState", 2 },
        { "PanelShop._spriteButtonMiniShipState", 2 },
        { "PanelShop._spriteButtonCoreState", 2 },
        { "PanelShop.m_Notifications", 3 },
        { "UIShopItemInfo._Stars", 6 },
        { "UIShopItemInfo._BGStars", 6 },
        { "UIShopItemInfo._LevelTiles", 10 },
        { "GameRankingPlayerItem.backgrounds", 4 },
        { "GameRankingPlayerItem.iconRankBackgrounds", 3 },
        { "StarterPack._ButtonPacks", 4 },
        { "StarterPack._ImagePackIcon", 4 },
        { "StarterPack._ImagePackBought", 4 },
        { "StarterPack.m_ListPackages4Item", 4 },
        { "StarterPack.m_ListPackages3Item", 3 },
        { "StarterPack.m_ItemSprites", 40 },
        { "PopupMapDetails.m_Tails", 6 },
        { "PopupMapDetails.m_MainShips", 6 },
        { "PopupMapDetails.m_SubShip", 2 },
        { "PopupMapDetails.m_SubShip1Tails", 6 },
        { "PopupMapDetails.m_SubShip2Tails", 6 },
        { "PopupMapDetails.m_UISubShips1", 6 },
        { "PopupMapDetails.m_UISubShips2", 6 },
        { "PopupMapDetails.m_Missions", 3 },
        { "PopupMapDetails.m_LabelMissions", 3 },
        { "PopupMapDetails.m_MissionCompletedImage", 3 },
        { "PopupMapDetails.m_ButtonAddPreBoosters", 4 },
        { "PopupMapDetails.m_UISuperBoosters", 2 },
        { "PopupInAppManager._SpriteStateTabPack", 2 },
        { "PopupInAppManager._SpriteStateTabGold", 2 },
        { "PopupInAppManager._SpriteStateTabGem", 2 },
        { "PopupDailyGift.Gifts", 28 },
        { "PopupDailyGift._spriteGiftLayout", 4 },
        { "PopupDailyGift._boosterSprite", 10 },
        { "PopupDailyGift._Gift2Sprites", 2 },
        { "PopupOnlineRewards.m_ImageItems", 5 },
        { "PopupOnlineRewards.m_LabelAmounts", 5 },
        { "PopupOnlineRewards.m_LabelTimes", 5 },
        { "PopupOnlineRewards.m_ButtonClaims", 5 },
        { "PopupOnlineRewards.m_ClaimedMarks", 5 },
        { "PopupVipRank.m_Sprites", 27 },
        { "PopupVipRank.m_CardSprites", 7 },
        { "PopupVipRank.m_ButtonSprites", 3 },
        { "PopupSpin.m_SlotImage", 12 },
        { "PopupSpin.m_RewardImages", 12 },
        { "PopupSpin.m_HightlightImages", 12 },
        { "PopupSpin.m_SlotSprite", 12 },
        { "PopupSpin.m_PrizeSprite", 12 },
        { "PopupSpin.m_ButtonFreeSprites", 2 },
        { "PopupSpin.m_ButtonAdsSprites", 2 },
        { "PopupSpin.m_RewardAmounts", 12 },
        { "PopupBox.m_EpicBoxPos", 5 },
        { "PopupBox.m_NormalBoxPos", 3 },
        { "PopupBox.m_RewardSprites", 21 },
        { "PopupBox.m_EpicRewardSprites", 23 },
        { "PopupBox.m_ButtonSprites", 4 },
        { "PopupBox.m_BoxSprites", 2 },
        { "DailySaleMananager.m_PackIcons", 4 },
        { "DailySaleMananager.m_DailySaleIcons", 7 },
        { "PopupSpecialOffer.SpritesItemSale", 6 },
        { "PopupSubcription.m_PremiumSprites", 2 },
        { "PopupMapDetails.m_ButtonPreBoosters", 4 },
        { "PopupMapDetails._StateCompleteMisson", 3 },
        { "ThunderEffect.m_SpriteList", 3 },
    };


    // Pool and prefab names: the components each prefab carries. An enemy's pool name is its spawner
    // object's name; a name that is not listed here is a class of the game's own of that name.
    static readonly Dictionary<string, Type[]> Prefabs = new Dictionary<string, Type[]>
    {
        { "Bullet_1", new[] { typeof(Bullet_1) } },
        { "Bullet_4", new[] { typeof(Bullet) } },
        { "Bullet_10", new[] { typeof(Bullet) } },
        { "Bullet_11", new[] { typeof(Bullet) } },
        { "Bullet_12", new[] { typeof(Bullet), typeof(Bullet12ColorController) } },
        { "Explosion_1", new[] { typeof(Effect) } },
        { "Explosion_2", new[] { typeof(Effect) } },
        { "Explosion_3", new[] { typeof(Effect) } },
        { "Explosion_7", new[] { typeof(Effect) } },
        { "Explosion_8", new[] { typeof(Effect) } },
        { "Explosion_9", new[] { typeof(Effect) } },
        { "SpecialExplosionFx", new[] { typeof(Effect) } },
        { "EffectSpark2", new[] { typeof(Effect) } },
        { "GoldItem", new[] { typeof(MiscItem) } },
        { "HpBar", new[] { typeof(HPBar) } },
        { "Dot", new Type[0] },
        { "MagnetSpine", new Type[0] },
        { "RainEffect", new Type[0] },
        { "Enemy101", new[] { typeof(Enemy) } },
        { "SubFighter_1", new[] { typeof(Character) } },
        { "SubFighter_2", new[] { typeof(Character) } },
        { "SubFighter_3", new[] { typeof(Character) } },
        { "SubFighter_4", new[] { typeof(Character) } },
        { "SubFighter_5", new[] { typeof(Character) } },
    };

    // A ship's gun: the weapon class and its shot pattern. Enemies not listed carry a plain one.
    static readonly Dictionary<string, Type[]> Guns = new Dictionary<string, Type[]>
    {
        { "SubFighter_1", new[] { typeof(WeaponSubShip1), typeof(SPSubShipShoot1) } },
        { "SubFighter_2", new[] { typeof(WeaponSubShip2), typeof(SPSubShipShoot2) } },
        { "SubFighter_3", new[] { typeof(WeaponSubShip3), typeof(SPLightningShoot) } },
        { "SubFighter_4", new[] { typeof(WeaponSubShip4), typeof(SPSubShipShoot4) } },
        { "SubFighter_5", new[] { typeof(WeaponSubShip5), typeof(SPSubShipShoot5) } },
        { "Enemy", new[] { typeof(MainPart), typeof(SPNWayShoot) } },
    };

    static readonly Dictionary<string, Type[]> PrefabsByPrefix = new Dictionary<string, Type[]>
    {
        { "Map_", new[] { typeof(BackgroundController) } },
        { "Wing_", new[] { typeof(WingController) } },
        { "MainSpine_", new[] { typeof(Spine.Unity.SkeletonAnimator), typeof(Animator), typeof(MeshRenderer) } },
        // Ship 4's image also holds its special shot's two side guns.
        { "MainSpine_4", new[] { typeof(Spine.Unity.SkeletonAnimator), typeof(Animator), typeof(MeshRenderer), typeof(MainSpine4Controller) } },
    };

    // A first child that a prefab holds, by name prefix: the ship's image holds its ability effect.
    static readonly Dictionary<string, Type[]> FirstChildByPrefix = new Dictionary<string, Type[]>
    {
        { "MainSpine_", new[] { typeof(AbilityPowerStartEffect) } },
    };

    // The campaign's maps "Maps/Level_<n>": one row a spawner, enemy id and its pool name, spawner
    // level, height above the start and the points where its enemies appear. Every fifth level is
    // a boss level: its map ends with the boss.
    static readonly object[][] NormalMap =
    {
        new object[] { 101, "Enemy101", 1, 8f, new[] { new Vector3(0f, 0f, 0f) } },
        new object[] { 101, "Enemy101", 1, 10f, new[] { new Vector3(-0.2f, 0f, 0f), new Vector3(0.2f, 0f, 0f) } },
        new object[] { 142, "Enemy142", 1, 14f, new[] { new Vector3(0f, 0f, 0f) } },
    };

    static readonly object[][] BossLevelMap =
    {
        new object[] { 101, "Enemy101", 1, 8f, new[] { new Vector3(0f, 0f, 0f) } },
        new object[] { 309, "Enemy309", 1, 14f, new[] { new Vector3(0f, 0f, 0f) } },
    };

    static readonly string[] CharacterOwnParts = { "m_CorePart", "m_SubPart", "m_HpBar", "m_Owner" };

    // The children a field's object holds, in order, each with its components: code that reads them
    // by index.
    static readonly Dictionary<string, Type[][]> Children = new Dictionary<string, Type[][]>
    {
        { "PopupResult._LayoutX2", new[] { new Type[0], new Type[0] } },
        { "PopupResult._StateMissionReward", new[] { new Type[0], new[] { typeof(UnityEngine.UI.Text) } } },
        { "PopupMapDetails._StateCompleteMisson", new[] { new Type[0], new[] { typeof(UnityEngine.UI.Text) } } },
    };

    static readonly Type[] ModeButton = { typeof(RectTransform), typeof(UnityEngine.UI.Image), typeof(UnityEngine.UI.Button), typeof(UnityEngine.UI.LayoutElement) };
    static readonly Type[] TabButton = { typeof(RectTransform), typeof(UnityEngine.UI.Image), typeof(UnityEngine.UI.Button) };
    // A mode button of the map details animates its locked and unlocked looks.
    static readonly Type[] AnimatedButton = { typeof(RectTransform), typeof(UnityEngine.UI.Image), typeof(UnityEngine.UI.Button), typeof(Animator) };

    // Objects that a field holds with more components than the field's own type.
    static readonly Dictionary<string, Type[]> FieldComponents = new Dictionary<string, Type[]>
    {
        { "LevelActiveManager._StarPrefab", new[] { typeof(RectTransform), typeof(UnityEngine.UI.Image) } },
        { "UISelectPlayModeController._ButtonNormalMode", ModeButton },
        { "UISelectPlayModeController._ButtonHardMode", ModeButton },
        { "UISelectPlayModeController._ButtonCrazyMode", ModeButton },
        { "PopupInAppManager._btOpenTabPack", TabButton },
        { "PopupInAppManager._btOpenTabGem", TabButton },
        { "PopupInAppManager._btOpenTabGold", TabButton },
        { "PopupMapDetails._ButtonNormalMode", AnimatedButton },
        { "PopupMapDetails._ButtonHardMode", AnimatedButton },
        { "PopupMapDetails._ButtonCrazyMode", AnimatedButton },
        // A rank-up's success view plays its clip when it is shown.
        { "PopupUpgradeRank.m_UIUpgradeSuccess", new[] { typeof(RectTransform), typeof(UIUpgradeSuccess), typeof(Animator) } },
    };

    // Fields that hold a prefab: the component the prefab carries.
    static readonly Dictionary<string, Type> FieldPrefabs = new Dictionary<string, Type>
    {
        { "PanelShop.ShipPrefabContent", typeof(UIShopItemInfo) },
        { "PanelShop.SubShipPrefabContent", typeof(UIShopItemInfo) },
        { "PanelShop.CorePowerPrefabContent", typeof(UIShopItemInfo) },
        { "PopupVipRank.m_UIClaimedRewardsPrefab", typeof(UIItemPack) },
        { "PopupVipRank.m_UIBenefitPrefab", typeof(UIItemPack) },
        { "PopupBox.m_UIBoxRewardPrefab", typeof(UIItemPack) },
        { "PopupGameRankingBoard.PlayerInfoPrefab", typeof(GameRankingPlayerItem) },
        { "PopupInviteFriends.ItemFriend", typeof(FacebookPlayerItem) },
        { "PopupInAppManager.m_UIIAPPackagePrefab", typeof(UIIAPPackage) },
        { "PopupInAppManager.m_UIIAPPackage2Prefab", typeof(UIItemIAPPackage) },
    };

    // Fields that hold a game component on a child of their own, or an object with this component.
    static readonly Dictionary<string, Type> ChildComponents = new Dictionary<string, Type>
    {
        { "UIShopItemInfo.m_UICraftProgressBar", typeof(UIProgressBar) },
        { "PopupUpgradeRank.m_UIRankProgressBar", typeof(UIProgressBar) },
        { "PanelShop.m_PanelShip", typeof(UnityEngine.UI.ScrollRect) },
        { "PopupGameRankingBoard.myRank", typeof(GameRankingPlayerItem) },
        { "PopupInAppManager.m_IAPDoubleCoinPack", typeof(IAPDoubleCoin) },
        { "PopupInAppManager.m_UIScrollContent", typeof(UIScrollContent) },
        { "PopupInAppManager.m_TradingGoldPrefab", typeof(IAPExchange) },
        { "PopupInAppManager.m_TradingGemPrefab", typeof(IAPDesposit) },
        { "PopupSpecialOffer.m_SaleOffGroup", typeof(UISpecialOfferSale) },
    };

    // Fields that hold an object made inside the object of another field of the same component.
    static readonly Dictionary<string, string> Inside = new Dictionary<string, string>
    {
        { "PanelShop._ShipContentParent", "m_PanelShip" },
        { "PanelShop._SubShipContentParent", "m_PanelMiniShip" },
        { "PanelShop._CorePowerContentParent", "m_PanelCorePower" },
        { "PopupInAppManager.m_TradingGoldPrefab", "m_TradingGoldParent" },
        { "PopupInAppManager.m_TradingGemPrefab", "m_TradingGemParent" },
        // The box popup's parts that its code shows and hides with their panels.
        { "PopupBox.m_LabelRemainningNormalBox", "m_PanelRemainingNormalBox" },
        { "PopupBox.m_LabelRemainningEpicBox", "m_PanelRemainingEpicBox" },
        { "PopupBox.m_LabelNormalBoxCooldown", "m_PanelNormalBoxCooldown" },
        { "PopupBox.m_PanelNormalRewards", "m_PanelRewards" },
        { "PopupBox.m_PanelEpicRewards", "m_PanelRewards" },
        { "PopupBox.m_ButtonWatch", "m_PanelBuyBox" },
        { "PopupBox.m_ButtonBuy", "m_PanelBuyBox" },
        { "PopupBox.m_ButtonBuyIAP", "m_PanelBuyBox" },
        { "PopupBox.m_LabelBuyingTitle", "m_PanelBuyBox" },
        { "PopupBox.m_LabelOpenPrice", "m_PanelBuyBox" },
        { "PopupBox.m_ImageCurrency", "m_PanelBuyBox" },
        { "PopupBox.m_ImageBuyBox", "m_PanelBuyBox" },
        { "PopupBox.m_ImageIAPBox", "m_PanelBuyBox" },
        { "PopupBox.m_LabelIAPBuyAmount", "m_PanelBuyBox" },
        { "PopupBox.m_LabelIAPPrice", "m_PanelBuyBox" },
        { "PopupBox.m_LabelBoxDes", "m_PanelBuyBox" },
        { "PopupBox.m_LabelWatchCooldown", "m_PanelBuyBox" },
    };

    // Array fields whose entries are made each inside the object of another field, in order.
    static readonly Dictionary<string, string[]> InsideEach = new Dictionary<string, string[]>();

    // Serialized strings that a scene sets: the database paths; the root is the one the event console writes to.
    static readonly Dictionary<string, string> Strings = new Dictionary<string, string>
    {
        { "FirebaseDB.PVP_RANKING_DB", "UserData" },
        { "FirebaseDB.GAME_GLOBAL_RANKING_DB", "GameGlobalRanking" },
        { "FirebaseDB.GAME_NATION_RANKING_DB", "GameNationRanking" },
        { "FirebaseDB.PVP_GLOBAL_RANKING_DB", "PvPGlobalRanking" },
        { "FirebaseDB.PVP_RANKING_1", "PvPRanking1" },
        { "FirebaseDB.PVP_RANKING_2", "PvPRanking2" },
        { "FirebaseDB.PVP_RANKING_3", "PvPRanking3" },
        { "FirebaseDB.PVP_RANKING_4", "PvPRanking4" },
        { "FirebaseDB.PVP_RANKING_5", "PvPRanking5" },
    };


    // Labels that a prefab's buttons carry.
    static readonly Dictionary<string, string> Labels = new Dictionary<string, string>
    {
        { "PopupDailyGift._btClaim", "CLAIM" },
        { "PopupDailyGift._btClose", "CLOSE" },
    };

    // Numbers that a popup or gun prefab sets in its serialized fields.
    static readonly Dictionary<string, object> Values = new Dictionary<string, object>
    {
        { "SPNWayShoot.m_TotalWay", 1 },
        { "PopupSpin.m_TimeSpeedUp", 1f },
        { "PopupSpin.m_AccelerationUp", 200f },
        { "PopupSpin.m_AccelerationDown", 100f },
    };

    // Scrolling strips (a RectTransform field) and how many cells each holds.
    static readonly Dictionary<string, int> Strips = new Dictionary<string, int>
    {
        { "PopupBox.m_RewardNormalBoxViewContent", 10 },
        { "PopupBox.m_RewardEpicBoxViewContent", 10 },
    };

    // A further component on a field's object (or on each entry of an array field).
    static readonly Dictionary<string, Type[]> Extras = new Dictionary<string, Type[]>
    {
        { "PopupQuest.m_CompletedMarks", new[] { typeof(Animator) } },
        { "PopupDailyGift.Gifts", new[] { typeof(CanvasGroup) } },
        { "PopupVipRank.m_ButtonClaim", new[] { typeof(DG.Tweening.DOTweenAnimation) } },
        { "PopupSpin.m_ButtonFree", new[] { typeof(DG.Tweening.DOTweenAnimation) } },
        { "PopupMapDetails.m_ButtonPreBoosters", new[] { typeof(UnityEngine.UI.Image), typeof(UIPreBooster) } },
    };

    // The main menu's mode panels that are a screen of their own: the PvP lobby, the boss event screen.
    static readonly Dictionary<string, Type> ModePanels = new Dictionary<string, Type>
    {
        { "_PanelPvP", typeof(PhotonGUIManager) },
    };

    // Fields of a part that refer to the popup or pattern it sits in.
    static readonly HashSet<string> InParent = new HashSet<string>
    {
        "IAPExchange._PopupInAppManager",
        "UIShip.m_PopupMapDetails",
        "UISubShip.m_PopupMapDetails",
        "Boss9LaserTakeDamage._ShootControl",
    };

    // Fields that hold a component on the owner's own object: an animator whose clips call its handlers.
    static readonly HashSet<string> Own = new HashSet<string>
    {
        "UIMainQuest.m_Animator",
    };

    // Animation clips that end in an event: by the animator's component and the trigger that plays
    // the clip (the component alone for the clip that plays when its object is enabled), the
    // handler that the event calls.
    static readonly Dictionary<string, string> ClipEvents = new Dictionary<string, string>
    {
        { "UIUpgradeSuccess", "OnChangeImage" },
    };

    static KeyValuePair<Type, UIID> Pop(Type type, UIID id)
    {
        return new KeyValuePair<Type, UIID>(type, id);
    }

    public static void Register()
    {
        SkillsTable();
        IngameTable();
        QuestsTable();
        EndlessTable();
        PvPTable();
        BossTable();
        SceneBuilder.FieldHook = FieldFor;
        SceneBuilder.PrefabTable = PrefabFor;
        SpriteManager.PrefabTable = PrefabFor;
        Animator.ClipEvents = ClipEvents;
        SceneManager.SceneTable[First] = () =>
        {
            Root(typeof(GameManager), typeof(AnalyticsManager), typeof(AppsFlyerManager));
            Root(typeof(ProfileManager));
            Root(typeof(SoundManager));
            Root(typeof(SpineTextureManager));
            Root(typeof(SpriteManager));
            Root(typeof(PhotonNetworkManager));
            Root(typeof(FirebaseDB));
            Root(typeof(Defender.FirebaseManager));
            Root(typeof(Purchaser));
            Root(typeof(AdsManager), typeof(IronSourceMediationController), typeof(AdmobMediationController));
            Common();
            Root(typeof(GUIManager));
        };
        SceneManager.SceneTable["InitScene"] = () =>
        {
            Transform canvas = Common();
            Ui<PanelStartMenu>(canvas, UIID.MAIN_MENU);
        };
        SceneManager.SceneTable["MainMenu"] = () =>
        {
            Transform canvas = Common();
            Ui<PanelMainMenu>(canvas, UIID.MAIN_MENU);
            Ui<PanelMainQuest>(canvas, UIID.MAIN_QUEST);
            RewardPools();
            Ui<PopupDailyGift>(canvas, UIID.DAILY_GIFT).gameObject.SetActive(false);
            Ui<PopupInviteFriends>(canvas, UIID.INVITE_FRIENDS).gameObject.SetActive(false);
            SceneBuilder.Create("UIMainControl2Button", canvas, typeof(RectTransform), typeof(UIMainControl2Button));
            SceneBuilder.Create("MyDropDown", canvas, typeof(RectTransform), typeof(MyDropDown));
            SceneBuilder.Create("UIHudMainMenu", canvas, typeof(RectTransform), typeof(UIHudMainMenu));
            SceneBuilder.Create("DailySaleMananager", canvas, typeof(RectTransform), typeof(Defender.DailySaleMananager));
            // The bar starts with none of its panels open.
            SceneBuilder.Create("UIMainControlButton", canvas, typeof(RectTransform), typeof(UIMainControlButton)).GetComponent<UIMainControlButton>()._UICanvasCurrent = null;
        };
        SceneManager.SceneTable["Level_Scene"] = () =>
        {
            PlayScene();
        };
    }

    // A play scene: the in-game panel, the camera that flies up with its borders, and the
    // player's fighter.
    static Transform PlayScene()
    {
        Transform canvas = Common();
        Root(typeof(AIController));
        Root(typeof(ItemManager));
        Root(typeof(EnviromentController));
        Root(typeof(HpBarManager));
        PanelIngame ingame = Ui<PanelIngame>(canvas, UIID.INGAME);
        ingame.m_LeftBorder.position = new Vector3(-2.9f, 0f, 0f);
        ingame.m_RightBorder.position = new Vector3(2.9f, 0f, 0f);
        foreach (UnityEngine.UI.Image arc in ingame.m_BoosterImages)
        {
            arc.gameObject.AddComponent<Animator>();
        }
        ingame.m_WinEffect.gameObject.AddComponent<Animator>();
        ingame.m_DefeatEffect.gameObject.AddComponent<Animator>();
        // The PvP warning waits hidden until a ship falls.
        ingame.m_UIPvPWarning.gameObject.SetActive(false);
        // The camera flies up; spawners start when its top border reaches them.
        CameraController camera = Camera.main.gameObject.AddComponent<CameraController>();
        SceneBuilder.Fill(camera);
        camera.IsMainCamera = true;
        camera.m_Speed = 2f;
        Border(camera.m_TopBorder, "TopBorderWall", new Vector3(0f, 5.2f, 0f), new Vector2(6f, 0.4f));
        Border(camera.m_BottomBorder, "BorderWall", new Vector3(0f, -5.2f, 0f), new Vector2(6f, 0.4f));
        Border(camera.m_LeftBorder, "BorderWall", new Vector3(-2.9f, 0f, 0f), new Vector2(0.2f, 11f));
        Border(camera.m_RightBorder, "BorderWall", new Vector3(2.9f, 0f, 0f), new Vector2(0.2f, 11f));
        Fighter fighter = Ship(typeof(Fighter), IngameType.MAIN_FIGHTER, "Player").GetComponent<Fighter>();
        fighter.IsMainPlayer = true;
        fighter.m_MainParts.Add(fighter.m_WeaponMainPlayer);
        Root(typeof(Player)).GetComponent<Player>().m_Fighter = fighter;
        return canvas;
    }

    // Every scene has its event manager, a main canvas (GUIManager finds it by name), a camera and an
    // event system.
    static Transform Common()
    {
        Root(typeof(EventManager));
        GameObject camera = SceneBuilder.Create("Main Camera", null, typeof(Camera));
        camera.tag = "MainCamera";
        // PopupSpin takes the camera's first child as its prize effect.
        SceneBuilder.Create("Effect", camera.transform);
        SceneBuilder.Create("EventSystem", null, typeof(EventSystem));
        return SceneBuilder.Create("MainCanvas", null, typeof(Canvas)).transform;
    }

    // A ship or enemy: its class with a circle collider and a rigidbody on the same object, its
    // weapon as the first main part.
    static GameObject Ship(Type type, IngameType ingameType, string tag)
    {
        GameObject go = SceneBuilder.Create(type.Name, null, typeof(CircleCollider2D), typeof(Rigidbody2D), type);
        go.tag = tag;
        Character character = (Character)go.GetComponent(type);
        character.m_IngameType = ingameType;
        return go;
    }

    static void Border(Transform border, string tag, Vector3 position, Vector2 size)
    {
        border.gameObject.tag = tag;
        border.localPosition = position;
        BoxCollider2D box = border.gameObject.AddComponent<BoxCollider2D>();
        box.size = size;
        box.isTrigger = true;
    }

    static GameObject Root(params Type[] components)
    {
        return SceneBuilder.Create(components[0].Name, null, components);
    }

    static T Ui<T>(Transform canvas, UIID id) where T : UICanvas
    {
        T ui = SceneBuilder.Create(typeof(T).Name, canvas, typeof(RectTransform), typeof(T)).GetComponent<T>();
        ui.m_ID = id;
        // Awake registered the canvas before the scene set its id.
        GUIManager.Instance.RegisterUI(ui);
        return ui;
    }

    static GameObject PrefabFor(string name)
    {
        if (name.StartsWith("Maps/Level_"))
        {
            return Map(int.Parse(name.Substring("Maps/Level_".Length)) % 5 == 0 ? BossLevelMap : NormalMap);
        }
        Type[] components = null;
        foreach (KeyValuePair<string, Type[]> prefix in PrefabsByPrefix)
        {
            if (name.StartsWith(prefix.Key))
            {
                components = prefix.Value;
            }
        }
        if (components == null && !Prefabs.TryGetValue(name, out components))
        {
            Type own = typeof(GameManager).Assembly.GetType(name);
            if (own == null)
            {
                return null;
            }
            components = new[] { own };
        }
        GameObject prefab = SceneBuilder.CreatePrefab(name, components);
        foreach (KeyValuePair<string, Type[]> prefix in FirstChildByPrefix)
        {
            if (name.StartsWith(prefix.Key))
            {
                SceneBuilder.Create(prefix.Value[0].Name, prefab.transform, prefix.Value);
            }
        }
        Component main = components.Length > 0 ? prefab.GetComponent(components[0]) : null;
        if (main is Character || main is Bullet || main is IngameItem)
        {
            prefab.AddComponent<CircleCollider2D>().isTrigger = true;
        }
        if (main is Boss)
        {
            // A boss's body collider is the one its fight turns off, so that its parts take the hits.
            ((Boss)main).m_Collider = prefab.GetComponent<CircleCollider2D>();
        }
        if (main is Boss9)
        {
            // Boss9 hovers 3 above the screen's middle, over the fighter.
            ((Boss9)main).paths[0].transform.localPosition = new Vector3(0f, 3f, 0f);
        }
        if (main is SuperBoom)
        {
            // The blast: bullets and enemies within 3 of the fighter are hit.
            CircleCollider2D blast = prefab.AddComponent<CircleCollider2D>();
            blast.isTrigger = true;
            blast.radius = 3f;
            prefab.tag = "SuperBoom";
        }
        if (main is Bullet)
        {
            // A clearing blast finds bullets by their tag.
            prefab.tag = "Bullet";
        }
        if (main is Enemy)
        {
            prefab.tag = "Enemy";
            ((Enemy)main).m_IngameType = IngameType.ENEMY;
        }
        Type[] gun;
        if (main is Character && (Guns.TryGetValue(name, out gun) || Guns.TryGetValue("Enemy", out gun)))
        {
            Gun((Character)main, "Gun", gun);
        }
        return prefab;
    }

    // A weapon part of a ship or boss: a child with the weapon class and its shot pattern, added to
    // the owner's main parts.
    static MainPart Gun(Character owner, string name, Type[] gun)
    {
        GameObject weapon = SceneBuilder.Create(name, owner.transform, gun);
        MainPart part = (MainPart)weapon.GetComponent(gun[0]);
        part.m_ShootPattern = (ShootPattern)weapon.GetComponent(gun[1]);
        SetValues(part.m_ShootPattern);
        owner.m_MainParts.Add(part);
        return part;
    }

    static GameObject Map(object[][] rows)
    {
        GameObject map = SceneBuilder.CreatePrefab("Map", typeof(MapGroup));
        Spawners(map, rows);
        return map;
    }

    // A map's or wave's spawners, one a row: enemy id and its pool name, spawner level, height and
    // the points where its enemies appear.
    static void Spawners(GameObject parent, object[][] rows)
    {
        foreach (object[] row in rows)
        {
            OnceSpawner spawner = SceneBuilder.Create("Spawner", parent.transform, typeof(BoxCollider2D), typeof(OnceSpawner)).GetComponent<OnceSpawner>();
            spawner.GetComponent<BoxCollider2D>().isTrigger = true;
            spawner.m_ID = (int)row[0];
            spawner.m_SpawnerObject.name = (string)row[1];
            spawner.m_Level = (int)row[2];
            spawner.transform.localPosition = new Vector3(0f, (float)row[3], 0f);
            spawner.m_Points = (Vector3[])row[4];
            spawner.m_FindingTag = "TopBorderWall";
            spawner.m_SpawnRate = 0.5f;
        }
    }

    static object FieldFor(Component owner, FieldInfo field)
    {
        string key = owner.GetType().Name + "." + field.Name;
        KeyValuePair<Type, UIID> popup;
        if (owner is GUIManager && Popups.TryGetValue(field.Name, out popup))
        {
            GameObject prefab = SceneBuilder.CreatePrefab(field.Name.Substring(2), typeof(RectTransform), popup.Key);
            ((UICanvas)prefab.GetComponent(popup.Key)).m_ID = popup.Value;
            SetValues(prefab.GetComponent(popup.Key));
            prefab.SetActive(ActivePopups.Contains(field.Name));
            return prefab;
        }
        object backgrounds = owner is SpineTextureManager ? Backgrounds(field.Name) : null;
        if (backgrounds != null)
        {
            return backgrounds;
        }
        if (owner is MyDropDown && field.Name == "_DropdownList")
        {
            // The language list has a Canvas of its own (its blocker sorts just below it) and is
            // hidden until the arrow opens it.
            GameObject list = SceneBuilder.Create(field.Name, owner.transform, typeof(RectTransform), typeof(Canvas));
            list.SetActive(false);
            return list;
        }
        if (owner is MyDropDown && field.Name == "_DropdownItem")
        {
            // The list holds the items, the only children of their parent.
            GameObject items = SceneBuilder.Create("Items", ((MyDropDown)owner)._DropdownList.transform, typeof(RectTransform));
            return SceneBuilder.Create("Item", items.transform, typeof(RectTransform), typeof(UnityEngine.UI.Toggle), typeof(MyDropdownItem)).transform;
        }
        string text;
        if (field.FieldType == typeof(string) && Strings.TryGetValue(key, out text))
        {
            return text;
        }
        if (owner is GUIManager && field.Name == "m_SubCanvas")
        {
            return SceneBuilder.Create("SubCanvas", null, typeof(Canvas));
        }
        Type screen;
        if (owner is UISelectPlayModeController && ModePanels.TryGetValue(field.Name, out screen))
        {
            // A mode's panel is its screen itself, hidden until the mode is chosen.
            GameObject panel = SceneBuilder.Create(field.Name, owner.transform, typeof(RectTransform), screen);
            panel.SetActive(false);
            return panel;
        }
        if (owner is PhotonGUIManager && field.Name == "pmd")
        {
            // The lobby finds the map details popup itself when it starts.
            return SceneBuilder.Empty;
        }
        Type[] components;
        if (FieldComponents.TryGetValue(key, out components))
        {
            return SceneBuilder.Create(field.Name, owner.transform, components).GetComponent(field.FieldType);
        }
        Type[][] children;
        if (Children.TryGetValue(key, out children) && typeof(Component).IsAssignableFrom(field.FieldType))
        {
            GameObject go = SceneBuilder.Create(field.Name, owner.transform, field.FieldType == typeof(Transform) ? new Type[0] : new[] { field.FieldType });
            AddChildren(go, children);
            return go.GetComponent(field.FieldType);
        }
        Type carried;
        if (FieldPrefabs.TryGetValue(key, out carried))
        {
            GameObject prefab = SceneBuilder.CreatePrefab(field.Name, typeof(RectTransform), carried);
            return field.FieldType == typeof(GameObject) ? (object)prefab : prefab.GetComponent(field.FieldType) ?? prefab.transform;
        }
        string outer;
        if (Inside.TryGetValue(key, out outer))
        {
            Transform parent = Outer(owner, outer);
            if (!ChildComponents.TryGetValue(key, out carried) && typeof(Component).IsAssignableFrom(field.FieldType) && !typeof(Transform).IsAssignableFrom(field.FieldType))
            {
                carried = field.FieldType;
            }
            GameObject inner = carried != null
                ? SceneBuilder.Create(field.Name, parent, typeof(RectTransform), carried)
                : SceneBuilder.Create(field.Name, parent, typeof(RectTransform));
            return field.FieldType == typeof(GameObject) ? (object)inner : inner.GetComponent(field.FieldType);
        }
        if (ChildComponents.TryGetValue(key, out carried))
        {
            GameObject child = SceneBuilder.Create(field.Name, owner.transform, typeof(RectTransform), carried);
            return field.FieldType == typeof(GameObject) ? (object)child : child.GetComponent(carried);
        }
        if (InParent.Contains(key))
        {
            return owner.gameObject.GetComponentInParent(field.FieldType, true);
        }
        if (Own.Contains(key))
        {
            return owner.GetComponent(field.FieldType) ?? owner.gameObject.AddComponent(field.FieldType);
        }
        Type[] weapon;
        if (owner is Boss && Guns.TryGetValue(key, out weapon))
        {
            // A boss's weapon parts: children that take hits on a collider of their own, fire with
            // their shot pattern and are the boss's main parts in field order.
            Array weapons = Array.CreateInstance(weapon[0], field.FieldType.IsArray ? Sizes[key] : 1);
            for (int i = 0; i < weapons.Length; i++)
            {
                MainPart gun = Gun((Boss)owner, field.Name + i, weapon);
                gun.m_IngameType = IngameType.ENEMY;
                gun.m_Collider = gun.gameObject.AddComponent<CircleCollider2D>();
                gun.m_Collider.isTrigger = true;
                weapons.SetValue(gun, i);
            }
            return field.FieldType.IsArray ? weapons : weapons.GetValue(0);
        }
        if (field.FieldType.IsArray || (field.FieldType.IsGenericType && field.FieldType.GetGenericTypeDefinition() == typeof(List<>)))
        {
            return Entries(owner, field);
        }
        if (owner is Character && field.Name == "m_Image")
        {
            PartSprite image = SceneBuilder.Create("Image", owner.transform, typeof(PartSprite)).GetComponent<PartSprite>();
            image.m_SpriteType = SpriteType.SPINE;
            return image;
        }
        if (owner is Character && Array.IndexOf(CharacterOwnParts, field.Name) >= 0)
        {
            // Only the player's fighter carries its core power and sub part; hp bars and owners
            // are handed out in play.
            return owner is Fighter && field.Name.EndsWith("Part") ? SceneBuilder.Create(field.Name, owner.transform, field.FieldType).GetComponent(field.FieldType) : SceneBuilder.Empty;
        }
        if (owner is PartSprite && field.Name == "m_ShadowObject")
        {
            return SceneBuilder.Create(field.Name, owner.transform, typeof(MeshRenderer));
        }
        if ((owner is IAPDoubleCoin || owner is IAPReselect || owner is IAPDesposit || owner is StarterPack) && (field.Name == "_btBuy" || field.Name == "_saleView"))
        {
            // An offer's buy button shows the price and the old price; its sale badge the percent.
            GameObject offer = SceneBuilder.Create(field.Name, owner.transform, typeof(RectTransform), typeof(UnityEngine.UI.Button));
            SceneBuilder.Create("Price", offer.transform, typeof(RectTransform), typeof(UnityEngine.UI.Text));
            SceneBuilder.Create("OldPrice", offer.transform, typeof(RectTransform), typeof(UnityEngine.UI.Text));
            return field.FieldType == typeof(GameObject) ? (object)offer : offer.GetComponent<UnityEngine.UI.Button>();
        }
        if (owner is UIMainControlButton && field.FieldType == typeof(UnityEngine.UI.Button))
        {
            // A bar button: its icon first, then the badge and the hint, the selected mark last.
            GameObject button = SceneBuilder.Create(field.Name, owner.transform, typeof(RectTransform), typeof(UnityEngine.UI.Image), typeof(UnityEngine.UI.LayoutElement), typeof(UnityEngine.UI.Button));
            foreach (string child in new[] { "Icon", "Badge", "Hint", "Selected" })
            {
                SceneBuilder.Create(child, button.transform, typeof(RectTransform), typeof(UnityEngine.UI.Image));
            }
            return button.GetComponent<UnityEngine.UI.Button>();
        }
        int cells;
        if (Strips.TryGetValue(key, out cells))
        {
            // Each cell shows an icon (child 0) and an amount (child 1).
            GameObject strip = SceneBuilder.Create(field.Name, owner.transform, typeof(RectTransform));
            for (int i = 0; i < cells; i++)
            {
                GameObject cell = SceneBuilder.Create("Cell" + i, strip.transform, typeof(RectTransform));
                SceneBuilder.Create("Icon", cell.transform, typeof(RectTransform), typeof(UnityEngine.UI.Image));
                SceneBuilder.Create("Amount", cell.transform, typeof(RectTransform), typeof(UnityEngine.UI.Text));
            }
            return strip.GetComponent<RectTransform>();
        }
        if (field.FieldType == typeof(UnityEngine.UI.Button))
        {
            // A button's label is its first child.
            GameObject button = SceneBuilder.Create(field.Name, owner.transform, typeof(RectTransform), typeof(UnityEngine.UI.Button));
            SceneBuilder.Create("Text", button.transform, typeof(RectTransform), typeof(UnityEngine.UI.Text));
            string caption;
            if (Labels.TryGetValue(key, out caption))
            {
                button.transform.GetChild(0).GetComponent<UnityEngine.UI.Text>().text = caption;
            }
            AddExtra(key, button);
            return button.GetComponent<UnityEngine.UI.Button>();
        }
        return null;
    }

    static void SetValues(Component component)
    {
        string type = component.GetType().Name + ".";
        foreach (KeyValuePair<string, object> value in Values)
        {
            if (value.Key.StartsWith(type))
            {
                component.GetType().GetField(value.Key.Substring(type.Length)).SetValue(component, value.Value);
            }
        }
    }

    // The panel an owner's field holds, made at once when that field comes later in the class.
    static Transform Outer(Component owner, string name)
    {
        FieldInfo field = owner.GetType().GetField(name);
        if ((UnityEngine.Object)field.GetValue(owner) == null)
        {
            GameObject made = SceneBuilder.Create(name, owner.transform, typeof(RectTransform));
            field.SetValue(owner, field.FieldType == typeof(GameObject) ? (object)made : made.GetComponent(field.FieldType));
        }
        object panel = field.GetValue(owner);
        return panel is GameObject ? ((GameObject)panel).transform : ((Component)panel).transform;
    }

    static void AddChildren(GameObject go, Type[][] children)
    {
        for (int i = 0; i < children.Length; i++)
        {
            SceneBuilder.Create("Child" + i, go.transform, children[i]);
        }
    }

    // The engine's serializer never leaves an array or list null: empty, or the entries a scene holds.
    static object Entries(Component owner, FieldInfo field)
    {
        string key = owner.GetType().Name + "." + field.Name;
        Type element = field.FieldType.IsArray ? field.FieldType.GetElementType() : field.FieldType.GetGenericArguments()[0];
        int size;
        Sizes.TryGetValue(key, out size);
        System.Collections.IList list = field.FieldType.IsArray
            ? (System.Collections.IList)Array.CreateInstance(element, size)
            : (System.Collections.IList)Activator.CreateInstance(field.FieldType);
        for (int i = 0; i < size; i++)
        {
            object value = null;
            if (element == typeof(UILevelInfo))
            {
                // A level button: a Button on it, the stars as child 0, the level number in child 1.
                GameObject level = SceneBuilder.Create("Level" + (i + 1), owner.transform, typeof(RectTransform), typeof(UnityEngine.UI.Image), typeof(UnityEngine.UI.Button));
                SceneBuilder.Create("Stars", level.transform, typeof(RectTransform));
                GameObject index = SceneBuilder.Create("Index", level.transform, typeof(RectTransform));
                SceneBuilder.Create("Text", index.transform, typeof(RectTransform), typeof(UnityEngine.UI.Text));
                value = level.AddComponent(element);
                SceneBuilder.Fill((Component)value);
            }
            else if (typeof(Component).IsAssignableFrom(element))
            {
                string[] outers;
                Transform parent = InsideEach.TryGetValue(key, out outers) ? Outer(owner, outers[i]) : owner.transform;
                value = SceneBuilder.Create(element.Name + i, parent, typeof(RectTransform), element).GetComponent(element);
                Type[][] children;
                if (Children.TryGetValue(key, out children))
                {
                    AddChildren(((Component)value).gameObject, children);
                }
                AddExtra(key, ((Component)value).gameObject);
            }
            else if (element == typeof(GameObject) && Extras.ContainsKey(key))
            {
                value = SceneBuilder.Create(field.Name + i, owner.transform, typeof(RectTransform));
                AddExtra(key, (GameObject)value);
            }
            else if (typeof(UnityEngine.Object).IsAssignableFrom(element))
            {
                value = Activator.CreateInstance(element);
            }
            else if (element.IsValueType)
            {
                value = element == typeof(Color) ? (object)Color.white : Activator.CreateInstance(element);
            }
            if (field.FieldType.IsArray)
            {
                list[i] = value;
            }
            else
            {
                list.Add(value);
            }
        }
        return list;
    }

    static void AddExtra(string key, GameObject target)
    {
        Type[] extras;
        if (Extras.TryGetValue(key, out extras))
        {
            foreach (Type extra in extras)
            {
                SceneBuilder.Fill(target.AddComponent(extra));
            }
        }
    }
}
