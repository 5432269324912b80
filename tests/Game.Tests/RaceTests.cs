/*
 * Tests the race itself: the countdown, lane changes and jumps, traffic spawning and cleanup, coin
 * strips, checkpoints, ground recycling, crashes and game over. Race launches with chosen login
 * constants and a best distance, loads Main and returns the player's controller. Tests then step
 * Engine.Run or single Engine.Frame calls, place traffic with Park and coins by instantiating the
 * prefab. They read back positions, speed, lives, screen text and sound lines.
 */
using System.Collections.Generic;
using SimpleJSON;
using UnityEngine;
using Xunit;

public class RaceTests
{
    /// <summary>
    /// Every spawn-skip constant is set to 9999; tests that pass it expect no traffic, power-ups or
    /// coins except those they place.
    /// </summary>
    internal const string Calm = "\"obstacleSpawnSkipMin\": 9999, \"obstacleSpawnSkipMax\": 9999, \"powerupSpawnSkipMin\": 9999, \"powerupSpawnSkipMax\": 9999, \"coinSpawnSkipMin\": 9999, \"coinSpawnSkipMax\": 9999";

    // A launch with these login constants, a best distance (no tutorial), then the race.
    internal static PlayerCarController Race(string constants, float best)
    {
        // The constants text goes inside the constants object, so Race with an empty string sends
        // {"constants": {}} and the game's defaults apply.
        Harness.Launch("{\"constants\": {" + constants + "}}");
        PlayerProfile.Instance.AddBestDistance(best);
        PlayerProfile.Instance.SaveDown();
        Application.LoadLevel("Main");
        Engine.Run(0.1f);
        return GameObject.FindWithTag("Player").GetComponent<PlayerCarController>();
    }

    static ObstacleManager Om()
    {
        return GameObject.FindWithTag("GameController").GetComponent<ObstacleManager>();
    }

    // A traffic car parked in lane 0, dz ahead of the player.
    static Car Park(PlayerCarController p, float dz)
    {
        // The player's DistanceTraveled serves as its z, so the car sits dz ahead; a start speed
        // and top speed of zero keep it still.
        GameObject go = (GameObject)Object.Instantiate(Om().obstaclePrefabs[0], new Vector3(0, 0, p.DistanceTraveled + dz), Quaternion.identity);
        Car car = go.GetComponent<Car>();
        car.initSpeed = 0;
        car.topSpeed = 0;
        return car;
    }

    static List<GameObject> Tagged(string tag)
    {
        // Scans every live object in Engine.Objects order, so the results of two scans can be
        // compared with Assert.Equal.
        List<GameObject> list = new List<GameObject>();
        foreach (GameObject go in Engine.Objects)
        {
            if (go.CompareTag(tag))
            {
                list.Add(go);
            }
        }
        return list;
    }

