// Stands in for Unity's scene and prefab files: builds each level of the game, and the prefabs its
// scripts use, in code, with the names, tags and layers the scripts look up. Art and sound are blank.
using UnityEngine;

public static class Scenes
{
    public const int CoinLayer = 8;

    /// <summary>Registers the levels in build order and the player car prefabs under Resources.</summary>
    public static void Register()
    {
        Engine.AddLevel("Setup", Setup);
        Engine.AddLevel("MainMenu", MainMenu);
        Engine.AddLevel("Garage", Garage);
        Engine.AddLevel("Preloader", delegate() { Make("Preloader").AddComponent<GamePreloader>(); });
        Engine.AddLevel("Main", Race);
        Engine.AddLevel("TutorialSpawns", TutorialSpawns);
        Engine.AddLevel("LoginFail", delegate() { Make("LoginFail").AddComponent<LoginFailGUIController>(); });
        Engine.AddLevel("Warning", delegate() { Make("Warning").AddComponent<WarningGUIController>(); });
        Engine.Build(delegate()
        {
            Engine.AddResource("Prefabs/Player/MachineGunCar", PlayerCar("Red Truck Racer", "MachineGunCar"));
            Engine.AddResource("Prefabs/Player/YellowCamero", PlayerCar("Yellow Camero", "YellowCamero"));
        });
    }

    #region helpers

    static GameObject Make(string name)
    {
        return new GameObject(name);
    }

    static GameObject Make(string name, GameObject parent, float z)
    {
        GameObject go = new GameObject(name);
        go.transform.parent = parent.transform;
        go.transform.position = parent.transform.position + new Vector3(0, 0, z);
        return go;
    }

    static GameObject Tagged(string name, string tag)
    {
        GameObject go = new GameObject(name);
        go.tag = tag;
        return go;
    }

    static Texture2D Texture(string name)
    {
        // Unity's Texture2D takes a width and a height when made; this blank texture only carries
        // a name, which the printed screen shows.
        Texture2D t = new Texture2D();
        t.name = name;
        return t;
    }

    static void Style(GUIStyle style, string name, float width, float height)
    {
        style.name = name;
        style.fixedWidth = width;
        style.fixedHeight = height;
    }

    static Collider Box(GameObject go, float x, float y, float z, bool trigger)
    {
        // This stub lets the base Collider be added and given a box size, unlike Unity, where
        // Collider has no size and a box shape takes a BoxCollider.
        Collider c = go.AddComponent<Collider>();
        c.size = new Vector3(x, y, z);
        c.isTrigger = trigger;
        return c;
    }

    static Rigidbody Body(GameObject go, bool gravity)
    {
        Rigidbody r = go.AddComponent<Rigidbody>();
        r.useGravity = gravity;
        return r;
    }

    /// <summary>An effect: an object with one particle system per name.</summary>
    static GameObject Effect(string name, int systems)
    {
        GameObject go = Make(name);
        for (int i = 0; i < systems; i++)
        {
            Make(name + " particles", go, 0).AddComponent<ParticleSystem>();
        }
        return Engine.MakePrefab(go);
    }

    static GameObject Settings(GameObject restore)
    {
        GameObject go = Make("Settings");
        SettingsGUIController settings = go.AddComponent<SettingsGUIController>();
        settings.objectToRestoreActive = restore;
        Style(settings.closeButtonStyle, "close", 100, 100);

        GameObject tos = Make("Terms");
        Style(tos.AddComponent<TermsGUIController>().closeButtonStyle, "close", 100, 100);
        settings.tosPrefab = Engine.MakePrefab(tos);
        settings.howtoPrefab = HowTo();
        go.SetActive(false);
        return go;
    }

    static GameObject HowTo()
    {
        GameObject howto = Make("HowTo");
        HowToGUIController controller = howto.AddComponent<HowToGUIController>();
        controller.howToTexture = howto.AddComponent<GUITexture>();
        controller.howToTexture.texture = Texture("how to play");
        Style(controller.closeButtonStyle, "close", 100, 100);
        return Engine.MakePrefab(howto);
    }

    #endregion

    #region levels

    static void Setup()
    {
        Tagged("Main Camera", "MainCamera").AddComponent<SetupController>();
    }

    static void MainMenu()
    {
        Tagged("Main Camera", "MainCamera");
        GameObject menu = Make("MainMenu");
        menu.AddComponent<MainMenuGUIController>().settingsGUI = Settings(menu);
    }

