/*
 * Checks that a won level's stars and the player's name reach the ranking boards in star order,
 * seeding firebase_db.json with two earlier entries and facebook_friends.json with two friends
 * between runs. Invites go first to one clicked friend, then to all after the select-all toggle.
 * The printed text's order is read with IndexOf to check the board order. A second test walks
 * settings, language, message popups, rating and quit from the main menu, then restarts to confirm
 * that the settings toggles were kept.
 */
using System.IO;
using Xunit;

public class RankingTests
{
    // Two players already on the global board, written in an order other than their rank.
    const string EarlierEntries = "{\"UserData\":{\"GameGlobalRanking\":{"
        + "\"100000000001\":{\"Id\":\"100000000001\",\"RankNo\":1,\"PlayerName\":\"Bob\",\"StarCollected\":3,\"BestEndlessArchived\":7,\"countryCode\":\"US\"},"
        + "\"100000000002\":{\"Id\":\"100000000002\",\"RankNo\":2,\"PlayerName\":\"Ann\",\"StarCollected\":12,\"BestEndlessArchived\":40,\"countryCode\":\"US\"}}}}";
    /// <summary>
    /// The second friend has no picture field, yet both names are still expected in the invite
    /// list.
    /// </summary>
    const string TwoFriends = "[{\"id\":\"100000000003\",\"name\":\"Cid\",\"picture\":\"https://example.com/c.png\"},{\"id\":\"100000000004\",\"name\":\"Dee\"}]";

    [Fact]
    public void NameFriendsAndScoreReachTheRankingBoard()
    {
        using (HostRun host = new HostRun())
        {
            // Written before the first run, so the board already holds two entries when the game
            // posts this player's score.
            File.WriteAllText(Path.Combine(host.DataDir, "firebase_db.json"), EarlierEntries);
            // A new player's first tap plays level 1 to a win; its stars are this player's score.
            string menu = host.Run("frames 60", "tap", "seconds 15", "call PopupResult.OnNext", "seconds 5",
                "call GUIManager.ShowUIPopup INVITE_FRIENDS true", "call PopupInviteFriends.LoginFacebook", "seconds 1",
                "call PopupInviteFriends.RefreshList true", "call PopupInviteFriends.InviteFriend", "call PopupInviteFriends.OnClose",
                "call AnalyticsManager.LogClickBossMode", "key Escape", "call PopupQuitGame.OnYes");
            Assert.Contains("[Analytics] PlayLevel_1 (=1)", menu);
            Assert.Contains("[Analytics] Win_NORMAL (Level=1)", menu);
            // No friends file: no friend, nothing sent.
            Assert.Contains("listFriends.Count 0", menu);
            Assert.DoesNotContain("Invite sent", menu);
            Assert.Contains("[Analytics] BossMode (Click=1)", menu);

            // The next start posts this player's stars and best endless score; the board ranks them:
            // 2 stars stay below Bob's 3. Two friends are invited, one, then all. A second level won
            // from the main menu brings more stars.
            File.WriteAllText(Path.Combine(host.DataDir, "facebook_friends.json"), TwoFriends);
            string first = host.Run("frames 60", "tap", "seconds 4",
                "call GUIManager.ShowUIPopup GAME_RANKING_BOARD true", "seconds 1", "texts", "key Escape", "seconds 1",
                "call GUIManager.ShowUIPopup INVITE_FRIENDS true", "texts", "call FacebookPlayerItem.OnButtonWrapClicked",
                "call PopupInviteFriends.InviteFriend", "call selectAll/Toggle.set_isOn true", "call PopupInviteFriends.OnSelectEvenChange",
                "call PopupInviteFriends.InviteFriend", "call PopupInviteFriends.OnClose", "seconds 1",
                "call PanelMainMenu.OnPlay", "call PopupMapDetails.OnPlay", "seconds 20", "call PopupResult.OnNext", "seconds 5",
                "key Escape", "call PopupQuitGame.OnYes");
            // Rank 3 here, because both seeded entries hold more stars than the single level won
            // so far.
            Assert.Contains("myRank/RankNo: 3", first);
            Assert.Contains("PopupInviteFriends/ListFriendInvite/ItemFriend(Clone)/DisplayName: Cid", first);
            Assert.Contains("PopupInviteFriends/ListFriendInvite/ItemFriend(Clone)/DisplayName: Dee", first);
            // The first InviteFriend follows a single item click, so it sends to one friend. After
            // the select-all toggle and OnSelectEvenChange, the request names both ids.
            Assert.Contains("Invite sent to 1 friends", first);
            Assert.Contains("[FB] app request to 100000000003, 100000000004: ", first);
            Assert.Contains("Invite sent to 2 friends", first);
            Assert.Contains("[Analytics] Win_NORMAL (Level=2)", first);

            // Five levels passed open PvP, whose first opening asks for the name.
            host.Edit("pi.txt", profile => profile["m_IndexLevelPass"] = 5);
            string board = host.Run("frames 60", "tap", "seconds 4",
                "call GUIManager.ShowUIPopup GAME_RANKING_BOARD true", "seconds 1", "texts",
                "call PopupGameRankingBoard.OpenTabCurrent", "texts", "key Escape", "seconds 1",
                "call UISelectPlayModeController.OnChangeToPvPMode", "seconds 1", "call PopupRegisterName.SaveName", "seconds 1",
                "key Escape", "call PopupQuitGame.OnYes");
            // IndexOf positions in the printed text give the display order. The player sits
            // between the 12-star and the 3-star entries, so the second win lifted the star total
            // above 3.
            int ann = board.IndexOf("GlobalRankingTab/PlayerInfoPrefab(Clone)/PlayerName: Ann");
            int bob = board.IndexOf("GlobalRankingTab/PlayerInfoPrefab(Clone)/PlayerName: Bob");
            int me = board.IndexOf("GlobalRankingTab/PlayerInfoPrefab(Clone)/PlayerName: LocalPlayer");
            Assert.True(ann >= 0 && ann < me && me < bob, board);
            // This rank comes from the global tab. The nation tab's first row prints 1ST, and the
            // tab opened by OpenTabCurrent shows the player at 1.
            Assert.Contains("myRank/RankNo: 2", board);
            Assert.Contains("NationRankingTab/PlayerInfoPrefab(Clone)/RankNo: 1ST", board);
            Assert.Contains("myRank/RankNo: 1", board);
            // The empty name field saves "Unnamed"; quitting sends the profile to the database.
            Assert.Contains("\"m_pvp_name\": \"Unnamed\"", File.ReadAllText(Path.Combine(host.DataDir, "firebase_db.json")));
            // One check covers all three runs' outputs for error lines.
            Assert.DoesNotContain("error:", menu + first + board);
        }
    }