    [Fact]
    public void CountdownThenHudAndTheCarPassesTheBestWithOneBanner()
    {
        PlayerCarController p = Race(Calm, 10);
        // The labels 3, 2 and 1 come at 1 s steps and GO comes at 4 s, when the HUD appears.
        Engine.Run(1);
        Assert.True(Harness.Shows("label: 3"));
        Assert.False(Harness.Shows("label: MPH"));
        Engine.Run(1);
        Assert.True(Harness.Shows("label: 2"));
        Engine.Run(1);
        Assert.True(Harness.Shows("label: 1"));
        Assert.Contains("sound CountdownCount", Engine.Lines);
        Engine.Run(1);
        Assert.True(Harness.Shows("label: GO"));
        Assert.Contains("sound CountdownFinal", Engine.Lines);
        Assert.True(Harness.Shows("label: MPH") && Harness.Shows("label: life") && Harness.Shows("button: pause"));
        Assert.Equal(100, GameObject.Find("Countdown").GetComponent<CountdownGUI>().countdownStyles[3].fixedWidth, 1);

        Car car = p.GetComponent<Car>();
        float speed = car.CurrentSpeed;
        // With a best of only 10, the car passes it within 3 s more and the banner sound plays
        // exactly once.
        Engine.Run(3);
        Assert.True(car.CurrentSpeed > speed && p.DistanceTraveled > 10);
        Assert.True(Harness.Shows("label: NEW HIGH SCORE!"));
        Assert.Single(Engine.Lines, "sound InGameBannerMessage");
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void ALaneChangeStopsAfterOneLaneAndAtTheEdgesAndAJumpLands()
    {
        PlayerCarController p = Race(Calm, 1000);
        Engine.Run(4.5f);
        Transform t = p.transform;
        // A 0.1 s push moves exactly one lane, to x = 1; holding it for 3 s stops at the edge
        // lane, x = 2.
        Input.SetAxis("Horizontal", 1);
        Engine.Run(0.1f);
        Input.SetAxis("Horizontal", 0);
        Engine.Run(1);
        Assert.Equal(1, t.position.x);
        Input.SetAxis("Horizontal", 1);
        Engine.Run(3);
        Assert.Equal(2, t.position.x);
        Input.SetAxis("Horizontal", 0);
        // Touch measures y from the top, so on the 640-high screen (100, 560) becomes (100, 80)
        // from the bottom left; holding it moves the car to the left edge, x = -2.
        Input.Touch(100, 560);
        Engine.Run(4);
        Assert.Equal(-2, t.position.x);
        Input.Release();

        // A touch at (1000, 400), which is mouse y 240, makes the car jump, and it is back at
        // height 0 within 1 s.
        Input.Touch(1000, 400);
        Engine.Run(0.1f);
        Input.Release();
        Assert.True(t.position.y > 0.3f);
        Engine.Run(1);
        Assert.Equal(0, t.position.y, 3);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void TrafficAppearsAheadOnlyAboveMinSpeedAndIsRemovedBehind()
    {
        // Default constants allow spawns. For up to 600 frames, while the speed is at most
        // minSpeedCarSpawn, the obstacle list must not change.
        PlayerCarController p = Race("", 1000);
        ObstacleManager om = Om();
        List<GameObject> first = Tagged("Obstacle");
        for (int i = 0; i < 600 && p.GetComponent<Car>().CurrentSpeed <= om.minSpeedCarSpawn; i++)
        {
            Assert.Equal(first, Tagged("Obstacle"));
            Engine.Frame();
        }
        Engine.Run(3);
        // With dz = cleanupZ - distance - 1 the car sits at cleanupZ - 1, just short of the
        // cleanup point, and 0.1 s later it is gone.
        GameObject behind = Park(p, om.cleanupTransform.position.z - p.DistanceTraveled - 1).gameObject;
        Engine.Run(0.1f);
        bool spawned = false;
        foreach (GameObject go in Tagged("Obstacle"))
        {
            // A new obstacle more than 40 ahead shows that spawning happened, and every one left
            // is at or past the cleanup z.
            spawned |= !first.Contains(go) && go.transform.position.z > p.DistanceTraveled + 40;
            Assert.True(go.transform.position.z >= om.cleanupTransform.position.z);
        }
        Assert.True(spawned);
        Assert.DoesNotContain(behind, Engine.Objects);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void ACoinStripOfNPlacesNCoinsAndACoinDrivenThroughCounts()
    {
        PlayerCarController p = Race("\"coinStripMin\": 3, \"coinStripMax\": 3", 1000);
        List<float> zs = new List<float>();
        foreach (GameObject coin in Tagged("Coin"))
        {
            zs.Add(coin.transform.position.z);
        }
        zs.Sort();
        int start = 0;
        // Sorted z positions are split wherever the gap exceeds 1.5. For z 10, 11, 12, 30, 31, 32,
        // the gap at index 3 gives 3 - 0 = 3. The last group is never checked, and start > 0
        // proves at least one split was found.
        for (int i = 1; i < zs.Count; i++)
        {
            if (zs[i] - zs[i - 1] > 1.5f)
            {
                Assert.Equal(3, i - start);
                start = i;
            }
        }
        Assert.True(start > 0);

        // A coin placed 2 ahead of the car is collected within a second.
        Object.Instantiate(Om().coinPrefab, p.transform.position + new Vector3(0, 0, 2), Quaternion.identity);
        Engine.Run(1);
        Assert.Equal(1, p.CoinsCollected);
        Assert.Contains("sound CoinCollect", Engine.Lines);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void CheckpointsRaiseTopSpeedUntilMaxTopSpeedAndAddLivesUpToMaxLives()
    {
        // Sets checkpoints every 20 of distance, a top-speed cap of 25 and two lives added per
        // checkpoint.
        PlayerCarController p = Race(Calm + ", \"checkpointDist\": 20, \"maxTopSpeed\": 25, \"checkpointLivesAdded\": 2", 1000);
        Car car = p.GetComponent<Car>();
        Engine.Run(4.5f);
        // Two lives are taken so that the first checkpoint's +2 can be seen bringing lives back to
        // 3.
        p.AddLife(-2);
        // Frames run until the car reaches 19, just short of the first checkpoint at 20, with at
        // most 600 tries; the banner then appears within 0.5 s.
        for (int i = 0; i < 600 && p.DistanceTraveled < 19; i++)
        {
            Engine.Frame();
        }
        Assert.False(Harness.Shows("label: SPEED INCREASED"));
        Engine.Run(0.5f);
        Assert.True(Harness.Shows("label: SPEED INCREASED"));
        // One checkpoint raises top speed to 20. Past 100 it has reached the cap of 25, while
        // lives stay at 3.
        Assert.Equal(20, car.topSpeed);
        Assert.Equal(3, p.Lives);
        Engine.Run(10);
        Assert.True(p.DistanceTraveled > 100);
        Assert.Equal(25, car.topSpeed);
        Assert.Equal(3, p.Lives);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void TheGroundKeepsItsCountOfSegmentsWhileRecycling()
    {
        PlayerCarController p = Race(Calm, 1000);
        // Each Ground found counts down from groundsNum, so 0 means the count held while segments
        // recycled over 15 s. One segment must also span the player: z <= distance < z +
        // groundLength.
        int count = GameObject.FindWithTag("GameController").GetComponent<GroundManager>().groundsNum;
        Engine.Run(15);
        bool under = false;
        foreach (GameObject go in Engine.Objects)
        {
            Ground g = go.GetComponent<Ground>();
            if (g != null)
            {
                count--;
                under |= g.transform.position.z <= p.DistanceTraveled && p.DistanceTraveled < g.transform.position.z + g.groundLength;
            }
        }
        Assert.Equal(0, count);
        Assert.True(p.DistanceTraveled > 100 && under);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void ACrashCostsALifeThenTheCarBlinksUnhurtForBlinkTime()
    {
        PlayerCarController p = Race(Calm, 1000);
        Engine.Run(4.5f);
        // Traffic is parked 3 ahead, then frames run, at most 60, until a life is lost.
        Car traffic = Park(p, 3);
        for (int i = 0; i < 60 && p.Lives == p.maxLives; i++)
        {
            Engine.Frame();
        }
        Engine.Run(0.1f);
        Assert.Contains("sound CarCollision", Engine.Lines);
        Assert.True(p.transform.FindChild("CrashFX").GetComponentInChildren<ParticleSystem>().isPlaying);
        Assert.True(traffic.transform.position.y > 0.1f);
        // After the crash the player's collider is a trigger, so a second car parked during the
        // blink costs no life and the hit traffic goes idle.
        Assert.True(p.collider.isTrigger);
        Park(p, 3);
        Engine.Run(1);
        Assert.Equal(p.maxLives - 1, p.Lives);
        Assert.IsType<CarStates.IdleState>(traffic.State);

        // About 3.3 s after the crash the collider is solid again, and a third car costs a second
        // life.
        Engine.Run(2.2f);
        Assert.False(p.collider.isTrigger);
        Park(p, 3);
        Engine.Run(1);
        Assert.Equal(p.maxLives - 2, p.Lives);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void GameOverSavesReportsAndShowsResultsThatReplayOrOpenTheGarage()
    {
        // With a best of 5, a coin 2 ahead and lives cut to one, the car parked 6 ahead ends the
        // race.
        PlayerCarController p = Race(Calm, 5);
        Engine.Run(4.5f);
        Object.Instantiate(Om().coinPrefab, p.transform.position + new Vector3(0, 0, 2), Quaternion.identity);
        p.AddLife(1 - p.maxLives);
        Park(p, 6);
        Engine.Run(1.5f);
        Car car = p.GetComponent<Car>();
        float speed = car.CurrentSpeed;
        Engine.Run(1);
        // Within that second the car loses more than half its speed.
        Assert.True(car.CurrentSpeed < speed / 2);
        Engine.Run(1.5f);
        Assert.True(Harness.Shows("label: RESULTS"));
        ResultsGUIController results = GameObject.Find("Results").GetComponent<ResultsGUIController>();
        // Matches the results format: 1234.7 becomes (int) 1234 and then 1,234 m. The label is
        // drawn only 1.2 s after the results appear.
        string distance = ((int)results.playerDistance).ToString("#,###,##0") + " m";
        Assert.False(Harness.Shows("label: " + distance));
        Engine.Run(1.2f);
        Assert.True(Harness.Shows("label: " + distance) && Harness.Shows("label: 1"));

        // The one coin and the run's distance are saved as coins and bestDistance, since the old
        // best of 5 was beaten.
        JSONNode saved = JSON.Parse(PlayerPrefs.GetString("PlayerJSON"))["data"];
        Assert.Equal(1, saved["coins"].AsInt);
        Assert.Equal(results.playerDistance, saved["bestDistance"].AsFloat);
        // The expected event carries the run's distance and the one coin. The server is polled 50
        // times at 20 ms, about 1 s.
        string fgce = "event fgce: MachineGunCar_0," + results.playerDistance + ",1,0";
        for (int i = 0; i < 50 && !Harness.Server.Events.Contains(fgce); i++)
        {
            System.Threading.Thread.Sleep(20);
        }
        Assert.Contains(fgce, Harness.Server.Events);

        // Replay builds a fresh player; taking three lives ends that race, and the garage button
        // then opens the Garage.
        Harness.Click("replay");
        PlayerCarController again = GameObject.FindWithTag("Player").GetComponent<PlayerCarController>();
        Assert.NotSame(p, again);
        again.AddLife(-3);
        Engine.Run(3.1f);
        Harness.Click("garage");
        Assert.Equal("Garage", Application.loadedLevelName);
        Assert.Empty(Engine.Errors);
    }
}
