/*
 * Drives the garage, the preloader and the player profile through the console game. Each test
 * starts from Harness.Launch, loads a level, advances the engine with Engine.Run, and acts by
 * clicking named screen items or flicking the camera. Results are read back from the drawn screen
 * strings, the engine's printed sound lines, the profile JSON kept under the PlayerJSON preference
 * and the events the local game server received. The helpers below share this static game state,
 * so each of them must run after a launch.
 */
using System.Threading;
using SimpleJSON;
using UnityEngine;
using Xunit;

public class GarageTests
{
    /// <summary>
    /// Coins go into the profile and are saved before the level loads, so the garage built on the
    /// next frame reads the new balance; 0.1 s of running is enough for that build.
    /// </summary>
    static void OpenGarage(int coins)
    {
        PlayerProfile.Instance.AddCoins(coins);
        PlayerProfile.Instance.SaveDown();
        Application.LoadLevel("Garage");
        Engine.Run(0.1f);
    }

    static GameObject Current()
    {
        // This is the car the garage's controller holds now; tests compare it by reference, so
        // staying put means the very same object.
        return GameObject.FindWithTag("GameController").GetComponent<GarageGameController>().CurrentCar;
    }

    static void Flick(float dx)
    {
        // Sends a horizontal flick to the camera's gesture. As traced below, a positive dx goes
        // back one car and a negative dx goes forward. The 1.1 s run lets the browse settle before
        // the caller looks.
        GameObject.FindWithTag("MainCamera").GetComponent<TouchScript.Gestures.FlickGesture>().Flick(new Vector2(dx, 0));
        Engine.Run(1.1f);
    }

