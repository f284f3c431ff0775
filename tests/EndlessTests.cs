using System.IO;
using Xunit;

public class EndlessTests
{
    [Fact]
    public void BothEndlessModesRunThroughWavesAndABossToTheirResult()
    {
        using (HostRun host = new HostRun())
        {
            host.Run("frames 60", "tap", "seconds 3");
            // Core 2 is picked in the map details: core 1 heals the ship faster than the first waves hurt it.
            string start = "frames 60\ntap\nseconds 3\ncall UISelectPlayModeController.OnChangeToEndlessMode\ncall PanelMainMenu.OnPlay"
                + "\ncall PopupMapDetails.OnSelectPart\nseconds 1\ncall PopupAskReselect.Free\nseconds 1\ncall PopupReSelect.OnNext COREPOWER\ncall PopupReSelect.OnOK";
            // Maps of waves and a boss wave after every second map until the ship falls; its revive is
            // declined. Then a second run is paused, resumed and left for home.
            string output = host.Run(start, "call PopupMapDetails.UsePreBooster 3", "call PopupMapDetails.OnPlay", "seconds 3",
                "call GameManager.GetScenename", "seconds 120", "call PopupAskRevive.OnNo", "seconds 5", "texts", "call PopupResult.OnHome", "seconds 3",
                "call PanelMainMenu.OnPlay", "call PopupMapDetails.OnPlay", "seconds 5", "call PanelIngame.OnPause",
                "call GameManager.IsPauseGame", "texts", "call PopupPauseEndless.OnReusme", "seconds 1",
                "call GameManager.IsPauseGame", "call PanelIngame.OnPause", "call PopupPauseEndless.OnHome", "seconds 3",
                "call GameManager.GetScenename");
            Assert.Contains("= EndlessMode", output);
            Assert.Matches("Endless_Wave \\(Wave=(1[3-9]|[2-9][0-9])\\)", output);
            Assert.Matches("PopupEndResult\\(Clone\\)/_txtScore: [1-9][0-9]{3,}", output);
            Assert.Contains("PopupPauseEndless_Trial(Clone)/m_LabelLevel: ENDLESS", output);
            Assert.Matches("= True[\\s\\S]*= False[\\s\\S]*= MainMenu", output);
            string profile = File.ReadAllText(Path.Combine(host.DataDir, "pi.txt"));
            int bosses = int.Parse(System.Text.RegularExpressions.Regex.Match(profile, "\"m_TotalKilledBoss\":(\\d+)").Groups[1].Value);
            Assert.True(bosses > 0);
            Assert.Matches("\"m_EndlessHighestScores\":[1-9][0-9]", profile);

            // The editor mode: its own list of waves with the boss fourth, until the ship falls.
            host.Edit("playerprefs.json", prefs => prefs["Ints"]["key_endlessEditor"] = 1);
            output = host.Run(start, "call PopupMapDetails.OnPlay", "seconds 3", "call GameManager.GetScenename", "seconds 15",
                "call PopupAskRevive.OnNo", "seconds 5", "texts");
            Assert.Contains("PlayMode (Mode=PM_ENDLESS_EDITOR)", output);
            Assert.Contains("= EndlessModeEditor", output);
            Assert.Matches("PopupEndResult\\(Clone\\)/_txtScore: [1-9][0-9]{3,}", output);
            Assert.Contains("\"m_TotalKilledBoss\":" + (bosses + 1), File.ReadAllText(Path.Combine(host.DataDir, "pi.txt")));
        }
    }
}
