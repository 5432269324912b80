/*
 * Tests drive weapons and power-ups through a simulated engine. Race launches the game with a
 * login JSON, loads the Main level, runs past the countdown and strips spawned traffic, coins and
 * collectibles. Each test then places prefabs by lane and distance ahead of the player and
 * advances simulated time with Engine.Run. Count, Gauge and the debug text read state back, while
 * Engine.Lines, GameVariables counters and Engine.Errors show sounds, kills and failures.
 */
using UnityEngine;
using Xunit;

public class WeaponTests
{
    /// <summary>
    /// Login JSON with an empty constants object, so no upgrade data is overridden.
    /// </summary>
    const string Plain = "{\"constants\": {}}";

    /// <summary>The car after the countdown on a cleared road without spawns: each test places what it needs.</summary>
    static GameController Race(string car, string loginJson)
    {
        Harness.Launch(loginJson);
        PlayerProfile.Instance.AddBestDistance(100);
        PlayerProfile.Instance.SaveDown();
        GameVariables.selectedCarPrefabName = car;
        Application.LoadLevel("Main");
        Engine.Run(4.5f);
        GameController gc = GameObject.FindWithTag("GameController").GetComponent<GameController>();
        // Disabling the manager stops new spawns before the ones already on the road are destroyed
        // below.
        gc.GetComponent<ObstacleManager>().enabled = false;
        foreach (GameObject go in Engine.Objects)
        {
            if (go.CompareTag("Obstacle") || go.CompareTag("Coin") || go.GetComponent<Collectible>() != null)
            {
                Object.Destroy(go);
            }
        }
        // One short step lets the queued Object.Destroy calls take effect before the test places
        // its own objects.
        Engine.Run(0.1f);
        // Clearing the recorded lines leaves only output from the test itself for Contains checks.
        Engine.Lines.Clear();
        return gc;
    }

    static GameObject Place(GameObject prefab, float lane, float ahead)
    {
        // The distance is measured from the player's current z, and lane is used directly as the x
        // coordinate.
        float z = GameObject.FindWithTag("Player").transform.position.z + ahead;
        return (GameObject)Object.Instantiate(prefab, new Vector3(lane, 0, z), Quaternion.identity);
    }

    /// <summary>
    /// Returns the first power-up prefab that carries a T component, or null if none does.
    /// </summary>
    static GameObject PowerUp<T>(ObstacleManager om) where T : Collectible
    {
        foreach (GameObject prefab in om.powerupPrefabs)
        {
            if (prefab.GetComponent<T>() != null)
            {
                return prefab;
            }
        }
        return null;
    }

    /// <summary>
    /// Matches names exactly and counts every live object with that name.
    /// </summary>
    static int Count(string name)
    {
        int n = 0;
        foreach (GameObject go in Engine.Objects)
        {
            if (go.name == name)
            {
                n++;
            }
        }
        return n;
    }

    static int Gauge()
    {
        foreach (string drawn in Engine.Screen)
        {
            if (drawn.StartsWith("image: weapon gauge "))
            {
                // The prefix is 20 characters long, so a drawn "image: weapon gauge 50%" parses to
                // 50; -1 means no gauge was drawn.
                return int.Parse(drawn.Substring(20).TrimEnd('%'));
            }
        }
        return -1;
    }

    static void Fire()
    {
        // Holding the axis for a single 0.1 s step gives one press, and releasing it keeps the
        // weapon from firing again.
        Input.SetAxis("Fire3", 1);
        Engine.Run(0.1f);
        Input.SetAxis("Fire3", 0);
    }

