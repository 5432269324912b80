/*
 * Tests pausing in a race and the tutorial that takes over the first race. Escape is sent as a
 * released key and leaving the app as an OnApplicationPause broadcast, each followed by 0.1 s of
 * play. Pausing shows through the PAUSED label and Time.timeScale.
 */
using UnityEngine;
using Xunit;

public class PauseTutorialTests
{
    static void Escape()
    {
        // The key reads as released only during the next frame, which the 0.1 s run includes.
        Input.ReleaseKey(KeyCode.Escape);
        Engine.Run(0.1f);
    }

    static void AppLeaves()
    {
        Engine.Broadcast("OnApplicationPause", true);
        Engine.Run(0.1f);
    }

    [Fact]
    public void EscapePauseButtonOrAppLeavingPausesAndEachButtonWorks()
    {
        // A calm race with a best of 1000 has no tutorial and no traffic; after 5 s the countdown
        // is over.
        PlayerCarController p = RaceTests.Race(RaceTests.Calm, 1000);
        Engine.Run(5);
        Escape();
        Assert.True(Harness.Shows("label: PAUSED") && Harness.Shows("button: close"));
        float z = p.DistanceTraveled;
        // While paused the distance does not change, and resuming lets it grow again.
        Engine.Run(1);
        Assert.Equal(z, p.DistanceTraveled);
        Harness.Click("RESUME");
        Assert.True(p.DistanceTraveled > z);
        Harness.Click("pause");
        // The pause button stops time with timeScale 0, and close restores it to 1.
        Assert.Equal(0, Time.timeScale);
        Harness.Click("close");
        Assert.Equal(1, Time.timeScale);

        AppLeaves();
        Harness.Click("SETTINGS");
        Assert.True(Harness.Shows("label: SETTINGS"));
        Harness.Click("close");
        Assert.True(Harness.Shows("button: RESTART"));
        // RESTART rebuilds the race with a new player controller and time running.
        Harness.Click("RESTART");
        Assert.Equal(1, Time.timeScale);
        Assert.NotSame(p, GameObject.FindWithTag("Player").GetComponent<PlayerCarController>());
        Engine.Run(5);
        Harness.Click("pause");
        Harness.Click("LOBBY");
        Assert.Equal("MainMenu", Application.loadedLevelName);
        Assert.Equal(1, Time.timeScale);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void NoPauseDuringTheCountdownOrAfterGameOver()
    {
        PlayerCarController p = RaceTests.Race(RaceTests.Calm, 1000);
        // At 2 s the countdown is still on, and neither the key nor leaving the app pauses.
        Engine.Run(2);
        Escape();
        AppLeaves();
        Engine.Run(3);
        Assert.False(Harness.Shows("label: PAUSED"));
        Assert.Equal(1, Time.timeScale);

        // Taking every life ends the race; after that no pause route works and the results stay
        // up.
        p.AddLife(-p.maxLives);
        Engine.Run(0.1f);
        Escape();
        AppLeaves();
        Harness.Click("pause");
        Engine.Run(3);
        Assert.True(Harness.Shows("label: RESULTS"));
        Assert.False(Harness.Shows("label: PAUSED"));
        Assert.Equal(1, Time.timeScale);
        Assert.Empty(Engine.Errors);
    }

    static void Tap(string message)
    {
        // Each tutorial step freezes time with its message on screen until tap is clicked.
        Assert.Equal(0, Time.timeScale);
        Assert.Contains(message, string.Join("\n", Engine.Screen));
        Harness.Click("tap");
    }

    [Fact]
    public void TheTutorialTakesOverTheFirstRaceAndPerformsEachStepOnATap()
    {
        Harness.Launch();
        Application.LoadLevel("Main");
        Engine.Run(0.1f);
        PlayerCarController p = GameObject.FindWithTag("Player").GetComponent<PlayerCarController>();
        Assert.Contains("level TutorialSpawns loaded", Engine.Lines);
        // The first race caps top speed at 20.
        Assert.Equal(20, p.GetComponent<Car>().topSpeed);
        Engine.Run(5.5f);
        HUDGUIController hud = GameObject.Find("HUD").GetComponent<HUDGUIController>();
        // By 5.5 s the tutorial has turned HUD input off, and Escape or leaving the app does not
        // pause it.
        Assert.False(hud.enableInput);
        Escape();
        AppLeaves();
        Tap("Welcome!");
        Assert.False(Harness.Shows("label: PAUSED"));
        Engine.Run(2);
        Tap("Press RIGHT");
        Engine.Run(1);
        // Each tap performs its step: right moves to lane x = 1, jump lifts the car above 0.2,
        // shoot turns the weapon on and left returns to x = 0.
        Assert.Equal(1, p.transform.position.x);
        Engine.Run(1);
        Tap("Press JUMP");
        Assert.True(p.transform.position.y > 0.2f);
        Engine.Run(2);
        Tap("Press SHOOT");
        Assert.True(p.GetComponent<Weapon>().IsActive);
        Engine.Run(3);
        Tap("Press LEFT");
        Engine.Run(1);
        Assert.Equal(0, p.transform.position.x);
        Engine.Run(4);
        Tap("Collect coins");
        Engine.Run(2);
        Tap("ready to race");
        // After the last tap input is back, the Tutorial object is gone and leaving the app pauses
        // again.
        Assert.True(hud.enableInput);
        Assert.Null(GameObject.Find("Tutorial"));
        AppLeaves();
        Assert.True(Harness.Shows("label: PAUSED"));
        Assert.Empty(Engine.Errors);
    }
}
