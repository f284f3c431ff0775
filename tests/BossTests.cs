using System.IO;
using System.Text.RegularExpressions;
using Xunit;

public class BossTests
{
    [Fact]
    public void OperatorsEventIsJoinedFromTheMenuPanelFoughtForAChestAndToItsEnd()
    {
        using (HostRun host = new HostRun())
        {
            // A player past level 20 whose main ship is at level 40: it deals some 50000 before
            // the boss's fire brings it down.
            string first = host.Run("frames 60", "tap", "seconds 3");
            host.Edit("pi.txt", profile =>
            {
                profile["m_IndexLevelPass"] = 20;
                profile["m_MainShips"][0]["level"] = 40;
            });
            // The panel finds the closed event of the fresh database; the operator's console, the
            // other device, sets up one of 80000 HP, which the panel shows and joins when reopened.
            string output = host.Run("frames 60", "tap", "seconds 3",
                "call UISelectPlayModeController.OnChangeBossEventMode", "seconds 1", "texts",
                "call PhotonDevice.Open BossConsole", "frames 2",
                "call InputEventName/InputField.set_text Spring", "call InputBossName/InputField.set_text Boss9",
                "call InputBossLevel/InputField.set_text 9", "call InputBossMaxHP/InputField.set_text 80000",
                "call InputStartDate/InputField.set_text 2020-01-01", "call InputEndDate/InputField.set_text 2100-01-01",
                "call PhotonBossServerManager.ConnectToPhoton", "frames 10", "call PhotonBossServerManager.InitBossInformation",
                "call UISelectPlayModeController.OnChangeToCampaignMode", "call UISelectPlayModeController.OnChangeBossEventMode",
                "seconds 2", "texts", "call PhotonGUIBossEventManager.ShowBossRank", "frames 30", "texts", "key Escape",
                // Start, the map details' play: the fighter falls and its damage counts for the chests.
                "call PhotonGUIBossEventManager.PlayBossMode", "call PopupMapDetails.OnPlay", "seconds 15",
                "call PopupBossModeResult.OnHome", "seconds 3", "texts",
                "call Button0/Button.get_interactable", "call GUIManager.ShowUIPopup BOX true; PopupBox.Setup", "texts", "key Escape",
                "call PhotonGUIBossEventManager.ClaimReward 0; UISelectPlayModeController.OnChangeToCampaignMode",
                "call UISelectPlayModeController.OnChangeBossEventMode", "seconds 2", "call Button0/Button.get_interactable",
                "call GUIManager.ShowUIPopup BOX true; PopupBox.Setup", "texts", "key Escape",
                // The second play brings the room's HP to 0: the result shows and the console ends the event.
                "call PhotonGUIBossEventManager.PlayBossMode", "call PopupMapDetails.OnPlay", "seconds 15", "texts",
                // The console's next event has a higher id: the panel starts its points and chests anew.
                "call PopupBossModeResult.OnHome", "seconds 3", "call PhotonBossServerManager.ConnectToPhoton", "seconds 1",
                "call InputEventName/InputField.set_text Summer", "call InputBossMaxHP/InputField.set_text 1000",
                "call PhotonBossServerManager.InitBossInformation",
                "call UISelectPlayModeController.OnChangeToCampaignMode", "call UISelectPlayModeController.OnChangeBossEventMode",
                "seconds 2", "call PhotonGUIBossEventManager.PlayBossMode", "call PopupMapDetails.OnPlay", "seconds 15", "texts");
            Assert.DoesNotContain("Exception", first + output);
            Assert.Contains("_PanelBossEvent/EventBossHP: -", output);
            Assert.Contains("\"isRoomAvailable\":true,\"mEventName\":\"Spring\"", output);
            Assert.Matches("_PanelBossEvent/EventTime: [0-9]+:[0-9]{2}:[0-9]{2}", output);
            Assert.Contains("_PanelBossEvent/EventBossName: Boss9", output);
            Assert.Contains("_PanelBossEvent/EventBossLevel: 9", output);
            Assert.Contains("_PanelBossEvent/EventBossHP: 80000/80000", output);
            Assert.Matches("_PanelBossEvent/TotalPlayerConnected: [0-9]+", output);
            Assert.Contains("BossRank(Clone)/m_BossRank/RankNo: 1ST", output);
            Assert.Contains("[Analytics] OpenScreen (BossEventMode=1)", output);
            // Back home the panel rejoins the room, whose HP the console sees as well.
            string hp = Regex.Match(output.Substring(output.IndexOf("OnHome")), "EventBossHP: ([1-9][0-9]*)/80000").Groups[1].Value;
            Assert.InRange(int.Parse(hp), 1, 79999);
            Assert.Contains("PhotonBossServerManager/MonitorCurrentHP: " + hp, output);
            // The first chest (2770 points) opens to the damage dealt, pays once and closes, also
            // when the panel is left right after the claim.
            Assert.Matches("(?s)get_interactable\\s+= True.*Reward 0.*get_interactable\\s+= False", output);
            MatchCollection boxes = Regex.Matches(output, "m_LabelRemainningEpicBox: x([0-9]+)");
            Assert.Equal(int.Parse(boxes[0].Groups[1].Value) + 1, int.Parse(boxes[1].Groups[1].Value));
            Assert.Contains("PhotonBossServerManager/MonitorCurrentHP: 0", output);
            // The second play adds to the first; the next event's play counts alone.
            MatchCollection scores = Regex.Matches(output, "PopupBossResult\\(Clone\\)/_txtScore: ([0-9]+)");
            Assert.InRange(int.Parse(scores[0].Groups[1].Value), 80000 - int.Parse(hp) + 1, int.MaxValue);
            Assert.Contains("\"mEventName\":\"Summer\"", output);
            Assert.InRange(int.Parse(scores[scores.Count - 1].Groups[1].Value), 1, 79999);
            Assert.Contains("\"isRoomAvailable\":false", output.Remove(output.IndexOf("> quit")));
            string prefs = File.ReadAllText(Path.Combine(host.DataDir, "playerprefs.json"));
            Assert.Contains("\"reward0\": 0", prefs);
            Assert.Equal("1", Regex.Match(prefs, "\"LifeTime_Value\": (\\d+)").Groups[1].Value);
        }
    }
}