    [Fact]
    public void GarageShowsTheCarAndBrowsesWithArrowsAndFlicksNeverPastTheEnds()
    {
        // With 99 coins the first upgrade, costing 100, is out of reach; the car starts at a shown
        // LEVEL 1 with bars at 30% and the next level's 40%.
        Harness.Launch();
        OpenGarage(99);
        Assert.True(Harness.Shows("label: Red Truck Racer"));
        Assert.True(Harness.Shows("label: LEVEL 1"));
        Assert.True(Harness.Shows("image: level 30%"));
        Assert.True(Harness.Shows("image: next level 40%"));
        Assert.True(Harness.Shows("label: 100 UPGRADE"));
        Assert.True(Harness.Shows("label: 99"));
        GameObject first = Current();
        // At the first car, previous keeps the same object, so browsing does not wrap.
        Harness.Click("previous car");
        Assert.Same(first, Current());

        Harness.Click("next car");
        Engine.Run(1);
        Assert.True(Harness.Shows("label: Yellow Camero"));
        // After a second only the shown car spins, and the one left behind is dimmed so that its
        // red falls below 0.3.
        Assert.True(Current().GetComponent<Spin>().enabled);
        Assert.False(first.GetComponent<Spin>().enabled);
        Assert.True(first.GetComponentInChildren<Renderer>().material.color.r < 0.3f);
        // Yellow Camero is the last car, so another next changes nothing.
        Harness.Click("next car");
        Assert.True(Harness.Shows("label: Yellow Camero"));

        // From the second car, +300 flicks back to the first and -300 flicks forward again.
        Flick(300);
        Assert.Same(first, Current());
        Flick(-300);
        Assert.True(Harness.Shows("label: Yellow Camero"));
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void UpgradePlaysItsEffectRaisesTheLevelTakesTheCostReportsAndSavesUpToMaxLevel()
    {
        Harness.Launch();
        // 870 coins pay for all three upgrades: 870 - 100 = 770, then 250 and 500 leave 20, and
        // the car reaches MAX LEVEL.
        OpenGarage(870);
        Harness.Click("100 UPGRADE");
        Assert.Contains("sound GarageUpgrade", Engine.Lines);
        Assert.True(GameObject.FindWithTag("GameController").GetComponentInChildren<ParticleSystem>().isPlaying);
        Assert.True(Harness.Shows("label: LEVEL 2"));
        Assert.True(Harness.Shows("image: level 40%"));
        Assert.True(Harness.Shows("label: 770"));
        // The saved car level is 1 while the label reads LEVEL 2, so the label shows the stored
        // level plus one.
        JSONNode saved = JSON.Parse(PlayerPrefs.GetString("PlayerJSON"))["data"];
        Assert.Equal(1, saved["carUpgrades"]["MachineGunCar"].AsInt);
        Assert.Equal(770, saved["coins"].AsInt);
        Harness.Click("250 UPGRADE");
        Harness.Click("500 UPGRADE");
        Assert.True(Harness.Shows("label: MAX LEVEL!"));
        // The report reaches the server on its own task, so the test polls every 20 ms for at most
        // 100 tries, about 2 s, before asserting.
        for (int i = 0; i < 100 && !Harness.Server.Events.Contains("event bi: MachineGunCar_1,100"); i++)
        {
            Thread.Sleep(20);
        }
        Assert.Contains("event bi: MachineGunCar_1,100", Harness.Server.Events);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void StartDrivesTheCarOffOpensThePreloaderAndTheGarageReopensOnIt()
    {
        Harness.Launch();
        // With no coins the second car is chosen and started. After 1.5 s it has driven past z =
        // 1, and by 2 s the Preloader is loaded with that car's prefab name kept for the race.
        OpenGarage(0);
        Harness.Click("next car");
        Engine.Run(1);
        Harness.Click("start");
        Engine.Run(1.5f);
        Assert.True(Current().transform.position.z > 1);
        Engine.Run(0.5f);
        Assert.Equal("Preloader", Application.loadedLevelName);
        Assert.Equal("YellowCamero", GameVariables.selectedCarPrefabName);

        // Reopening the garage shows the car that was started rather than the first one.
        Application.LoadLevel("Garage");
        Engine.Run(0.1f);
        Assert.True(Harness.Shows("label: Yellow Camero"));
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void PreloaderShowsAHintWaitsThenRacesTheChosenCar()
    {
        // With default constants a hint is up by 1.9 s and the race level follows by 2.1 s.
        Harness.Launch();
        Application.LoadLevel("Preloader");
        Engine.Run(1.9f);
        // Resources.Load reads Resources/JSON/HintMessages as .txt or .json beside the game; any
        // one hint body on screen passes.
        JSONNode hints = JSON.Parse(((TextAsset)Resources.Load("JSON/HintMessages")).text);
        bool shown = false;
        for (int i = 0; i < hints.Count; i++)
        {
            shown |= Harness.Shows("label: " + (string)hints[i]["body"]);
        }
        Assert.True(shown);
        Engine.Run(0.2f);
        Assert.Equal("Main", Application.loadedLevelName);

        // Login constants override both the wait, here 1 s, and the hints, so the only hint is
        // checked at 0.9 s and the race at 1.1 s.
        Harness.Launch("{\"constants\": {\"preloaderDuration\": 1, \"hintMessages\": [{\"title\": \"HINT\", \"body\": \"Jump!\"}]}}");
        // The launch just cleared this, so it is set before the level loads for the race to use
        // it.
        GameVariables.selectedCarPrefabName = "YellowCamero";
        Application.LoadLevel("Preloader");
        Engine.Run(0.9f);
        Assert.True(Harness.Shows("label: HINT"));
        Assert.True(Harness.Shows("label: Jump!"));
        Engine.Run(0.2f);
        Assert.Equal("YellowCamero", GameObject.FindWithTag("Player").GetComponent<PlayerCarDetail>().carPrefabName);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void ProfileStartsEveryCarAtLevelZeroAndRefusesUpgradesItCannotPayOrPastTheTop()
    {
        // A fresh profile saves a level for exactly the cars listed in CarUpgradesData, each as
        // the JSON text 0.
        Harness.Launch();
        PlayerProfile profile = PlayerProfile.Instance;
        JSONNode levels = JSON.Parse(PlayerPrefs.GetString("PlayerJSON"))["data"]["carUpgrades"];
        JSONClass data = (JSONClass)JSON.Parse(((TextAsset)Resources.Load("JSON/CarUpgradesData")).text);
        Assert.Equal(data.Count, levels.Count);
        foreach (string car in data.Keys)
        {
            Assert.Equal("0", levels[car].ToString());
        }

        // 99 coins cannot pay for the 100 upgrade, so both the level and the coins stay.
        profile.AddCoins(99);
        profile.BuyCarUpgrade("MachineGunCar");
        Assert.Equal(0, profile.GetPlayerUpgradeLevel("MachineGunCar"));
        Assert.Equal(99, profile.Coins);

        // 1099 coins pay 100, 250 and 500 for levels 1 to 3, leaving 249. The fourth buy is
        // refused at the top, where the cost reads 0.
        profile.AddCoins(1000);
        for (int i = 0; i < 4; i++)
        {
            profile.BuyCarUpgrade("MachineGunCar");
        }
        Assert.Equal(3, profile.GetPlayerUpgradeLevel("MachineGunCar"));
        Assert.Equal(249, profile.Coins);
        Assert.Equal(0, profile.GetPlayerUpgradeCost("MachineGunCar"));
    }
}
