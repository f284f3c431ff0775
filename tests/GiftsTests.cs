/*
 * Plays a fresh save through the main-menu rewards: the daily gift, online rewards, the spin wheel
 * and normal boxes in one session, then checks VIP rank, the daily sale and the starter pack
 * window in later sessions. Each Run starts a new host process, so progress carries from one
 * session to the next only through the saved files in DataDir. Between sessions the test edits
 * pi.txt and playerprefs.json to set up VIP points and earlier times. It asserts on the echoed
 * commands, their "= " results and the texts dumps, splitting the output at command echoes to look
 * at one stretch of it.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using Newtonsoft.Json.Linq;
using Xunit;

public class GiftsTests
{
    /// <summary>
    /// Sixty frames, a tap and three seconds bring a fresh start to the main menu; every session
    /// here begins with them.
    /// </summary>
    static readonly string[] ToMainMenu = { "frames 60", "tap", "seconds 3" };

    /// <summary>
    /// Prepends ToMainMenu to the given commands and runs them all as one session.
    /// </summary>
    static string Run(HostRun host, params string[] commands)
    {
        return host.Run(ToMainMenu.Concat(commands).ToArray());
    }

    /// <summary>
    /// The last gold label in the output is the most recent one; with no match, Last throws and the
    /// test fails.
    /// </summary>
    static int LastGold(string output)
    {
        return int.Parse(Regex.Matches(output, @"m_LabelGold: (\d+)").Cast<Match>().Last().Groups[1].Value);
    }

    static string Ago(double days)
    {
        // Uses local time and the current culture's default format, so the game reads these
        // strings back in the same culture.
        return DateTime.Now.AddDays(-days).ToString();
    }

    [Fact]
    public void GiftsSpinBoxesVipAndTheDailySaleReachTheProfile()
    {
        using (HostRun host = new HostRun())
        {
            // This first session writes pi.txt, which the Edit below reads.
            host.Run(ToMainMenu);
            // One stored box, so that after the free box there is still one left to open.
            host.Edit("pi.txt", p => p["m_TotalStorageNormalBox"] = 1);
            // The claim is tapped twice during its press animation.
            string day = Run(host,
                "call UIMainControl2Button.OnShowDailyGift", "seconds 1", "texts",
                "call PopupDailyGift.OnClaimHanlder; PopupDailyGift.OnClaimHanlder", "seconds 3",
                "call UIMainControl2Button.OnShowDailyGift", "seconds 1", "texts", "key Escape",
                "call UIMainControl2Button.OnOpenOnlineRewards", "seconds 600",
                "call PopupOnlineRewards.OnClaim 0", "texts", "key Escape",
                "call UIMainControl2Button.OnOpenSpin", "call PopupSpin.OnSpinFree", "seconds 15",
                "call PopupSpin.OnSpinByGold", "seconds 15", "texts",
                "call PopupSpin.OnSpinByWatch", "seconds 15",
                "call PopupSpin.OnSpinByGold", "call GUIManager.GetCurrentPopup", "key Escape", "seconds 1", "key Escape",
                "call GUIManager.ShowUIPopup BOX true; PopupBox.Setup", "call PopupBox.OnOpenNormalBox", "seconds 4",
                "call PopupBox.OnClaim", "texts", "call PopupBox.OnOpenNormalBox", "seconds 4", "call PopupBox.OnClaim", "texts",
                "key Escape", "seconds 1", "key Escape", "call PopupQuitGame.OnYes");
            // parts[0] is the output before the claim is tapped and parts[1] everything after it,
            // since only the first tap of that line is echoed as "> call".
            string[] parts = day.Split("> call PopupDailyGift.OnClaimHanlder");
            Assert.Contains("PopupDailyGift/_btClaim/Text: CLAIM", parts[0]);
            // Day 1 pays 50 gems; the same day the popup offers only CLOSE.
            string second = parts[1].Split("> call UIMainControl2Button.OnOpenOnlineRewards")[0];
            Assert.Contains("m_LabelDiamond: 50", second);
            Assert.Contains("PopupDailyGift/_btClose/Text: CLOSE", second);
            Assert.DoesNotContain("CLAIM", second);
            // Ten minutes online pay 3000 gold; a gold spin costs GameData.SPIN_COST.
            Assert.Contains("m_LabelGold: 3500", day);
            // Free, gold and watch spins are logged; the fourth, a second gold spin, is not,
            // because of the gold check below.
            Assert.Equal(3, Regex.Matches(day, @"\[Analytics\] Spin \(Item=").Count);
            string afterSpins = day.Split("> call PopupSpin.OnSpinByWatch")[0];
            // After the free and gold spins, gold is below the spin cost, which is why the later
            // gold spin opens PopupError.
            Assert.True(LastGold(afterSpins) < GameData.SPIN_COST);
            Assert.Contains("= PopupError(Clone) (PopupMessage)", day);
            Assert.Contains("[Analytics] OpenNormalBox", day);
            Assert.Contains("m_RewardNormalBoxViewContent/Cell0/Amount: +", day);
            // The wheel stops on the rolled slot, and slot 0 is never rolled.
            Assert.DoesNotContain("Spin (Item=BOOSTER_B", day);
            // After the free box the stored box is left; once it is opened too, the count's panel is hidden.
            string[] claims = day.Split("> call PopupBox.OnClaim");
            // claims[1] follows the first claim and claims[2] the second.
            Assert.Contains("m_PanelRemainingNormalBox/m_LabelRemainningNormalBox: x1", claims[1]);
            Assert.Contains("m_PanelNormalBoxCooldown/m_LabelNormalBoxCooldown: 01:00:00", claims[1]);
            Assert.DoesNotContain("m_LabelRemainningNormalBox", claims[2]);
            Assert.DoesNotContain("Exception", day);
            // Baseline gold: the next session must show it unchanged until the VIP claim.
            int gold = LastGold(day);

            // A player whose earlier purchase gave 100 VIP points, three days after the starter
            // pack window opened.
            host.Edit("pi.txt", p => { p["m_VipPoint"] = 100; p["m_VipRank"] = 1; });
            // The extra 0.1 day puts the edited time safely past three full days.
            host.Edit("playerprefs.json", p => p["Strings"]["TimeOpenPack"] = Ago(3.1));
            string next = Run(host, "texts",
                "call UIMainControl2Button.OnShowDailyGift", "seconds 1", "texts", "key Escape",
                "call GUIManager.ShowUIPopup VIP_RANK true; PopupVipRank.Setup", "texts",
                "call PopupVipRank.OnNextVip", "texts", "call PopupVipRank.OnBackVip",
                "call PopupVipRank.OnClaim", "texts", "key Escape",
                "call DailySaleMananager.ShowPack", "call GUIManager.GetCurrentPopup");
            Assert.Contains("m_LabelGold: " + gold, next);
            Assert.DoesNotContain("CLAIM", next);
            Assert.DoesNotContain("_TxtCoolDownStarterPack", next);
            Assert.Contains("m_LabelRankName: VIP 2", next);
            Assert.Contains("m_LabelProgress: 100/200", next);
            Assert.Contains("m_LabelClaimText: Claimed", next);
            // The VIP rank claim pays 5000 gold.
            Assert.Contains("m_LabelGold: " + (gold + 5000), next);
            // Sale 19 sends the button to the gem shop instead of the sale popup.
            JObject prefs = host.Read("playerprefs.json");
            if (prefs["Strings"]["TimeNeedToShowPackSaleID19"] == null)
            {
                Assert.Contains("= PopupSpecialOffer(Clone) (PopupSpecialOffer)", next);
            }

            // Five days of daily sale later the one-day starter pack window runs.
            host.Edit("playerprefs.json", p => p["Strings"]["TimeOpenPack"] = Ago(5.1));
            string later = Run(host, "texts");
            // At 5.1 days the one-day window has only just opened, so its countdown still shows
            // 23:59.
            Assert.Contains("DailySaleMananager/_TxtCoolDownStarterPack: 23:59:", later);
        }
    }
}
