/*
 * Sends gameplay, economy and purchase analytics by funnelling every event method into one of two
 * LogEvent overloads, both forwarding to FirebaseManager.Instance. One overload sends a single
 * named parameter with a double value, and the other sends a Parameter array. Some methods put
 * data into the event name itself (level numbers, game modes, revive types), which gives each
 * value its own event. Others keep a fixed event name and carry the data as parameters.
 * SetLevelToUserProperty is the one method that writes a Firebase user property instead of an
 * event.
 */
using Defender;
using UnityEngine;
using Firebase.Analytics;

public class AnalyticsManager : MonoBehaviour
{
    /// <summary>
    /// Single-parameter form: eventParamete names the parameter and eventValue is its value.
    /// Methods that only need to count an occurrence pass string.Empty as the name and 1 as the
    /// value.
    /// </summary>
    public void LogEvent(string eventName, string eventParamete, double eventValue)
    {
        FirebaseManager.Instance.LogAnalyticsEvent(eventName, eventParamete, eventValue);
    }

    /// <summary>
    /// Array form, used when an event carries several parameters or string-valued ones; the array
    /// is passed through as is.
    /// </summary>
    public void LogEvent(string eventName, Parameter[] paramss)
    {
        FirebaseManager.Instance.LogAnalyticsEvent(eventName, paramss);
    }

    public void LogEventShowRewardVideo(Item it, bool isWatch)
    {
        // The bool is sent as the string "0" or "1", so a watched video is logged with IsWatch =
        // "1".
        int watchValue = 0;
        if (isWatch)
        {
            watchValue = 1;
        }
        LogEvent("WatchRewardSuccess", new Parameter[] { new Parameter("Item", it.ToString()), new Parameter("IsWatch", watchValue.ToString()) });
    }

    public void LogEventPlayGameMode(PlayMode pm)
    {
        LogEvent("PlayMode", new Parameter[] { new Parameter("Mode", pm.ToString()) });
    }

    public void LogEventPlayLevel(int level)
    {
        // The level becomes part of the event name, so level 7 is logged as a separate event,
        // "PlayLevel_7".
        LogEvent("PlayLevel_" + level, string.Empty, 1);
    }

    public void LogEventEndless()
    {
        LogEvent("PlayEndless", string.Empty, 1);
    }

    public void LogEventWinLevel(int level, GameMode gm)
    {
        // Concatenating the enum appends its name, so each GameMode value gets its own Win_ event,
        // with the level as a parameter.
        LogEvent("Win_" + gm, new Parameter[] { new Parameter("Level", level) });
    }

    public void LogEventLoseLevel(int level, GameMode gm)
    {
        LogEvent("Lose_" + gm, new Parameter[] { new Parameter("Level", level) });
    }

    public void LogEventLoseEndless(double time)
    {
        // The elapsed time is the value of the "Time" parameter and is passed through as a double.
        LogEvent("LoseEndLess", "Time", time);
    }

    public void LogEventRevive(int level, int type)
    {
        string t = string.Empty;
        // Type 1 maps to "Gold" and type 2 to "Watch". Any other type leaves t empty, so level 3
        // with type 0 produces "Revive__3".
        switch (type)
        {
            case 1:
                t = "Gold";
                break;
            case 2:
                t = "Watch";
                break;
        }
        // Both the revive type and the level go into the name, e.g. type 2 at level 12 gives
        // "Revive_Watch_12".
        LogEvent("Revive_" + t + "_" + level, string.Empty, 1);
    }

    public void UpgradeSkill(int skillID, int level)
    {
        LogEvent("UpgradeSkill", new Parameter[] { new Parameter("SkillID", skillID), new Parameter("Level", level) });
    }

    public void UpgradeMainShip(int mainShipID, int level)
    {
        // There is no separator before the ID, so ship 2 at level 4 is named
        // "Upgrade_MainShip2_Level_4". The same two numbers are also sent as parameters.
        LogEvent("Upgrade_MainShip" + mainShipID + "_Level_" + level, new Parameter[] { new Parameter("MainShipID", mainShipID), new Parameter("Level", level) });
    }

    public void UpgradeSubShip(int subShipID, int level)
    {
        LogEvent("Upgrade_SubShip", new Parameter[] { new Parameter("SubShipID", subShipID), new Parameter("Level", level) });
    }

    public void UpgradeCorePower(int corePowerID, int level)
    {
        LogEvent("Upgrade_Core", new Parameter[] { new Parameter("CorePowerID", corePowerID), new Parameter("Level", level) });
    }

    public void UnlockCard(int cardID, int level)
    {
        LogEvent("Unlock_Card", new Parameter[] { new Parameter("CardID", cardID), new Parameter("Level", level) });
    }

    public void OpenIAP(int packID)
    {
        // The pack ID goes into the parameter name, so pack 3 is logged as parameter "Pack_3" with
        // value 1.
        LogEvent("OpenIAP", "Pack_" + packID, 1);
    }

    public void LogBuyIAPSuccess(string packID, IAP_TYPE it)
    {
        LogEvent("BuyIAPSuccess", new Parameter[] { new Parameter("PackID", packID), new Parameter("IAPType", it.ToString()) });
    }

    public void LogBuyIAPFail(string packID, IAP_TYPE it)
    {
        LogEvent("BuyIAPFail", new Parameter[] { new Parameter("PackID", packID), new Parameter("IAPType", it.ToString()) });
    }

    public void LogBuyBooster(int boosterID)
    {
        LogEvent("BuyBooster", new Parameter[] { new Parameter("BoosterID", boosterID) });
    }

    public void LogUseBooster(int boosterID)
    {
        LogEvent("UseBooster", new Parameter[] { new Parameter("BoosterID", boosterID) });
    }