    [Fact]
    public void MachineGunBulletPassesACoinAndBlowsUpTheTrafficAhead()
    {
        ObstacleManager om = Race("MachineGunCar", Plain).GetComponent<ObstacleManager>();
        Place(om.coinPrefab, 0, 4);
        Place(om.obstaclePrefabs[0], 0, 12);

        // The bullet has to pass the coin 4 units ahead to destroy the traffic 12 units ahead
        // within 0.5 s, and then it is removed.
        Fire();
        Assert.Equal(1, Count("Bullet"));
        Engine.Run(0.5f);
        Assert.Contains("sound CarExplosion", Engine.Lines);
        Assert.Equal(1, GameVariables.carsDestroyed);
        Assert.Equal(0, Count("Bullet"));
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void PowerUpsTakeTheCarThroughTrafficOrPullCoinsUntilACrash()
    {
        GameController gc = Race("MachineGunCar", Plain);
        ObstacleManager om = gc.GetComponent<ObstacleManager>();
        PlayerCarController player = GameObject.FindWithTag("Player").GetComponent<PlayerCarController>();
        Car car = player.GetComponent<Car>();

        Place(PowerUp<StarModePowerUp>(om), 0, 3);
        Place(om.obstaclePrefabs[0], 0, 12);
        Engine.Run(3);
        Assert.StartsWith("STARMODE", gc.debugText.text);
        // Star mode sets the speed to 1.5 times top speed and destroys traffic on contact without
        // costing a life.
        Assert.Equal(car.topSpeed * 1.5f, car.CurrentSpeed);
        Assert.Equal(1, GameVariables.carsDestroyed);
        Assert.Equal(3, player.Lives);

        Place(PowerUp<InvisiblePowerUp>(om), 0, 5);
        GameObject traffic = Place(om.obstaclePrefabs[0], 0, 15);
        Engine.Run(3);
        Assert.StartsWith("INVISIBLE", gc.debugText.text);
        // Picking up invisibility ends star mode, and the traffic ends up behind the player with
        // no kill and no life lost.
        Assert.False(player.HasStarMode);
        Assert.Equal(0.25f, GameObject.Find("Body").GetComponent<Renderer>().material.color.a);
        Assert.True(traffic.transform.position.z < player.transform.position.z);
        Assert.Equal(1, GameVariables.carsDestroyed);
        Assert.Equal(3, player.Lives);

        Place(PowerUp<MagnetPowerUp>(om), 0, 5);
        Place(om.coinPrefab, 2, 12);
        Engine.Run(2);
        Assert.StartsWith("MAGNET", gc.debugText.text);
        // The magnet pulls in a coin from lane 2, which the car would not reach in lane 0.
        Assert.Equal(1, player.CoinsCollected);

        // A crash costs one life and also turns the coin magnet off.
        Place(om.obstaclePrefabs[0], 0, 8);
        Engine.Run(2);
        Assert.Equal(2, player.Lives);
        Assert.False(GameObject.Find("CoinMagnet").GetComponent<CoinMagnet>().enabled);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void WeaponStaysActiveThenCoolsDownAndRefusesFireUntilReady()
    {
        // Upgrade data with bullets that live 1.5 s and a 3 s cooldown; a finger held on the shoot area.
        Race("MachineGunCar", "{\"constants\": {\"carUpgradesData\": {\"MachineGunCar\": [{\"cost\": 0, \"acceleration\": 3, "
            + "\"turnSpeed\": 1.5, \"lives\": 3, \"weaponValue\": 1.5, \"weaponCooldown\": 3}]}}}");
        // Cumulative times from the touch: gauge about 50 at 0.5 s, near 0 with one bullet at 1.25
        // s, no bullet at 1.75 s, gauge about 50 at 2.5 s, still no bullet at 3.9 s, and a new
        // bullet by 4.2 s.
        Input.Touch(100, 400);
        Engine.Run(0.5f);
        Assert.InRange(Gauge(), 45, 55);
        Engine.Run(0.75f);
        Assert.InRange(Gauge(), 0, 10);
        Assert.Equal(1, Count("Bullet"));
        Engine.Run(0.5f);
        Assert.Equal(0, Count("Bullet"));
        Engine.Run(0.75f);
        Assert.InRange(Gauge(), 45, 55);
        Engine.Run(1.4f);
        Assert.Equal(0, Count("Bullet"));
        Engine.Run(0.3f);
        Assert.Equal(1, Count("Bullet"));
    }

    [Fact]
    public void BombBlastBlowsUpTrafficBesideAndLastsTheLifetimeFromTheMultiplier()
    {
        // Level 0 weaponValue 0.5: the blast lasts 0.5 s.
        ObstacleManager om = Race("YellowCamero", Plain).GetComponent<ObstacleManager>();
        // Lane 1 puts the traffic beside the car's lane, so only the blast can reach it.
        Place(om.obstaclePrefabs[0], 1, 5);
        Fire();
        Engine.Run(0.8f);
        Assert.Contains("sound BombExplosion", Engine.Lines);
        Assert.Equal(1, GameVariables.carsDestroyed);
        Assert.Equal(1, Count("BombExplosion"));
        // At 1.1 s after firing, the 0.5 s blast has gone.
        Engine.Run(0.3f);
        Assert.Equal(0, Count("BombExplosion"));

        // From 100 up only the part above 100 counts: 101.5 gives 1.5 s.
        Race("YellowCamero", "{\"constants\": {\"carUpgradesData\": {\"YellowCamero\": [{\"cost\": 0, \"acceleration\": 4, "
            + "\"turnSpeed\": 2, \"lives\": 2, \"weaponValue\": 101.5, \"weaponCooldown\": 8}]}}}");
        // Calling Race again reloads the level with the overridden upgrade data.
        Fire();
        Engine.Run(1.8f);
        Assert.Equal(1, Count("BombExplosion"));
        Engine.Run(0.3f);
        Assert.Equal(0, Count("BombExplosion"));
    }

    [Fact]
    public void RepeatedPickupResetsThePowerUpTime()
    {
        // Each power-up (8 s) picked up again 5 s in: it still counts down 11 s in and has stopped 3 s later.
        GameController gc = Race("MachineGunCar", Plain);
        // There is no Race between power-ups, so each one starts on the road the previous one
        // left.
        foreach (GameObject prefab in gc.GetComponent<ObstacleManager>().powerupPrefabs)
        {
            Place(prefab, 0, 3);
            Engine.Run(5);
            Place(prefab, 0, 3);
            // This is 11 s after the first pickup but 6 s after the second, so an 8 s timer that
            // restarted is still running.
            Engine.Run(6);
            string shown = gc.debugText.text;
            Engine.Run(0.1f);
            // Changing text shows that the countdown is still running.
            Assert.NotEqual(shown, gc.debugText.text);
            Engine.Run(3);
            shown = gc.debugText.text;
            Engine.Run(0.1f);
            // After 14 s, 9 s past the repeat pickup, the text stays the same because the power-up
            // has ended.
            Assert.Equal(shown, gc.debugText.text);
        }
        Assert.Empty(Engine.Errors);
    }
}
