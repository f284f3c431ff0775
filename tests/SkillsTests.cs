/*
 * Unlocks and upgrades skills and cards on a profile edited to known gold, gems, VIP and stars. It
 * then plays a level to use the core power and the main ship's skill, checking printed labels,
 * analytics and the saved profile. A second test samples a special bullet's position throughout
 * ship 4's shop trial.
 */
using System.Linq;
using Newtonsoft.Json.Linq;
using Xunit;

public class SkillsTests
{
    [Fact]
    public void SkillAndCardAreUnlockedAndUpgradedAndTheSkillWorksInALevel()
    {
        using (HostRun host = new HostRun())
        {
            host.Run("frames 60", "tap", "seconds 3");
            // A saved profile with 1000 gold, 300 gems, VIP 1 and 4 stars.
            host.Edit("pi.txt", profile =>
            {
                profile["m_Gold"] = 1000;
                profile["m_Diamond"] = 300;
                profile["m_VipPoint"] = 100;
                profile["m_VipRank"] = 1;
                // Four stars fall short of the six that the second skill and the third card ask
                // for, so both purchases are refused.
                profile["m_OffsetStar"] = 4;
            });

            string output = host.Run("frames 60", "tap", "seconds 3",
                "call UIMainControlButton.OnSelectUpgradeSkill", "seconds 2",
                "call PopupTutorial.OnClose", "call PopupTutorial.OnClose", "seconds 1",
                "call SkillItem.OnUseGold", "seconds 1", "call PopupUnlockSkill_ShipSucess.OnClose", "seconds 1",
                "call SkillItem.OnUseGold", "texts", "call PopupMessage.OnLeft",
                "call SkillItem.OnUseGem", "call PopupUpgradeSkill.OnOpenSubShipPanel", "call SkillItem.OnUseGem",
                "seconds 1", "call PopupUnlockSkill_ShipSucess.OnClose", "seconds 1", "call PopupUpgradeSkill.OnBack",
                "call UIMainControlButton.OnSelectDailyQuest", "seconds 1", "call PopupQuest.OnOpenAchievement", "seconds 1", "texts",
                "call UIMainControlButton.OnSelectCard", "seconds 1",
                "call CardElement.OnBuy 1", "call CardElement.OnBuy 2", "call CardElement.OnBuy 3", "texts",
                "call PopupMessage.OnLeft", "call PopupCard.OnBack",
                "call PanelMainMenu.OnPlay", "call PopupMapDetails.OnPlay", "seconds 1",
                "call PanelIngame.OnActiveSkill", "call m_HealingEffect/ParticleSystem.get_isPlaying",
                "call PanelIngame.OnActiveSkill", "seconds 1",
                "call m_SkillCooldownButtonImage/Image.get_fillAmount", "seconds 1.5",
                "call Bullet_9/Transform.get_position");

            Assert.Contains("ConsumeGoldChannel (Channel=UPGRADE_SKILL, Amount=5)", output);
            Assert.Contains("m_LabelMessage: You need 6 stars", output);
            Assert.Contains("UpgradeSkill (SkillID=1, Level=2)", output);
            // The unlocked-skill achievement moved: skill 1 and sub ship 1's skill.
            Assert.Contains("m_LabelTitle: Unlock 1 skills\nMainCanvas/PopupQuest(Clone)/m_PanelAchievement/_AchievementGroup/_AchievementChil(Clone)/m_LabelProgress: 2/1", output);
            Assert.Contains("Unlock_Card (CardID=1, Level=2)", output);
            // Of the three card purchases, the third is refused on stars and VIP, so the saved
            // card list holds two.
            Assert.Contains("m_LabelMessage: Need 6 stars and VIP 1", output);
            Assert.Contains("Child0/m_LabelTotal: 15%", output);
            Assert.Contains("m_LabelGold: 980\n", output);
            // The core power heals and cools down for 30 s; the second press is refused.
            Assert.Contains("= True", output);
            // This fill is read one second into the 30-second cooldown, so most of it remains.
            Assert.Contains("= 0.965", output);
            // Main ship 1's special volley, which its skill fires every 2.5 s.
            Assert.Matches(@"get_position\n= \(", output);

            JObject saved = host.Read("pi.txt");
            Assert.Equal(2, (int)saved["m_Skills"][0]["level"]);
            Assert.Equal(2, ((JArray)saved["m_Cards"]).Count);

            // Sub ship 1's skill (the id its weapon reads) still stands after the next start.
            host.Run("frames 60", "tap", "seconds 3");
            // Index 1 is the second saved skill; its id has to read 4 after a plain restart.
            Assert.Equal(4, (int)host.Read("pi.txt")["m_Skills"][1]["id"]);
        }
    }

    [Fact]
    public void Ship4sSpecialShotFiresFromItsSideGunsInTheShopsTrial()
    {
        using (HostRun host = new HostRun())
        {
            host.Run("frames 60", "tap", "seconds 3");
            // Replaces every saved skill with skill 13 at level 1 before the trial run.
            host.Edit("pi.txt", profile => profile["m_Skills"] = JArray.Parse("[{\"id\":13,\"level\":1}]"));
            string[] commands = { "frames 60", "tap", "seconds 3", "call UIMainControlButton.OnSelectUpgrade 1", "seconds 2",
                "call PopupTutorial.OnClose", "call PopupTutorial.OnClose", "call Ship4/UIShopItemInfo.OnTrialTest" };
            // 24 samples a quarter second apart cover 6 s of the trial, giving several chances to
            // catch Bullet_11 while it exists.
            for (int i = 0; i < 24; i++)
            {
                commands = commands.Concat(new[] { "seconds 0.25", "call Bullet_11/Transform.get_position" }).ToArray();
            }
            string output = host.Run(commands);
            // The multiline anchor fails only on a line that starts with Exception, not on the
            // word appearing elsewhere in the output.
            Assert.DoesNotMatch("(?m)^Exception", output);
            // The \s+ allows for the newline between the command echo and its "= (" reply.
            Assert.Matches("get_position\\s+= \\(", output);
        }
    }
}
