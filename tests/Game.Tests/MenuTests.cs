/*
 * Covers the main menu: where PLAY leads, the settings screens and switches, and the push
 * notifications scheduled when the app is left. State is checked through drawn screen text,
 * printed sound lines and the CrossPlatformManager notification list.
 */
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Xunit;

public class MenuTests
{
    [Fact]
    public void PlayOpensTheTutorialRaceUntilThereIsAHighScoreThenTheGarage()
    {
        // A fresh profile has a best distance of 0, so PLAY starts the tutorial race.
        Harness.Launch();
        Assert.True(Harness.Shows("label: 0"));
        Harness.Click("PLAY");
        Assert.Equal("Main", Application.loadedLevelName);
        Assert.Contains("level TutorialSpawns loaded", Engine.Lines);

        Harness.Launch();
        // Once a best of 987 is saved and the menu reloaded, the menu shows it and PLAY opens the
        // garage.
        PlayerProfile.Instance.AddBestDistance(987);
        PlayerProfile.Instance.SaveDown();
        Application.LoadLevel("MainMenu");
        Engine.Run(0.1f);
        Assert.True(Harness.Shows("label: 987"));
        Harness.Click("PLAY");
        Assert.Equal("Garage", Application.loadedLevelName);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void SettingsScreensAndSwitchesWorkAndTheSwitchesOutliveARestart()
    {
        Harness.Launch();
        Harness.Click("SETTINGS");
        Harness.Click("HOW TO PLAY");
        Assert.False(Harness.Shows("label: SETTINGS"));
        Harness.Click("close");
        Harness.Click("TERMS OF SERVICE");
        for (int i = 1; i <= 3; i++)
        {
            // The terms are split over tos_part1 to tos_part3 in Resources, and each part is drawn
            // as its own label.
            Assert.True(Harness.Shows("label: " + ((TextAsset)Resources.Load("tos_part" + i)).text));
        }
        Harness.Click("close");
        // Each click flips a switch to OFF; turning music off stops the playing Music clip.
        Harness.Click("NOTIFICATIONS : ON");
        Harness.Click("SOUNDS : ON");
        Harness.Click("MUSIC : ON");
        Assert.Contains("sound Music stopped", Engine.Lines);
        Harness.Click("close");
        Assert.True(Harness.Shows("button: PLAY"));

        // Loading Setup again without Harness.Launch keeps the preferences, so the switches must
        // read OFF from storage.
        Application.LoadLevel("Setup");
        Engine.Run(0.2f);
        Harness.Click("SETTINGS");
        Assert.True(Harness.Shows("button: NOTIFICATIONS : OFF"));
        Assert.True(Harness.Shows("button: SOUNDS : OFF"));
        Assert.True(Harness.Shows("button: MUSIC : OFF"));

        // A saved best avoids the tutorial; with sounds and music off, five seconds of racing
        // print no sound line.
        PlayerProfile.Instance.AddBestDistance(50);
        PlayerProfile.Instance.SaveDown();
        Application.LoadLevel("Main");
        Engine.Lines.Clear();
        Engine.Run(5);
        Assert.DoesNotContain(Engine.Lines, delegate(string line) { return line.StartsWith("sound"); });
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void LeavingSchedulesTheNotificationsReturningOrSwitchingOffClearsThem()
    {
        // This is the live list, so each later assert sees whatever has been scheduled or cleared
        // since.
        List<KeyValuePair<int, string>> scheduled = CrossPlatformManager.Instance.Notifications;
        // PushNotifier's private static list is cleared before each launch so that the set comes
        // from that launch's constants.
        FieldInfo cache = typeof(PushNotifier).GetField("pushNotifications", BindingFlags.NonPublic | BindingFlags.Static);
        cache.SetValue(null, null);
        Harness.Launch();
        Engine.Broadcast("OnApplicationPause", true);
        // By default two notifications are scheduled, one of them 86400 s, a day, after leaving.
        Assert.Contains(new KeyValuePair<int, string>(86400, "Your car is waiting. Come back and race!"), scheduled);
        Assert.Equal(2, scheduled.Count);

        cache.SetValue(null, null);
        // The constants replace the defaults: each key is a delay in seconds and each value its
        // message.
        Harness.Launch("{\"constants\": {\"pushNotifications\": {\"60\": \"Race again\"}}}");
        Engine.Broadcast("OnApplicationPause", true);
        Assert.Equal(new KeyValuePair<int, string>(60, "Race again"), Assert.Single(scheduled));
        Engine.Broadcast("OnApplicationPause", false);
        Assert.Empty(scheduled);

        Engine.Broadcast("OnApplicationPause", true);
        // Switching notifications off while away clears the scheduled ones, and leaving again
        // schedules none.
        Harness.Click("SETTINGS");
        Harness.Click("NOTIFICATIONS : ON");
        Assert.Empty(scheduled);
        Engine.Broadcast("OnApplicationPause", false);
        Engine.Broadcast("OnApplicationPause", true);
        Assert.Empty(scheduled);
        Assert.Empty(Engine.Errors);
    }
}
