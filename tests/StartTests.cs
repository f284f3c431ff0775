using Xunit;

public class StartTests
{
    [Fact]
    public void FirstSceneLoadsInitSceneAndShowsTheStartMenu()
    {
        using (HostRun host = new HostRun())
        {
            string output = host.Run("frames 120", "call GameManager.GetScenename");
            Assert.Contains("= InitScene", output);
            Assert.DoesNotContain("Exception", output);
        }
        // A profile file that cannot be written (a folder stands in its place) does not stop the
        // first level.
        using (HostRun host = new HostRun())
        {
            System.IO.Directory.CreateDirectory(System.IO.Path.Combine(host.DataDir, "pi.txt"));
            Assert.Contains("= Level_1", host.Run("frames 60", "tap", "seconds 3", "call GameManager.GetScenename"));
        }
    }

    [Fact]
    public void LaterStartTapsIntoTheMainMenuWithTheSavedProfile()
    {
        using (HostRun host = new HostRun())
        {
            host.Run("frames 60", "tap", "seconds 3");
            string output = host.Run("frames 60", "tap", "seconds 3", "call GameManager.GetScenename", "texts",
                "key Escape", "call GUIManager.GetCurrentPopup");
            Assert.Contains("= MainMenu", output);
            Assert.Contains("UIHudMainMenu/m_LabelGold: 500", output);
            // The main quests and their texts come from the shipped data files.
            Assert.Contains("m_TextDescription: Pass one level", output);
            // The back key on the main menu opens the quit popup.
            Assert.Contains("= PopupQuitGame", output);
        }
    }
}
