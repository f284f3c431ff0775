using System.IO;
using System.Text.RegularExpressions;
using Xunit;

public class BossTests
{
    [Fact]
    public void BossEventSpendsThreeLivesAndIsFoughtInTheOperatorsRoomToItsResult()
    {
        using (HostRun host = new HostRun())
        {
            host.Run("frames 60", "tap", "seconds 3");
            // The player enters the event; the operator's console opens it with 300 HP.
            string output = host.Run("frames 60", "tap", "seconds 3",
                "call PanelMainMenu.OnPlay", "call PopupMapDetails.OpenBossEventMode", "seconds 1",
                "call GameManager.GetScenename",
                "call InputEventName/InputField.set_text Spring", "call InputBossName/InputField.set_text Boss9",
                "call InputBossLevel/InputField.set_text 9", "call InputBossMaxHP/InputField.set_text 300",
                "call InputStartDate/InputField.set_text 2020-01-01", "call InputEndDate/InputField.set_text 2100-01-01",
                "call PhotonBossServerManager.ConnectToPhoton", "frames 10",
                "call PhotonBossServerManager.InitBossInformation", "seconds 3",
                "call PhotonGUIBossEventManager.ShowBossRank", "frames 30", "texts", "key Escape",
                // The fighter's hits take the room's boss HP down to the event's result.
                "seconds 30", "call GUIManager.GetCurrentPopup", "texts");
            Assert.Contains("[Analytics] BossMode (Play=1)", output);
            Assert.Contains("= BossEventMode", output);
            Assert.Matches("PhotonGUIBossEventManager/EventBossHP: [0-9]+/300", output);
            Assert.Contains("BossRank(Clone)/m_BossRank/RankNo: 1ST", output);
            Assert.Contains("PhotonBossServerManager/MonitorCurrentHP: 0", output);
            Assert.Contains("= PopupBossResult(Clone) (PopupBossModeResult)", output);
            Assert.Matches("PopupBossResult\\(Clone\\)/_txtScore: [1-9]", output);
            // The operator's record as written to the database; quitting the console ends it.
            Assert.Contains("\"isRoomAvailable\":true,\"mEventName\":\"Spring\"", output);
            Assert.Contains("\"isEnded\": true", File.ReadAllText(Path.Combine(host.DataDir, "firebase_db.json")));
            string prefs = File.ReadAllText(Path.Combine(host.DataDir, "playerprefs.json"));
            Assert.Equal("7", Regex.Match(prefs, "\"LifeTime_Value\": (\\d+)").Groups[1].Value);
        }
    }
}
