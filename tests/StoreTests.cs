using System.IO;
using System.Text.RegularExpressions;
using Xunit;

public class StoreTests
{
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
                "call ProfileManager.BuyIAPItem " + Iap + "premium1",
                "frames 3", "texts");
            Assert.Contains("You receive 20 Diamond", output);
            Assert.Equal(6, Regex.Matches(output, "OnPurchaseFailed: FAIL").Count);
            Assert.DoesNotContain("Buy Success", output);
            Assert.Contains("RestorePurchases FAIL", output);
            // Only the video's gems came in; the gold and the bought packs are as before.
            Assert.Matches("m_LabelGold: 500\\s", output.Substring(output.LastIndexOf("> texts")));
            Assert.Matches("m_LabelDiamond: 20\\s", output.Substring(output.LastIndexOf("> texts")));
            Assert.Contains("\"m_BoughtPack\":[]", File.ReadAllText(Path.Combine(host.DataDir, "pi.txt")));
        }
    }
}