    static void Garage()
    {
        Tagged("Main Camera", "MainCamera").AddComponent<TouchScript.Gestures.FlickGesture>();
        GameObject go = Tagged("GameController", "GameController");
        GarageGameController gc = go.AddComponent<GarageGameController>();
        gc.carPrefabs = new GameObject[] {
            (GameObject)Resources.Load("Prefabs/Player/MachineGunCar"),
            (GameObject)Resources.Load("Prefabs/Player/YellowCamero")
        };
        gc.carsTransform = Make("Cars").transform;

        GarageGUIController gui = go.AddComponent<GarageGUIController>();
        gui.upgradeFXPrefab = Effect("UpgradeFX", 2);
        gui.coinTexture = Texture("coin");
        Style(gui.titleStyle, "", 400, 100);
        Style(gui.upgradeBarStyle, "", 200, 30);
        gui.upgradeBarStyle.hover.background = Texture("next level");
        gui.upgradeBarStyle.active.background = Texture("level");
        Style(gui.switchLeftButtonStyle, "previous car", 80, 80);
        Style(gui.switchRightButtonStyle, "next car", 80, 80);
        Style(gui.startButtonStyle, "start", 250, 120);
    }

    static void Race()
    {
        GameObject go = Tagged("GameController", "GameController");
        GameController gc = go.AddComponent<GameController>();
        ObstacleManager om = go.AddComponent<ObstacleManager>();
        GroundManager gm = go.AddComponent<GroundManager>();
        Make("GUI");
        Make("Gameplay");
        GameObject track = Make("Track");

        GameObject rig = Make("CameraRig");
        gc.playerTransform = rig.transform;
        Make("Main Camera", rig, -5).tag = "MainCamera";
        GameObject magnet = Make("CoinMagnet", rig, 0);
        magnet.AddComponent<CoinMagnet>().coinLayerMask = 1 << CoinLayer;
        om.trackTransform = track.transform;
        om.spawnTransform = Make("SpawnPoint", rig, 60).transform;
        om.cleanupTransform = Make("CleanupPoint", rig, -10).transform;
        gm.trackTransform = track.transform;
        gm.cleanupTransform = om.cleanupTransform;
        gm.initPosZ = -30;
        gc.debugText = Make("DebugText").AddComponent<GUIText>();

        gc.hudPrefab = Hud();
        GameObject pause = Make("Pause");
        PauseGUIController pauseGUI = pause.AddComponent<PauseGUIController>();
        Style(pauseGUI.closeButtonStyle, "close", 100, 100);
        Style(pauseGUI.titleStyle, "", 400, 100);
        gc.pausePrefab = Engine.MakePrefab(pause);
        gc.settingsPrefab = Engine.MakePrefab(Settings(null));
        gc.firstHowToPrefab = HowTo();
        gc.resultsPrefab = Results();
        GameObject countdown = Make("Countdown");
        CountdownGUI countdownGUI = countdown.AddComponent<CountdownGUI>();
        countdownGUI.countdownStyles = new GUIStyle[4];
        for (int i = 0; i < 4; i++)
        {
            countdownGUI.countdownStyles[i] = new GUIStyle();
            Style(countdownGUI.countdownStyles[i], i == 0 ? "GO" : i.ToString(), 200, 200);
        }
        gc.countdownPrefab = Engine.MakePrefab(countdown);
        GameObject tutorial = Make("Tutorial");
        TutorialController tc = tutorial.AddComponent<TutorialController>();
        Style(tc.msgStyle, "", 700, 200);
        Style(tc.emptyButtonStyle, "tap", 0, 0);
        gc.tutorialPrefab = Engine.MakePrefab(tutorial);

        om.obstaclePrefabs = new GameObject[] { Engine.MakePrefab(Traffic(true)) };
        om.coinPrefab = Coin();
        om.powerupPrefabs = new GameObject[] {
            Engine.MakePrefab(PowerUp<StarModePowerUp>("StarModePowerUp")),
            Engine.MakePrefab(PowerUp<MagnetPowerUp>("MagnetPowerUp")),
            Engine.MakePrefab(PowerUp<InvisiblePowerUp>("InvisiblePowerUp"))
        };
        GameObject checkpoint = Make("Checkpoint");
        checkpoint.AddComponent<ObstacleCleanup>();
        om.checkPointPrefab = Engine.MakePrefab(checkpoint);
        GameObject ground = Make("Ground");
        ground.AddComponent<Ground>().groundLength = 20;
        // A plain Renderer stands in for a mesh renderer here; Unity's Renderer is a base class,
        // and a scene object uses a subclass such as MeshRenderer.
        ground.AddComponent<Renderer>();
        gm.groundPrefabs = new GameObject[] { Engine.MakePrefab(ground) };
    }

    /// <summary>Parked traffic and a power-up where the tutorial's steps point: pass, jump, shoot, pick up.</summary>
    static void TutorialSpawns()
    {
        float[] lanes = { 0, 1, 1, 0 };
        float[] zs = { 45, 58, 100, 105 };
        for (int i = 0; i < lanes.Length; i++)
        {
            Traffic(false).transform.position = new Vector3(lanes[i], 0, zs[i]);
        }
        PowerUp<StarModePowerUp>("StarModePowerUp").transform.position = new Vector3(0, 0, 150);
    }

    #endregion

    #region prefabs

