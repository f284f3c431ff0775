using System;
using System.IO;
using System.Text.RegularExpressions;
using Xunit;

public class LivesTests
{
    static int Lives(HostRun host)
    {
        string prefs = File.ReadAllText(Path.Combine(host.DataDir, "playerprefs.json"));
        return int.Parse(Regex.Match(prefs, "\"LifeTime_Value\": (\\d+)").Groups[1].Value);
    }

    // Edits the saved profile between two starts, as the days between two sessions would.
    static void Edit(HostRun host, string file, string pattern, MatchEvaluator replacement)
    {
        string path = Path.Combine(host.DataDir, file);
        File.WriteAllText(path, Regex.Replace(File.ReadAllText(path), pattern, replacement));
    }

    [Fact]
    public void PlaysSpendLivesWhichRefillAndAreBoughtAsBoostersAre()
    {
        using (HostRun host = new HostRun())
        {
            host.Run("frames 60", "tap", "seconds 3");
            // A level is started, paused and left for home.
            string play = "call PanelMainMenu.OnPlay\ncall PopupMapDetails.OnPlay\nseconds 2\ncall PanelIngame.OnPause\ncall PopupPause.OnHome\nseconds 3";
            string output = host.Run("frames 60", "tap", "seconds 3",
                "call PanelMainMenu.OnPlay", "call PopupMapDetails.UsePreBooster 0",
                "call ProfileManager.IsUsingPreBooster B_BOOSTER",
                "call PopupMapDetails.AddPreBooster 2", "call PopupBuyPrebooster.OnBuy", "texts",
                play, "call PanelMainMenu.OnPlay", "call PopupMapDetails.OpenBossEventMode", "seconds 1",
                "call PanelIngame.OnPause", "call PopupPause.OnHome", "seconds 3",
                play, play, play, "call GUIManager.GetCurrentPopup",
                "call PopupAskLife.OnUseGold", "texts", "call PopupAskLife.OnWatchVideo", "frames 30");
            Assert.Contains("= True", output);
            // 500 gold does not buy magnets at 3000: the game offers its shop instead.
            Assert.Contains("m_LabelPrice: 3000", output);
            Assert.Contains("m_LabelTitle: Not enough money", output);
            Assert.Contains("PlayLevel_1", output);
            Assert.Contains("= PopupAskLife", output);
            Assert.Contains("m_LabelTitle: Not enough gold", output);
            // 10 lives, one level and three boss events (three each), then one for a video.
            Assert.Equal(1, Lives(host));

            // Two refill periods later, with gold and gems earned meanwhile and the free super
            // boosters used up: a tap on an empty slot buys its pack and picks one, if gold allows.
            Edit(host, "playerprefs.json", "\"LifeTime_Time\": \"(\\d+)\"",
                m => "\"LifeTime_Time\": \"" + (long.Parse(m.Groups[1].Value) - TimeSpan.FromSeconds(2400).Ticks) + "\"");
            Edit(host, "pi.txt", "\"m_Gold\":500", m => "\"m_Gold\":5000");
            Edit(host, "pi.txt", "\"m_SuperPreBooster\":\\[1,1\\]", m => "\"m_SuperPreBooster\":[0,0]");
            Edit(host, "pi.txt", "\"m_Diamond\":\\d+", m => "\"m_Diamond\":100");
            output = host.Run("frames 60", "tap", "seconds 3",
                "call UIHudMainMenu.OnOpenIAP_TabGold", "call PopupInAppManager.OnExchange 100 7500",
                "call PanelMainMenu.OnPlay", "call PopupMapDetails.AddPreBooster 2", "call PopupBuyPrebooster.OnBuy",
                "frames 30", "call PanelMainMenu.OnPlay", "call UISuperPrebooster0/UISuperPrebooster.OnSelect",
                "call UISuperPrebooster1/UISuperPrebooster.OnSelect", "texts", "call PopupMessage.OnLeft",
                "call PopupMapDetails.OnPlay", "seconds 2", "call PanelIngame.OnActiveSuperShield", "call CorePart.IsBlocking");
            Assert.Equal(2, Lives(host));
            // Three super shields for 5000; super booms at 7000 are refused.
            Assert.Contains("m_LabelGold: 4500", output);
            Assert.Contains("UISuperPrebooster0/m_LabelUsing: x1", output);
            Assert.Contains("UISuperPrebooster0/m_LabelAmount: 2", output);
            Assert.Contains("m_LabelTitle: Not enough money", output);
            Assert.Contains("= True", output);
            Assert.Contains("m_LabelDiamond: 0", output);
            Assert.Contains("Button2/m_LabelAmount: 4", output);
        }
    }
}
