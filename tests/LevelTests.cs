using Xunit;

public class LevelTests
{
    [Fact]
    public void FirstLevelIsWonItsGoldKeptAndItsHardDifficultyLost()
    {
        using (HostRun host = new HostRun())
        {
            // A new player's first tap starts level 1; the fighter fires by itself and the map's
            // enemies fall to it.
            string output = host.Run("frames 60", "tap", "seconds 15", "texts", "call PopupResult.OnNext", "seconds 5",
                "call GameManager.GetScenename", "texts");
            Assert.Contains("Win_NORMAL (Level=1)", output);
            Assert.Contains("PopupResult(Clone)/_txtLevel: LEVEL 1", output);
            Assert.Contains("PopupResult(Clone)/_txtKillEnemy: 100%", output);
            Assert.Contains("= MainMenu", output);
            Assert.DoesNotContain("Exception", output);
            // The next start keeps the gold; level 1 again on the hard difficulty its win opened
            // is too much for the ship, whose revive is declined.
            string next = host.Run("frames 60", "tap", "seconds 3", "texts", "call Level1/UILevelInfo.OnSelect", "frames 10",
                "call PanelMainMenu.OnPlay", "call PopupMapDetails.HardModeSelect", "call PopupMapDetails.OnPlay", "seconds 25",
                "call GUIManager.GetCurrentPopup", "call PopupAskRevive.OnNo", "seconds 5", "texts");
            Assert.Matches("UIHudMainMenu/m_LabelGold: (?!500\\b)[0-9]+", next);
            Assert.Contains("UIHudMainMenu/m_LabelStar: ", next);
            Assert.Contains("= PopupAskRevive(Clone) (PopupAskRevive)", next);
            Assert.Contains("Lose_HARD (Level=1)", next);
            Assert.Contains("PopupResult(Clone)/_txtModePlay: Hard", next);
            // The level the player picked stays picked at the next start, though level 2 is the newest.
            Assert.Matches("(?m)^= 1$", host.Run("frames 60", "tap", "seconds 3", "call GameManager.GetCurrentLevel"));
        }
    }

    [Fact]
    public void TheFightersBulletsFromThePoolHurtTheFirstEnemy()
    {
        using (HostRun host = new HostRun())
        {
            // The fighter's gun spawns "Bullet_1" from its pool; the first enemy of the map has 60 HP.
            string output = host.Run("frames 60", "tap", "seconds 2", "call Enemy.GetHP", "call Fighter.SetHp 50", "seconds 1",
                "call Fighter.GetHP");
            int hp = int.Parse(System.Text.RegularExpressions.Regex.Match(output, "= (\\d+)").Groups[1].Value);
            Assert.InRange(hp, 1, 59);
            // Core 1 heals 11% of the ship's 100 HP a second, also once its power's buff is added.
            Assert.Contains("> call Fighter.GetHP\n= 61", output);
        }
    }

    [Fact]
    public void TheFirstBossLevelIsLostAfterItsReviveAndGoesHome()
    {
        using (HostRun host = new HostRun())
        {
            host.Run("frames 60", "tap", "seconds 15", "call PopupResult.OnNext", "seconds 3");
            // A player who has passed four levels picks the fifth, the first boss level, and falls
            // to its boss twice: once revived for free, then the level is lost.
            host.Edit("pi.txt", profile => profile["m_IndexLevelPass"] = 4);
            string output = host.Run("frames 60", "tap", "seconds 3", "call Level5/UILevelInfo.OnSelect", "frames 10",
                "call PanelMainMenu.OnPlay", "call PopupMapDetails.OnPlay", "call PopupUpgradeRemind.OnPlay", "seconds 40",
                "call GUIManager.GetCurrentPopup", "call PopupAskRevive.OnRevive", "seconds 35", "texts",
                "call PopupResult.OnHome", "seconds 5", "call GameManager.GetScenename");
            Assert.Contains("PlayLevel_5", output);
            Assert.Contains("= PopupAskRevive(Clone) (PopupAskRevive)", output);
            Assert.Contains("Revive__5", output);
            Assert.Contains("Lose_NORMAL (Level=5)", output);
            Assert.Contains("PopupResult(Clone)/_txtLevel: LEVEL 5", output);
            Assert.Contains("= MainMenu", output);
            Assert.DoesNotContain("Exception", output);
            Assert.Equal(4, (int)host.Read("pi.txt")["m_IndexLevelPass"]);
            // With its ship at level 40 the player destroys the boss's parts and wins; the boss's
            // body takes no hits while they stand.
            host.Edit("pi.txt", profile => profile["m_MainShips"][0]["level"] = 40);
            string won = host.Run("frames 60", "tap", "seconds 3", "call Level5/UILevelInfo.OnSelect", "frames 10",
                "call PanelMainMenu.OnPlay", "call PopupMapDetails.OnPlay", "call PopupUpgradeRemind.OnPlay", "seconds 9",
                "call Boss9.GetHP", "seconds 11");
            Assert.Contains("> call Boss9.GetHP\n= 5500", won);
            Assert.Contains("Win_NORMAL (Level=5)", won);
            Assert.DoesNotContain("error:", won);
            Assert.DoesNotContain("Exception", won);
            // Ship 2, picked in the map details, wins it too: its one-bullet cone fires straight ahead.
            host.Edit("pi.txt", profile => profile["m_MainShips"][1]["level"] = 40);
            string ship2 = host.Run("frames 60", "tap", "seconds 3", "call Level5/UILevelInfo.OnSelect", "frames 10",
                "call PanelMainMenu.OnPlay", "call PopupMapDetails.OnSelectPart", "seconds 1", "call PopupAskReselect.Free",
                "seconds 1", "call PopupReSelect.OnNext MAIN", "call PopupReSelect.OnOK",
                "call ProfileManager.GetUsingPartByPartType MAIN", "call PopupMapDetails.OnPlay",
                "call PopupUpgradeRemind.OnPlay", "seconds 20");
            Assert.Contains("> call ProfileManager.GetUsingPartByPartType MAIN\n= 2", ship2);
            Assert.Contains("Win_NORMAL (Level=5)", ship2);
        }
    }
}