    static GameObject Hud()
    {
        GameObject go = Make("HUD");
        HUDGUIController hud = go.AddComponent<HUDGUIController>();
        Style(hud.leftButtonStyle, "left", 200, 150);
        Style(hud.rightButtonStyle, "right", 200, 150);
        Style(hud.upButtonStyle, "jump", 200, 150);
        Style(hud.shootButtonStyle, "shoot", 200, 150);
        hud.shootButtonStyle.focused.background = Texture("weapon gauge");
        Style(hud.pauseButtonStyle, "pause", 100, 100);
        Style(hud.lifeIconStyle, "life", 40, 40);
        Style(hud.statsBGStyle, "", 300, 120);
        Style(hud.checkpointMsgStyle, "", 600, 100);
        Style(hud.hiscoreStyle, "", 200, 60);
        return Engine.MakePrefab(go);
    }

    static GameObject Results()
    {
        GameObject go = Make("Results");
        ResultsGUIController results = go.AddComponent<ResultsGUIController>();
        results.garageTexture = Texture("garage");
        results.replayTexture = Texture("replay");
        Style(results.titleStyle, "", 400, 100);
        Style(results.buttonStyle, "", 200, 150);
        return Engine.MakePrefab(go);
    }

    /// <summary>A traffic car: spawned ones drive and change lanes now and then, the others are parked.</summary>
    static GameObject Traffic(bool spawned)
    {
        GameObject go = Tagged("Traffic", "Obstacle");
        Car car = go.AddComponent<Car>();
        if (spawned)
        {
            car.topSpeed = 8;
            car.initSpeed = 8;
            go.AddComponent<RandomCarController>();
        }
        else
        {
            car.topSpeed = 0;
        }
        go.AddComponent<ObstacleCleanup>();
        Body(go, false);
        Box(go, 0.8f, 0.6f, 1.6f, false);
        go.AddComponent<Renderer>();
        return go;
    }

    static GameObject Coin()
    {
        GameObject go = Tagged("Coin", "Coin");
        go.layer = CoinLayer;
        go.AddComponent<ObstacleCleanup>();
        Box(go, 0.5f, 0.5f, 0.5f, true);
        go.AddComponent<Renderer>();
        Make("ShadowQuad", go, 0).AddComponent<Renderer>();
        return Engine.MakePrefab(go);
    }

    static GameObject PowerUp<T>(string name) where T : Collectible, new()
    {
        GameObject go = Make(name);
        go.AddComponent<T>();
        go.AddComponent<ObstacleCleanup>();
        Box(go, 0.8f, 0.8f, 0.8f, true);
        go.AddComponent<Renderer>();
        return go;
    }

    static GameObject WeaponObject(string name, float x, float y, float z)
    {
        GameObject go = Tagged(name, "Weapon");
        Box(go, x, y, z, true);
        return go;
    }

    static GameObject PlayerCar(string carName, string prefabName)
    {
        GameObject go = Make(carName);
        Car car = go.AddComponent<Car>();
        car.enabled = false;
        PlayerCarController player = go.AddComponent<PlayerCarController>();
        player.enabled = false;
        player.coinCollectPrefab = Effect("CoinCollectFX", 1);
        player.crashPrefab = Effect("CrashFX", 1);
        player.starModePrefab = Effect("StarModeFX", 2);
        player.magnetPrefab = Effect("MagnetFX", 1);
        player.invisiblePrefab = Effect("InvisibleFX", 1);
        player.nitroPrefab = Effect("NitroFX", 1);
        // Unity's Shader has no public constructor and is got with Shader.Find; this stub makes a
        // blank one to stand for the car's invisible look.
        player.invisibleShader = new Shader();
        if (prefabName == "MachineGunCar")
        {
            GameObject bullet = WeaponObject("Bullet", 0.3f, 0.3f, 0.6f);
            bullet.AddComponent<Bullet>();
            Body(bullet, false);
            go.AddComponent<BulletWeapon>().bulletPrefab = Engine.MakePrefab(bullet);
        }
        else
        {
            GameObject bomb = WeaponObject("Bomb", 0.4f, 0.4f, 0.4f);
            Bomb b = bomb.AddComponent<Bomb>();
            bomb.AddComponent<DestroyByTime>().lifeTime = 0.5f;
            Body(bomb, true);
            GameObject explosion = WeaponObject("BombExplosion", 3, 2, 3);
            explosion.AddComponent<DestroyByTime>();
            b.bombExplosionPrefab = Engine.MakePrefab(explosion);
            b.bombParticlesPrefab = Effect("BombParticles", 1);
            b.bombParticlesPrefab.AddComponent<DestroyByTime>().lifeTime = 1;
            go.AddComponent<BombWeapon>().bombPrefab = Engine.MakePrefab(bomb);
        }
        PlayerCarDetail detail = go.AddComponent<PlayerCarDetail>();
        detail.carName = carName;
        detail.carPrefabName = prefabName;
        Body(go, false);
        Box(go, 0.8f, 0.6f, 1.6f, false).enabled = false;
        Make("Body", go, 0).AddComponent<Renderer>().material.shader = new Shader();
        Make("Shadow", go, 0).AddComponent<Renderer>();
        return go;
    }

    #endregion
}
