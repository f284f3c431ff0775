/*
 * Drives one profile through a main quest, a daily quest and the kill achievement over several
 * runs of the game, asserting on each run's printed text and on the saved pi.txt between runs.
 * Edits between runs set the daily quest and the kill total near their goals, so the following run
 * has to advance them through play. That run also checks that the daily reward is paid once
 * although its claim is pressed twice. A last edit moves the daily acceptance time back a day, so
 * the next start rolls new quests.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using Newtonsoft.Json.Linq;
using Xunit;

public class QuestsTests
{
    /// <summary>
    /// Shared opening of each later run: the launch tap lands on the main menu. Concat with ToArray
    /// appends each run's own commands, since Run takes a single string array.
    /// </summary>
    static readonly string[] ToMainMenu = { "frames 60", "tap", "seconds 3" };

    static int Count(string output, string text)
    {
        // Escapes the text first, because the analytics lines contain parentheses, which would
        // otherwise be read as pattern groups.
        return Regex.Matches(output, Regex.Escape(text)).Count;
    }

    [Fact]
    public void PlayAdvancesQuestsAndAchievementsWhichAreClaimedOnce()
    {
        using (HostRun host = new HostRun())
        {
            // Level 1 finishes the main quest "Pass one level"; the level's notice and result show it.
            string first = host.Run("frames 60", "tap", "seconds 15", "texts", "call PopupResult.OnNext", "seconds 4");
            Assert.Contains("UINotifiQuestIngame0/m_LabelDescription: Pass one level", first);
            Assert.Contains("UIMainQuestIngame0/m_LabelProgress: 1/1", first);

            // The first daily quest is four kills from its goal, the kill achievement too.
            host.Edit("pi.txt", profile =>
            {
                profile["m_DailyQuests"][0]["id"] = 1;
                profile["m_DailyQuests"][0]["targetID"] = 3;
                profile["m_DailyQuests"][0]["descriptionID"] = 801;
                profile["m_DailyQuests"][0]["targetNumber"] = 100;
                profile["m_DailyQuests"][0]["collected"] = 96;
                profile["m_DailyQuests"][0]["subParameters"] = new JArray();
                profile["m_TotalDestroyedEnemy"] = 996;
            });

            string menu = host.Run(ToMainMenu.Concat(new[] { "call PanelMainQuest.OnOpenMainQuest",
                "call UIMainQuest0/UIMainQuest.OnClaim", "seconds 3", "texts",
                "call PanelMainQuest.OnCloseMainQuest", "call PanelMainMenu.OnPlay", "call PopupMapDetails.OnPlay",
                "seconds 15", "call PopupResult.OnNext", "seconds 4" }).ToArray());
            Assert.DoesNotContain("UIMainQuest0/m_TextDescription: Pass one level", menu);
            Assert.Contains("Win_NORMAL (Level=2)", menu);

            string claims = host.Run(ToMainMenu.Concat(new[] { "call UIMainControlButton.OnSelectDailyQuest", "seconds 1",
                "texts", "call UIDailyQuest.OnClaim", "seconds 1", "call UIDailyQuest.OnClaim",
                "call PopupQuest.OnOpenAchievement", "seconds 1", "call AchievementItem.OnClaim",
                "call AchievementItem.OnClaim", "texts" }).ToArray());
            Assert.Contains("m_UIDailyQuestPrefab(Clone)/m_LabelProgress: 100/100", claims);
            // Each claim is pressed twice, so a count of exactly one reward line shows that the
            // second press paid nothing.
            Assert.Equal(1, Count(claims, "EarnGoldChannel (Channel=DAILY_MISSION, Amount=5000)"));
            Assert.Equal(1, Count(claims, "EarnGemChannel (Channel=DAILY_MISSION, Amount=5)"));
            // After its claim, the achievement row shows a 2000-kill goal rather than the one just
            // reached.
            Assert.Contains("_AchievementChil(Clone)/m_LabelTitle: Destroy 2000 enemies", claims);
            Assert.DoesNotContain("Exception", claims);

            // The claims are kept; on a new day the daily quests are rolled afresh.
            JObject profile = host.Read("pi.txt");
            Assert.True((bool)profile["m_DailyQuests"][0]["isClaimed"]);
            Assert.Equal(1, (int)profile["m_Achievements"][0]);
            DateTime accepted = DateTime.Parse((string)profile["m_sLastTimeAcceptDailyQuest"]);
            // ToString and DateTime.Parse both use the current culture, so the value survives the
            // round trip. A day earlier makes the next start treat the accepted quests as stale.
            host.Edit("pi.txt", saved => saved["m_sLastTimeAcceptDailyQuest"] = accepted.AddDays(-1).ToString());
            string next = host.Run(ToMainMenu.Concat(new[] { "call UIMainControlButton.OnSelectDailyQuest", "seconds 1",
                "texts", "call UIDailyQuest.OnClaim" }).ToArray());
            // With freshly rolled quests, no row reads 100/100 and the claim pays no DAILY_MISSION
            // reward.
            Assert.DoesNotContain("m_LabelProgress: 100/100", next);
            Assert.DoesNotContain("DAILY_MISSION", next);
            Assert.False((bool)host.Read("pi.txt")["m_DailyQuests"][0]["isClaimed"]);
        }
    }
}