    public void LogScene(string sceneName)
    {
        // The scene name is used as the parameter name, not as a value, and the value is always 1.
        LogEvent("OpenScreen", sceneName, 1);
    }

    public void LogAskLife(int level)
    {
        LogEvent("AskLife", new Parameter[] { new Parameter("Level", level) });
    }

    public void LogWatchVideo(VideoRewardType vrt)
    {
        LogEvent("WATCH", new Parameter[] { new Parameter("Placement", vrt.ToString()) });
    }

    public void LogPlayEndlessTotalWave(int amount)
    {
        // string.Format with no placeholders returns the literal unchanged.
        string name = string.Format("Endless_Wave");
        // The int wave count is widened to double for the single-parameter overload.
        LogEvent(name, "Wave", amount);
    }

    /// <summary>
    /// Log event player starts a PvP round betting Gold
    /// </summary>
    /// <param name="betPrice"></param>
    public void LogPlayPvPModeGold(int betPrice)
    {
        LogEvent("PlayPvPGold", new Parameter[] { new Parameter("BetPrice", betPrice) });
    }

    /// <summary>
    /// Log event player starts a PvP round betting Gem
    /// </summary>
    /// <param name="betPrice"></param>
    public void LogPlayPvPModeGem(int betPrice)
    {
        LogEvent("PlayPvPGem", new Parameter[] { new Parameter("BetPrice", betPrice) });
    }

    /// <summary>
    /// Log event player lost a PvP round
    /// </summary>
    public void LogLosePvP()
    {
        LogEvent("LosePvP", string.Empty, 1);
    }

    /// <summary>
    /// Log event player won a PvP round
    /// </summary>
    public void LogWinPvP()
    {
        LogEvent("WinPvP", string.Empty, 1);
    }

    /// <summary>
    /// Log Event player spin
    /// </summary>
    /// <param name="itemID"></param>
    /// <param name="amount"></param>
    public void LogSpin(Item itemID, int amount)
    {
        LogEvent("Spin", new Parameter[] { new Parameter("Item", itemID.ToString()), new Parameter("Amount", amount) });
    }

    /// <summary>
    /// Log Event player open 3 Rand box 
    /// </summary>
    /// <param name="items"> 3 items </param>
    /// <param name="amount"> 3 amounts </param>
    public void LogOpenNormalBox(Item[] items, int[] amount)
    {
        // Reads indexes 0 to 2, so items must hold at least three entries or an
        // IndexOutOfRangeException is thrown.
        LogEvent("OpenNormalBox", new Parameter[] { new Parameter("Item_1", items[0].ToString()), new Parameter("Item_2", items[1].ToString()), new Parameter("Item_3", items[2].ToString()) });
    }

    /// <summary>
    /// Log Event player open 5 Rand box
    /// </summary>
    /// <param name="items"> 5 items </param>
    /// <param name="amount"> 5 amounts </param>
    public void LogOpenEpicBox(Item[] items, int[] amount)
    {
        // Reads indexes 0 to 4, so items must hold at least five entries.
        LogEvent("OpenEpicBox", new Parameter[] { new Parameter("Item_1", items[0].ToString()), new Parameter("Item_2", items[1].ToString()), new Parameter("Item_3", items[2].ToString()), new Parameter("Item_4", items[3].ToString()), new Parameter("Item_5", items[4].ToString()) });
    }

    public void LogFirstInappPurchase(int pid, int level, int totalPlaGame, int firstShipLevel)
    {
        LogEvent("FirstInappPurchase", new Parameter[]
        {
            new Parameter("PackID", pid),
            new Parameter("Level", level),
            new Parameter("FirstShipLevel", firstShipLevel),
            new Parameter("TotalGame", totalPlaGame)
        });
    }

    public void LogOpponentRange(string range)
    {
        LogEvent("OpponentRangeRequest", new Parameter[]
        {
            new Parameter("Range", range)
        });
    }

    public void LogGoldChannel(CURRENCY_CHANNEL goldChannel, double amount)
    {
        LogEvent("EarnGoldChannel", new Parameter[]
        {
            new Parameter("Channel", goldChannel.ToString()),
            new Parameter("Amount", amount)
        });
    }

    public void LogGemChannel(CURRENCY_CHANNEL gemChannel, double amount)
    {
        LogEvent("EarnGemChannel", new Parameter[]
        {
            new Parameter("Channel", gemChannel.ToString()),
            new Parameter("Amount", amount)
        });
    }

    public void LogGoldConsumeChannel(CONSUME_CHANNEL channel, double amount)
    {
        LogEvent("ConsumeGoldChannel", new Parameter[]
        {
            new Parameter("Channel", channel.ToString()),
            new Parameter("Amount", amount)
        });
    }

    public void LogGemConsumeChannel(CONSUME_CHANNEL channel, double amount)
    {
        LogEvent("ConsumeGemChannel", new Parameter[]
        {
            new Parameter("Channel", channel.ToString()),
            new Parameter("Amount", amount)
        });
    }

    /// <summary>
    /// The level is stored as a string under the "UserLevel" user property.
    /// </summary>
    public void SetLevelToUserProperty(int level)
    {
        FirebaseManager.Instance.SetUserProperty("UserLevel", level.ToString());
    }

    public void LogClickBossMode()
    {
        // The four BossMode methods share one event name and are told apart only by the parameter
        // name, each with value 1.
        LogEvent("BossMode", "Click", 1);
    }

    public void LogPlayBossMode()
    {
        LogEvent("BossMode", "Play", 1);
    }

    public void LogByLifeBossMode()
    {
        LogEvent("BossMode", "ByLife", 1);
    }

    public void LogClaimEpicBoxLucky()
    {
        LogEvent("BossMode", "ClaimEpicBoxLucky", 1);
    }
}