    [Fact]
    public void SettingsLanguageMessagesRateAndQuitFromTheMainMenu()
    {
        using (HostRun host = new HostRun())
        {
            // The first start spends a new player's first tap, which plays level 1, so the next
            // run's tap reaches the main menu instead.
            host.Run("frames 60", "tap", "seconds 3");
            string output = host.Run("frames 60", "tap", "seconds 3",
                "call UIMainControl2Button.OnShowSetting", "call PopupSettings.OnMusic", "call PopupSettings.OnVibrate",
                "key Escape", "seconds 1", "call GUIManager.GetCurrentPopup",
                "call MyDropdownItem.ValueChange", "call GameManager.GetCurrentLanguage",
                "call UISelectPlayModeController.OnChangeToPvPMode", "texts", "call PopupMessage.OnLeft", "seconds 1",
                "call GUIManager.ShowAskOpenShop", "texts", "call PopupMessage.OnLeft", "seconds 1",
                "call GUIManager.ShowUIPopup RateGame true", "call PopupRateGame.OnRate", "seconds 1",
                "key Escape", "call PopupQuitGame.OnNo", "seconds 1", "key Escape", "call PopupQuitGame.OnYes",
                "call GameManager.GetScenename");
            // After Escape closes the settings, GetCurrentPopup prints an empty value, so no popup
            // is left open.
            Assert.Contains("> key Escape\n> seconds 1\n> call GUIManager.GetCurrentPopup\n= \n", output);
            Assert.Contains("MyDropDown/_selectedCurrent: English", output);
            Assert.Contains("= EN", output);
            // ShowAskOpenShop opens an error popup whose buttons read OK and Shop. OnLeft takes
            // the OK side.
            Assert.Contains("PopupError(Clone)/m_LabelLeftButton: OK", output);
            Assert.Contains("PopupError(Clone)/m_LabelRightButton: Shop", output);
            Assert.Contains("Rate game", output);
            // "No" keeps the game running; "Yes" quits before the last command.
            Assert.DoesNotContain("call GameManager.GetScenename", output);

            // A fresh run reads the toggles back: music and vibration, each toggled once, read -1,
            // while sound, left untouched, stays 1.
            string next = host.Run("frames 60", "call GameManager.GetMusicState", "call GameManager.GetVibrateState",
                "call GameManager.GetSoundState");
            Assert.Contains("= -1\n> call GameManager.GetVibrateState\n= -1\n> call GameManager.GetSoundState\n= 1", next);
        }
    }
}
