/*
 * Plays the campaign through two host processes that share one data folder, so the second run
 * starts from the profile and PlayerPrefs that the first one saved. The first run wins level 1
 * after the pause popup switches sound, music and vibration off. The second run sends one long
 * command list, answering the offer popups as they come up after results. The assertions then
 * search that combined output for echoed commands, printed values and logged events.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Xunit;

public class IngameTests
{
    /// <summary>
    /// Lets the level finish, moves past the result popup and prints the popup that opens next, so
    /// each offer that follows a result shows up as a line like "= PopupRateMe(Clone)
    /// (PopupRateGame)".
    /// </summary>
    const string Result = "seconds 16\ncall PopupResult.OnNext\nseconds 2\ncall GUIManager.GetCurrentPopup";

    // Picks a level on the map and plays it; once four levels are passed, the game first reminds
    // the player to upgrade.
    static string Play(int level, bool remind = true)
    {
        // Returns several commands in one string; Run joins its arguments with newlines, so the
        // host reads them as separate lines. Play(4) selects Level4, waits 10 frames, presses play
        // in the main menu and the map details, then passes the upgrade reminder.
        return "call Level" + level + "/UILevelInfo.OnSelect\nframes 10\ncall PanelMainMenu.OnPlay\ncall PopupMapDetails.OnPlay"
            + (remind ? "\ncall PopupUpgradeRemind.OnPlay" : string.Empty);
    }

    [Fact]
    public void PausePreBoostersAndTheResultsOffersRunInTheLevel()
    {
        using (HostRun host = new HostRun())
        {
            // Level 1: the pause popup switches sound, music and vibration off, then resumes.
            string first = host.Run("frames 60", "tap", "seconds 2", "call PanelIngame.OnPause", "call GUIManager.GetCurrentPopup",
                "call PopupPause.OnSound", "call PopupPause.OnMusic", "call PopupPause.OnVibrate",
                "call SoundManager.get_IsSoundOn", "call SoundManager.get_IsMusicOn", "call GameManager.GetVibrateState",
                "call PopupPause.OnReusme", "seconds 50", "call PopupResult.OnNext", "seconds 3");
            Assert.Contains("= PopupPauseCampain(Clone) (PopupPause)", first);
            // The three getters run back to back, so this one string pins sound off, music off and
            // vibration state -1, in that order.
            Assert.Contains("= False\n> call SoundManager.get_IsMusicOn\n= False\n> call GameManager.GetVibrateState\n= -1", first);
            Assert.Contains("Win_NORMAL (Level=1)", first);

            // Three days later the daily sale is on.
            host.Edit("playerprefs.json", prefs => prefs["Strings"]["TimeOpenPack"] = DateTime.Now.AddDays(-3.1).ToString());

            List<string> commands = new List<string>
            {
                "frames 60", "tap", "seconds 3", "call GameManager.GetSoundState",
                // Level 2 with the four pre-boosters and both super boosters.
                "call PanelMainMenu.OnPlay", "call PopupMapDetails.UsePreBooster 0", "call PopupMapDetails.UsePreBooster 1",
                "call PopupMapDetails.UsePreBooster 2", "call PopupMapDetails.UsePreBooster 3",
                "call UISuperPrebooster0/UISuperPrebooster.OnSelect", "call UISuperPrebooster1/UISuperPrebooster.OnSelect",
                "call PopupMapDetails.OnPlay", "seconds 2", "call Fighter.GetCurrentBooster", "call Fighter.GetMaxHp",
                "call ProfileManager.IsUsingPreBooster DOUBLE_COIN", "call MagnetSpine(Clone)/Transform.get_parent", "texts",
                "call PanelIngame.OnActiveSuperShield", "call PanelIngame.OnActiveSuperBoom", "call SuperBoom/Transform.get_position",
                "texts", Result,
                // Levels 3 and 4, then level 4 again and again: the ads' slots come round.
                Play(3, false), Result, Play(4, false), Result,
            };
            // Plays 5 to 11 replay level 4. The results before this loop are level 1 from the
            // first run plus levels 2, 3 and 4, so play 10 gives the tenth won result that the
            // rating popup waits for.
            for (int play = 5; play <= 11; play++)
            {
                commands.Add("seconds 30");
                commands.Add(Play(4));
                commands.Add(Result);
                if (play == 6)
                {
                    // The video offer pays once.
                    commands.AddRange(new[] { "call PopupRewardVideo.OnWatch", "seconds 11" });
                }
                if (play == 9)
                {
                    // The sale: its buy is answered unpaid.
                    commands.AddRange(new[] { "call PopupSpecialOffer.OnBuy", "frames 3", "call PopupSpecialOffer.OnClose", "seconds 2" });
                }
                if (play == 10)
                {
                    // Every tenth won result asks for a rating.
                    commands.AddRange(new[] { "call PopupRateGame.OnRate", "seconds 2" });
                }
            }
            // Out of lives: a refill with gold, then a level paused and left for home.
            commands.AddRange(new[] { Play(4, false), "call PopupAskLife.OnUseGold",
                "call PanelMainMenu.OnPlay", "call PopupMapDetails.OnPlay", "call PopupUpgradeRemind.OnPlay",
                "seconds 2", "call PanelIngame.OnPause", "call PopupPause.OnHome", "seconds 3", "call GameManager.GetScenename" });
            string output = host.Run(commands.ToArray());

            // 33 is the length of the echoed line "> call GameManager.GetSoundState\n", so the
            // text right after it is the printed value: sound stays off from the first run.
            Assert.StartsWith("= -1", output.Substring(output.IndexOf("> call GameManager.GetSoundState\n") + 33));
            Assert.Contains("> call Fighter.GetCurrentBooster\n= 3\n> call Fighter.GetMaxHp\n= 200\n", output);
            Assert.Contains("> call ProfileManager.IsUsingPreBooster DOUBLE_COIN\n= True", output);
            Assert.Contains("= Fighter (UnityEngine.Transform)", output);
            Assert.Contains("PanelIngame/m_LabelShieldAmount: 1", output);
            Assert.Contains("UIShieldTime/m_ShieldTimeText:", output);
            Assert.Contains("> call SuperBoom/Transform.get_position\n= (", output);
            Assert.Contains("= PopupRewardVideo(Clone) (Defender.PopupRewardVideo)", output);
            // Exactly one match means the 1000 gold video reward was paid once over all the plays.
            Assert.Single(Regex.Matches(output, "EarnGoldChannel \\(Channel=WATCH_VIDEO, Amount=1000\\)"));
            Assert.Contains("= PopupRateMe(Clone) (PopupRateGame)", output);
            Assert.Contains("Rate game", output);
            Assert.Contains("Jugde Interstitial INTERSTITIAL", output);
            Assert.Contains("= PopupSpecialOffer(Clone) (PopupSpecialOffer)", output);
            // [^>]* stops the match before the next echoed command, so FAIL must come from the buy
            // itself.
            Assert.Matches("> call PopupSpecialOffer.OnBuy\n[^>]*FAIL", output);
            Assert.DoesNotContain("Buy Success", output);
            Assert.DoesNotContain("Channel=IAP", output);
            // The output is cut at the echo of the final quit, and the last value printed before
            // it, from GetScenename, must be MainMenu.
            Assert.EndsWith("= MainMenu\n", output.Replace("\r", string.Empty).Split("> quit")[0]);
            Assert.DoesNotContain("Exception", output);
        }
    }
}
