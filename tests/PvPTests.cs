using System.IO;
using System.Text.RegularExpressions;
using Xunit;

public class PvPTests
{
    // A player already on the PvP board of the lowest ranks.
    const string EarlierEntries = "{\"UserData\":{\"PvPRanking1\":{"
        + "\"CID0000001\":{\"Id\":\"CID0000001\",\"RankIcon\":\"0\",\"RankNo\":\"1\",\"PlayerName\":\"Cid\",\"WinRate\":\"50\",\"PvPPoint\":\"40\"}}}}";

    [Fact]
    public void MatchFromTheMenuToItsResultAndTheRanking()
    {
        using (HostRun host = new HostRun())
        {
            // A saved profile that has passed five levels and holds 5000 gold.
            host.Run("frames 60", "tap", "seconds 3");
            host.Edit("pi.txt", profile =>
            {
                profile["m_IndexLevelPass"] = 5;
                profile["m_Gold"] = 5000;
            });
            File.WriteAllText(Path.Combine(host.DataDir, "firebase_db.json"), EarlierEntries);

            string match = host.Run("frames 60", "tap", "seconds 3",
                "call UISelectPlayModeController.OnChangeToPvPMode", "seconds 1", "call GUIManager.GetCurrentPopup",
                "call pvpPlayerName/InputField.set_text Ann", "call PopupRegisterName.SaveName", "seconds 1", "texts",
                "call PhotonGUIManager.SetBettingInformation 2000 GOLD", "call PhotonGUIManager.FindMatch 2", "seconds 1",
                "call PhotonRemotePlayer.Join Bob", "seconds 4.5",
                "call PhotonGUIManager.OnApplicationPause True", "call PhotonGUIManager.OnApplicationPause False",
                "seconds 2.5", "call GameManager.GetScenename", "seconds 3", "texts",
                "call PhotonRemotePlayer.SetProperty Bob match_point 100",
                "call PanelIngame.OnConfirmQuit", "call GUIManager.GetCurrentPopup", "call PopupPvPConfirmQuit.OnResume", "seconds 5", "texts",
                "call PhotonRemotePlayer.SetProperty Bob isWaittingForWin true", "call PhotonRemotePlayer.SetProperty Bob pvp_life 0",
                "seconds 4", "texts", "frames 1", "call PopupPvPResult.OnHomeNxtMatch", "seconds 5", "texts",
                "call PhotonGUIManager.ShowRankingBoard", "seconds 3", "texts", "call PopupRankingBoard.OpenTabGlobal", "texts");
            Assert.DoesNotContain("Exception", match);
            Assert.Contains("= PopupRegisterName(Clone)", match);
            Assert.Contains("_PanelPvP/PvPNameText: Ann", match);
            // The app paused and resumed in the countdown's last second charges the bet once.
            Assert.Single(Regex.Matches(match, "Bet 2000"));
            Assert.Contains("= EndlessPvPMode", match);
            Assert.Contains("PvPScoreBoard/PvPPlayerScore1/playerName: Bob", match);
            Assert.Contains("PvPScoreBoard/PvPPlayerScore1/scoreText: 0", match);
            Assert.Contains("PvPScoreBoard/PvPPlayerScore1/scoreText: 100", match);
            Assert.Matches("PvPPlayerScore0/scoreText: [1-9][0-9]+", match);
            Assert.Contains("= PopupPvpConfirmQuit(Clone)", match);
            Assert.DoesNotContain("UIPvPWarning", match);
            // Bob's ship is down and Ann has more points: she takes both stakes and 19 rank points.
            Assert.Contains("[Analytics] EarnGoldChannel (Channel=PVP, Amount=4000)", match);
            Assert.Contains("PopupPvPResult(Clone)/m_TextRewards: +4000", match);
            Assert.Contains("PopupPvPResult(Clone)/m_TextPvPPoint: +19", match);
            // Home, pressed while the match's scoreboard still refreshes, goes back to the lobby for the next match,
            // with the new win rate, and looks for an opponent with the same bet.
            Assert.Contains("_PanelPvP/TextRoomUpdateState: Player joined : 1", match);
            Assert.Contains("_PanelPvP/PvPWinrateText: Win Rate : 100%", match);
            Assert.Contains("UIHudMainMenu/m_LabelGold: 5000", match);
            Assert.Matches("\"m_TotalWonPvPGame\": ?1", host.Read("pi.txt").ToString());
            // The match posted Ann's points: the board of her rank lists her below Cid, the global one her alone.
            int cid = match.IndexOf("CurrentRankingTab/PlayerInfoPrefab(Clone)/PlayerName: Cid");
            int ann = match.IndexOf("CurrentRankingTab/PlayerInfoPrefab(Clone)/PlayerName: Ann");
            Assert.True(cid >= 0 && cid < ann, match);
            Assert.Contains("PopupRankingBoard(Clone)/PvPTopRankText: Top 2", match);
            Assert.Contains("GlobalRankingTab/PlayerInfoPrefab(Clone)/PlayerName: Ann", match);
        }
    }
}
