/*
 * Checks the start of the game: the login against the local server, the level it leads to
 * (MainMenu, LoginFail or Warning) and what those screens do. Every test launches through Harness,
 * which loads Setup and runs it briefly.
 */
using UnityEngine;
using Xunit;

public class LaunchTests
{
    [Fact]
    public void LaunchLogsInAndOpensTheMainMenu()
    {
        // The badge is set before the launch so that its reset to 0 can be seen.
        CrossPlatformManager.Instance.SetApplicationIconBadgeNumber(3);
        Harness.Launch("{\"constants\": {\"preloaderDuration\": 7}}");

        Assert.Equal("MainMenu", Application.loadedLevelName);
        Assert.True(StormApi.Instance.HasLoggedIn);
        Assert.Equal(7, AppConstants.Get("preloaderDuration").AsInt);
        Assert.Equal(0, CrossPlatformManager.Instance.BadgeNumber);
        Assert.True(Harness.Shows("button: PLAY"));
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void FailedLoginShowsConnectionErrorUntilRetrySucceeds()
    {
        // With the server down the login fails. The finally block restarts the server even if an
        // assertion throws, since every later test needs it.
        Harness.Server.Stop();
        try
        {
            Harness.Launch();
            Assert.Equal("LoginFail", Application.loadedLevelName);
            Harness.Click("RETRY");
            Assert.True(Harness.Shows("label: Connection Error"));
        }
        finally
        {
            Harness.StartServer();
        }

        Harness.Click("RETRY");
        Assert.True(Harness.Shows("button: PLAY"));

        // START on the failure screen goes to the garage.
        Application.LoadLevel("LoginFail");
        Engine.Run(0.1f);
        Harness.Click("START");
        Assert.Equal("Garage", Application.loadedLevelName);
    }

    [Fact]
    public void MandatoryNoticeShowsItsTextAndOnlyAButtonWhenAllowed()
    {
        Harness.Launch("{\"constants\": {}, \"mandatoryNotice\": {\"text\": \"Update the game\", \"hasButton\": false}}");
        Assert.Equal("Warning", Application.loadedLevelName);
        Assert.True(Harness.Shows("label: Update the game"));
        Assert.False(Harness.Shows("button: OK"));

        Harness.Launch("{\"constants\": {}, \"mandatoryNotice\": {\"text\": \"Read the news\", \"hasButton\": true}}");
        Harness.Click("OK");
        Assert.Equal("MainMenu", Application.loadedLevelName);

        // With no notice in the login, opening Warning moves straight on to MainMenu.
        Harness.Launch();
        Application.LoadLevel("Warning");
        Engine.Run(0.1f);
        Assert.Equal("MainMenu", Application.loadedLevelName);
    }
}
