/*
 * Drives the game through one HostRun to check that the store refuses every paid purchase while a
 * rewarded video still grants gems, and that the popups show the game's own prices. The same host
 * serves three Run calls, with Edit calls rewriting the saved player prefs and profile between
 * them, so each run starts from the state the earlier ones left. The first Run is only a throwaway
 * first start, which makes the next start land in the main menu.
 */
using System;
using System.IO;
using System.Text.RegularExpressions;
using Xunit;

public class StoreTests
{
    /// <summary>
    /// Shared prefix of the store product ids; each purchase command appends a pack name to it.
    /// </summary>
    const string Iap = "com.infinite.shooting.galaxy.attack.iap.";

    [Fact]
    public void EveryPurchaseIsRefusedUnpaidAndARewardedVideoPays()
    {
        using (HostRun host = new HostRun())
        {
            host.Run("frames 60", "tap", "seconds 3");
            string output = host.Run("frames 60", "tap", "seconds 3",
                "call UIHudMainMenu.OnOpenIAP_TabGem",
                "call PopupInAppManager.OnGetGemFree", "frames 3", "texts",
                "call PopupInAppManager.OnInAPP " + Iap + "pack1 true",
                "call PopupInAppManager.OnInAPP " + Iap + "doublegold true",
                "call PopupInAppManager.OnInAPP " + Iap + "epicbox2 true",
                "call PopupInAppManager.OnInAPP " + Iap + "starterpack3 true",
                "call PopupInAppManager.OnRestorePurchase",
                "call DailySaleMananager.ShowPack",
                "call ProfileManager.BuyIAPItem " + Iap + "starterpack1",
                "call GUIManager.ShowUIPopup SUBCRIPTION true",
                "call PopupSubcription.Setup PREMIUM_10_DAYS", "call PopupSubcription.OnBuy",
                "frames 3", "texts");
            Assert.Contains("You receive 20 Diamond", output);
            // Six failures are expected from the six purchase commands: the four OnInAPP calls,
            // BuyIAPItem and the subscription OnBuy.
            Assert.Equal(6, Regex.Matches(output, "OnPurchaseFailed: FAIL").Count);
            Assert.DoesNotContain("Buy Success", output);
            Assert.Contains("RestorePurchases FAIL", output);
            // The store knows no price: the game's own are shown.
            Assert.Contains("m_TradingGemPrefab(Clone)/_btBuy/Price: 19.99$", output);
            Assert.DoesNotContain("$0.99", output);
            Assert.Contains("PopupSubscription(Clone)/m_TextPrice: 9.99$", output);
            Assert.DoesNotContain("Exception", output);
            // Only the video's gems came in; the gold and the bought packs are as before.
            Assert.Matches("m_LabelGold: 500\\s", output.Substring(output.LastIndexOf("> texts")));
            Assert.Matches("m_LabelDiamond: 20\\s", output.Substring(output.LastIndexOf("> texts")));
            // The saved profile must record no bought pack after the refused purchases.
            Assert.Contains("\"m_BoughtPack\":[]", File.ReadAllText(Path.Combine(host.DataDir, "pi.txt")));

            // Three days later the daily sale offers the 12000-gem pack at -30%.
            host.Edit("playerprefs.json", p => p["Strings"]["TimeOpenPack"] = DateTime.Now.AddDays(-3.1).ToString());
            // Together with TimeOpenPack moved 3.1 days back, this makes sale 8 current, starts
            // its offer now and sets the played-game count to 4 before the next start.
            host.Edit("pi.txt", p => { p["_SaleIDCurrent"] = 8; p["_SpecialOfferTimeBegin"] = DateTime.Now.ToString(); p["m_TotalPlayedGame"] = 4; });
            string sale = host.Run("frames 60", "tap", "seconds 3", "call DailySaleMananager.ShowPack", "frames 2", "texts",
                "call PopupSpecialOffer.OnBuy", "frames 3");
            Assert.Contains("m_SaleOffGroup/m_LabelItem: + 12000 GEM", sale);
            // The trailing newline pins the whole price, so a longer value would not match.
            Assert.Contains("m_SaleOffGroup/m_LabelPrice: 34.99$\n", sale);
            Assert.Contains("m_SaleOffGroup/m_LabelPriceOrigin: 49.99$\n", sale);
            Assert.Contains("m_SaleOffGroup/m_LabelVip: + 5000 VIP points", sale);
            Assert.Contains("m_SaleOffGroup/m_LabelSale: -30%", sale);
            // Buying the sale goes to the same store and fails for the pack6sale product.
            Assert.Contains("OnPurchaseFailed: FAIL. Product: '" + Iap + "pack6sale'", sale);

            // The double-gem sale's slot after a level opens the gem tab; closing it goes home.
            host.Edit("pi.txt", p => p["_SaleIDCurrent"] = 19);
            // Five GetNextAdsInQueue calls step the ad queue before the level, and "seconds 30"
            // lets the level run, so that PopupResult.OnNext reaches the slot the test expects to
            // be the offer.
            string slot = host.Run("frames 60", "tap", "seconds 3", "call AdsManager.GetNextAdsInQueue",
                "call AdsManager.GetNextAdsInQueue", "call AdsManager.GetNextAdsInQueue", "call AdsManager.GetNextAdsInQueue",
                "call AdsManager.GetNextAdsInQueue", "call PanelMainMenu.OnPlay", "call PopupMapDetails.OnPlay", "seconds 30",
                "call PopupResult.OnNext", "frames 3", "call GUIManager.GetCurrentPopup", "call PopupInAppManager.OnBack",
                "seconds 3", "call GameManager.GetScenename");
            Assert.Contains("Jugde Interstitial OFFER", slot);
            Assert.Contains("= PopupIAP(Clone) (PopupInAppManager)", slot);
            Assert.Contains("= MainMenu", slot);
            // Both later runs are checked for exceptions in one call.
            Assert.DoesNotContain("Exception", sale + slot);
        }
    }
}
