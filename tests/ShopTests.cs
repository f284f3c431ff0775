/*
 * Exercises the upgrade shop with a profile edited to known amounts of gold, gems, ship pieces and
 * a main-ship upgrade quest. It checks both the printed labels and analytics lines and the totals
 * saved to pi.txt. Purchases the money allows go through, and the later ones are refused with a
 * message. A second test checks that the shop created while the skills popup closes stays hidden
 * until it is opened on its own tab.
 */
using Newtonsoft.Json.Linq;
using Xunit;

public class ShopTests
{
    [Fact]
    public void ShopUnlocksUpgradesRanksUpAndSelectsPartsWithTheSavedMoney()
    {
        using (HostRun host = new HostRun())
        {
            host.Run("frames 60", "tap", "seconds 3");
            // A saved profile with 1000 gold, 310 gems, 40 pieces of ship 1 and a daily quest to
            // upgrade main ships three times.
            host.Edit("pi.txt", profile =>
            {
                profile["m_Gold"] = 1000;
                profile["m_Diamond"] = 310;
                profile["m_MainShips"][0]["piece"] = 40;
                JToken quest = profile["m_DailyQuests"][0];
                quest["id"] = 8;
                quest["targetID"] = 12;
                // Only one main-ship upgrade succeeds, because the second is refused for gold, so
                // the saved count for this quest reads 1 of its 3.
                quest["targetNumber"] = 3;
            });

            string output = host.Run("frames 60", "tap", "seconds 3",
                "call UIMainControlButton.OnSelectUpgrade 1", "seconds 2",
                "call PopupTutorial.OnClose", "call PopupTutorial.OnClose", "seconds 1",
                "call Ship1/UIShopItemInfo.OnUpgradeGold", "seconds 1",
                "call Ship3/UIShopItemInfo.OnUnlockGold", "texts", "call PopupMessage.OnLeft",
                "call Ship3/UIShopItemInfo.OnUnlockDiamond", "seconds 1", "texts",
                "call PopupUnlockSkill_ShipSucess.OnClose", "seconds 1",
                "call Ship1/UIShopItemInfo.OnShowCraftPopup", "texts", "call PopupUpgradeRank.OnUpgrade",
                "seconds 1", "call PopupUpgradeRank.OnClose",
                "call PanelShop.OnShowPanelMiniShip", "call SubShip1/UIShopItemInfo.OnUpgradeDiamond",
                "call PanelShop.OnShowPanelCorePower", "call Core1/UIShopItemInfo.OnUpgradeGold",
                "call PanelShop.OnShowPanelShip", "call Ship1/UIShopItemInfo.OnUpgradeGold", "texts",
                "call PopupMessage.OnLeft", "call PanelShop.OnBack", "seconds 1",
                "call PanelMainMenu.OnPlay", "call PopupMapDetails.OnSelectPart", "seconds 1",
                "call PopupAskReselect.Free", "seconds 1",
                "call PopupReSelect.OnNext MAIN", "call PopupReSelect.OnNext MAIN", "call PopupReSelect.OnOK",
                "call UIMainControlButton.OnSelectUpgrade 2", "seconds 1",
                "call SubShip3/UIShopItemInfo.OnTrialTest", "seconds 1",
                "call ProfileManager.GetCurrentPlayMode", "call ProfileManager.GetUsingPartByPartType SUB");

            Assert.Contains("ConsumeGoldChannel (Channel=UPGRADE_MAINSHIP, Amount=500)", output);
            Assert.Contains("Upgrade_MainShip1_Level_2", output);
            // Unlocking ship 3 with gold is refused for lack of stars. The gem unlock that follows
            // succeeds.
            Assert.Contains("m_LabelMessage: YOU NEED 20 STARS", output);
            Assert.Contains("ConsumeGemChannel (Channel=UPGRADE_MAINSHIP, Amount=300)", output);
            Assert.Contains("_txtDesUnlock: Unlocked SHIP 3", output);
            // The 40 pieces pay for the rank-up, after which the saved piece count is 0 and the
            // rank is 2.
            Assert.Contains("m_TextNewRankTitle: S", output);
            Assert.Contains("Upgrade_SubShip (SubShipID=1, Level=2)", output);
            Assert.Contains("Upgrade_Core (CorePowerID=1, Level=2)", output);
            // 1000 - 500 - 450 leaves 50: the next ship upgrade (1000) is refused.
            Assert.Contains("m_LabelGold: 50\n", output);
            Assert.Contains("m_LabelTitle: Not enough money", output);
            // OnTrialTest on sub ship 3 switches the play mode to the trial.
            Assert.Contains("= PM_TRIAL", output);
            Assert.DoesNotContain("at UIShopItemInfo", output);
            Assert.DoesNotContain("at PanelShop", output);

            JObject saved = host.Read("pi.txt");
            Assert.Equal(50, (int)saved["m_Gold"]);
            // Gems: 310 less 300 for ship 3 leaves 10, and the sub ship's gem upgrade brings it
            // down to 5.
            Assert.Equal(5, (int)saved["m_Diamond"]);
            Assert.Equal(2, (int)saved["m_MainShips"][0]["level"]);
            Assert.Equal(2, (int)saved["m_MainShips"][0]["rank"]);
            Assert.Equal(0, (int)saved["m_MainShips"][0]["piece"]);
            Assert.Equal(3, (int)saved["m_MainShips"][2]["id"]);
            Assert.Equal(2, (int)saved["m_SubShips"][0]["level"]);
            Assert.Equal(2, (int)saved["m_CorePowers"][0]["level"]);
            Assert.Equal(1, (int)saved["m_DailyQuests"][0]["collected"]);
            // Main ship 3 chosen through the reselect popup; sub ship 3 set for its trial.
            Assert.Equal(new[] { 3, 3, 1 }, saved["m_CurrentUsingParts"].ToObject<int[]>());
        }
    }
    [Fact]
    public void ABarPopupMadeByAnotherOneStaysHiddenUntilItOpensOnItsTab()
    {
        using (HostRun host = new HostRun())
        {
            host.Run("frames 60", "tap", "seconds 3");
            string output = host.Run("frames 60", "tap", "seconds 3",
                "call UIMainControlButton.OnSelectUpgradeSkill", "seconds 2",
                "call PopupTutorial.OnClose", "call PopupTutorial.OnClose", "call PopupUpgradeSkill.OnBack", "seconds 1", "texts",
                "call UIMainControlButton.OnSelectUpgrade 2", "seconds 2", "call GUIManager.GetCurrentPopup",
                "call PopupTutorial.OnClose", "call PopupTutorial.OnClose", "texts");
            // Closing the skills popup made the shop, which woke only when it opened on its second tab.
            string[] parts = output.Split("> call UIMainControlButton.OnSelectUpgrade 2");
            // No PopupUpgradeShop text before that point shows that the shop created while the
            // skills popup closed was not visible.
            Assert.DoesNotContain("PopupUpgradeShop", parts[0]);
            Assert.Contains("= PopupTutorial(Clone)", parts[1]);
            // The second tab's sub-ship list is printed once that tab opens.
            Assert.Contains("m_PanelMiniShip/_SubShipContentParent/SubShip1/_txtTitle: SUB SHIP 1", parts[1]);
        }
    }
}
