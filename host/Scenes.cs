// The host's scene and prefab table: what each scene that the code loads holds, and which
// component a prefab field or pool name carries. Data only; the engine stand-in builds and fills.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

public static class Scenes
{
    public const string First = "Loading";

    // GUIManager's popup prefab fields: the popup class each carries and the id it registers under.
    static readonly Dictionary<string, KeyValuePair<Type, UIID>> Popups = new Dictionary<string, KeyValuePair<Type, UIID>>
    {
        { "m_PopupAskLife", Pop(typeof(PopupAskLife), UIID.ASK_LIFE) },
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

    // Serialized arrays and lists that a scene fills with this many entries; any other one is empty.
    static readonly Dictionary<string, int> Sizes = new Dictionary<string, int>
    {
        { "UISelectPlayModeController._ColorTextMode", 2 },
        { "UISelectPlayModeController._SpriteNormalMode", 2 },
        { "UISelectPlayModeController._SpriteHardMode", 2 },
        { "UISelectPlayModeController._SpriteCrazyMode", 2 },
        { "LevelActiveManager.ListLevel", 50 },
        { "LevelActiveManager._ViewX", 50 },
        { "LevelActiveManager._SpriteLevelNormalActive", 4 },
        { "LevelActiveManager._SpriteLevelBossActive", 4 },
        { "PanelMainQuest.m_UIMainQuests", 5 },
    };

    static KeyValuePair<Type, UIID> Pop(Type type, UIID id)
    {
        return new KeyValuePair<Type, UIID>(type, id);
    }

    public static void Register()
    {
        SceneBuilder.FieldHook = FieldFor;
        SceneManager.SceneTable[First] = () =>
        {
            Root(typeof(GameManager), typeof(AnalyticsManager), typeof(AppsFlyerManager));
            Root(typeof(ProfileManager));
            Root(typeof(SoundManager));
            Root(typeof(SpineTextureManager));
            Root(typeof(SpriteManager));
            Root(typeof(PhotonNetworkManager));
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
            Ui<PopupDailyGift>(canvas, UIID.DAILY_GIFT).gameObject.SetActive(false);
            SceneBuilder.Create("UIHudMainMenu", canvas, typeof(RectTransform), typeof(UIHudMainMenu));
        };
    }

    // Every scene has its event manager, a main canvas (GUIManager finds it by name), a camera and an
    // event system.
    static Transform Common()
    {
        Root(typeof(EventManager));
        GameObject camera = SceneBuilder.Create("Main Camera", null, typeof(Camera));
        camera.tag = "MainCamera";
        SceneBuilder.Create("EventSystem", null, typeof(EventSystem));
        return SceneBuilder.Create("MainCanvas", null, typeof(Canvas)).transform;
    }

    static GameObject Root(params Type[] components)
    {
        return SceneBuilder.Create(components[0].Name, null, components);
    }

    static T Ui<T>(Transform canvas, UIID id) where T : UICanvas
    {
        T ui = SceneBuilder.Create(typeof(T).Name, canvas, typeof(RectTransform), typeof(T)).GetComponent<T>();
        ui.m_ID = id;
        return ui;
    }

    static object FieldFor(Component owner, FieldInfo field)
    {
        KeyValuePair<Type, UIID> popup;
        if (owner is GUIManager && Popups.TryGetValue(field.Name, out popup))
        {
            GameObject prefab = SceneBuilder.CreatePrefab(field.Name.Substring(2), typeof(RectTransform), popup.Key);
            ((UICanvas)prefab.GetComponent(popup.Key)).m_ID = popup.Value;
            return prefab;
        }
        if (owner is GUIManager && field.Name == "m_SubCanvas")
        {
            return SceneBuilder.Create("SubCanvas", null, typeof(Canvas));
        }
        if (field.FieldType.IsArray || (field.FieldType.IsGenericType && field.FieldType.GetGenericTypeDefinition() == typeof(List<>)))
        {
            return Entries(owner, field);
        }
        if (field.FieldType == typeof(UnityEngine.UI.Button))
        {
            // A button's label is its first child.
            GameObject button = SceneBuilder.Create(field.Name, owner.transform, typeof(RectTransform), typeof(UnityEngine.UI.Button));
            SceneBuilder.Create("Text", button.transform, typeof(RectTransform), typeof(UnityEngine.UI.Text));
            return button.GetComponent<UnityEngine.UI.Button>();
        }
        return null;
    }

    // The engine's serializer never leaves an array or list null: empty, or the entries a scene holds.
    static object Entries(Component owner, FieldInfo field)
    {
        Type element = field.FieldType.IsArray ? field.FieldType.GetElementType() : field.FieldType.GetGenericArguments()[0];
        int size;
        Sizes.TryGetValue(owner.GetType().Name + "." + field.Name, out size);
        System.Collections.IList list = field.FieldType.IsArray
            ? (System.Collections.IList)Array.CreateInstance(element, size)
            : (System.Collections.IList)Activator.CreateInstance(field.FieldType);
        for (int i = 0; i < size; i++)
        {
            object value = null;
            if (element == typeof(UILevelInfo))
            {
                // A level button: a Button on it, the stars as child 0, the level number in child 1.
                GameObject level = SceneBuilder.Create("Level" + (i + 1), owner.transform, typeof(RectTransform), typeof(UnityEngine.UI.Button), element);
                SceneBuilder.Create("Stars", level.transform, typeof(RectTransform));
                GameObject index = SceneBuilder.Create("Index", level.transform, typeof(RectTransform));
                SceneBuilder.Create("Text", index.transform, typeof(RectTransform), typeof(UnityEngine.UI.Text));
                value = level.GetComponent(element);
            }
            else if (typeof(Component).IsAssignableFrom(element))
            {
                value = SceneBuilder.Create(element.Name + i, owner.transform, typeof(RectTransform), element).GetComponent(element);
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
}
