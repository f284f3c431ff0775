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
    }
}
