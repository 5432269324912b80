/*
 * Runs one race of an endless lane-racing scene: GameConstants holds fixed tuning and picks the
 * API host, while GameController builds the player car and the in-game menus, counts down, raises
 * speed at distance checkpoints and ends the run. Awake applies tuning overrides from AppConstants
 * before the car is built from those values. Start creates the HUD, pause, settings and countdown
 * GUIs inactive and starts the countdown coroutine, which subscribes Pause to the app pause event
 * only at its end. Update drives checkpoints and the high-score banner until GameOver freezes the
 * car; three seconds later the profile is saved, the run is reported and the results screen
 * appears.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// Static tuning for crash and explosion effects, the lane range and API host selection; all values
/// are set when the class initialises.
/// </summary>
public static class GameConstants {
	public static float carCrashedDuration = 0.5f;
	public static Vector3 carCrashAddVelocity = new Vector3(0, 3, 0);
	public static float carExplodedDuration = 1.0f;
	public static Vector3 carExplodeVelocity = new Vector3(0, 10, 0);
	public static float carExplodeAVelocity = 10;
	private static int laneCount = 5;

	private enum ApiEnvironment {
		Local,
		Dev,
		Working,
		Staging,
		Prod
	}

	private static string apiAppName = "laneracer";
	private static string apiAppBrand = "gamebrand";
	// Settings: LANERACER_API_ENV names the environment and LANERACER_LOCAL_HOST the Local host.
	private static ApiEnvironment apiEnv = (ApiEnvironment)System.Enum.Parse(typeof(ApiEnvironment), System.Environment.GetEnvironmentVariable("LANERACER_API_ENV") ?? "Prod");
	/// <summary>
	/// Falls back to a built-in host when the variable is unset; this host is used only by the
	/// Local case of ApiBaseHost and by its default branch.
	/// </summary>
	private static string localBaseHost = System.Environment.GetEnvironmentVariable("LANERACER_LOCAL_HOST") ?? "192.168.14.87:8419";

	/// <summary>
	/// Resolved on each read from apiEnv, which is parsed once at class initialisation; with
	/// LANERACER_API_ENV unset it is Prod, and a value that is not one of the five enum names makes
	/// Enum.Parse throw during that initialisation.
	/// </summary>
	public static string ApiBaseHost {
		get {
			switch(apiEnv) {
			case ApiEnvironment.Local:
				return localBaseHost;
			case ApiEnvironment.Dev:
				return apiAppName + ".dev.qa.studio.example";
			case ApiEnvironment.Working:
				return apiAppName + ".working.qa.studio.example";
			case ApiEnvironment.Staging:
				return apiAppName + ".staging.qa.studio.example";
			case ApiEnvironment.Prod:
				return apiAppName + "." + apiAppBrand + ".example";
			default:
				return localBaseHost;
			}
		}
	}
	
	private static string appName = "Speed Racing";
	private static string clientVersion = "1.1";
	public static string ClientVersion {
		get { return clientVersion; }
	}
	public static string ClientVersionForApi {
		// Android builds send the version with a trailing g, e.g. "1.1g"; other platforms send
		// "1.1" unchanged.
		get { return (Application.platform == RuntimePlatform.Android ? clientVersion + "g" : clientVersion ); }
	}
	public static string AppName {
		get { return appName; }
	}
	
	public static int LaneCount {
		get { return laneCount; }
	}
	/// <summary>
	/// Integer division truncates toward zero, so with laneCount 5 LaneMin is -5/2 = -2 and LaneMax
	/// is 2, giving lanes -2 to 2, exactly five.
	/// </summary>
	public static int LaneMin {
		get { return -laneCount/2; }
	}
	public static int LaneMax {
		get { return laneCount/2; }
	}
}

public class GameController : MonoBehaviour {
	public float gravity = -20;
	public float jumpHeight = 1;
	public float initSpeed = 5;
	public float initTopSpeed = 15;
	public float maxTopSpeed = 75;
	public int checkpointLivesAdded = 0;
	public float checkpointDist = 500;
	/// <summary>
	/// Each checkpoint adds this to the car's top speed, but Update stops firing checkpoints once
	/// another step would pass maxTopSpeed.
	/// </summary>
	public float checkpointTopSpeedAdded = 5;
	/// <summary>
	/// Distance at which the next checkpoint fires; it starts at checkpointDist in Start and grows
	/// by checkpointDist per checkpoint, e.g. 500, 1000, 1500 with the default.
	/// </summary>
	private float currCheckpointZ;

	public Transform playerTransform;
	public GUIText debugText;
	public GameObject hudPrefab;
	public GameObject pausePrefab;
	public GameObject resultsPrefab;
	public GameObject settingsPrefab;
	public GameObject firstHowToPrefab;
	public GameObject countdownPrefab;
	public GameObject tutorialPrefab;
	
	internal PauseGUIController pauseGUI;
	internal HUDGUIController hudGUI;
	internal SettingsGUIController settingsGUI;
	internal CountdownGUI countdownGUI;
	
	internal PlayerCarController player;

	private bool gameOver = false;
	private bool paused;
	/// <summary>
	/// Set once per run so the new-high-score banner plays at most once.
	/// </summary>
	private bool passedHiScore;
	
	void Awake () {
		// Must run before PreparePlayerCar, which copies jumpHeight, initSpeed and initTopSpeed
		// into the car.
		ApplyAppConstants();
		
		player = PreparePlayerCar();
		
		if(!PlayerProfile.Instance.TutorialComplete) {
			Instantiate(tutorialPrefab);
		}
		
		// Physics.gravity is global, so this value applies to every rigidbody in the scene.
		Physics.gravity = new Vector3(0, gravity, 0);
		
		// Cleared per run; GameOverCoroutine reads it for the report and the results screen and
		// then clears it again.
		GameVariables.carsDestroyed = 0;
	}
	
	// Use this for initialization
	void Start () {
		// Requires a scene object named GUI; the HUD, pause and settings menus are parented under
		// it, the countdown is not.
		GameObject guiContainer = GameObject.Find("GUI");
		
		hudGUI = (Instantiate(hudPrefab) as GameObject).GetComponent<HUDGUIController>();
		hudGUI.transform.parent = guiContainer.transform;
		// GUIs start inactive, and Unity calls Start only when an object first becomes active, so
		// each menu's own setup waits until it is first shown.
		hudGUI.gameObject.SetActive(false);
				
		pauseGUI = (Instantiate(pausePrefab) as GameObject).GetComponent<PauseGUIController>();
		pauseGUI.gameObject.SetActive(false);
		pauseGUI.transform.parent = guiContainer.transform;

		settingsGUI = (Instantiate(settingsPrefab) as GameObject).GetComponent<SettingsGUIController>();
		settingsGUI.gameObject.SetActive(false);
		settingsGUI.transform.parent = guiContainer.transform;

		// Cross-links the two menus: the pause SETTINGS button activates the settings object, and
		// closing settings reactivates the pause menu.
		settingsGUI.objectToRestoreActive = pauseGUI.gameObject;
		pauseGUI.settingsGUI = settingsGUI.gameObject;
		
		countdownGUI = (Instantiate(countdownPrefab) as GameObject).GetComponent<CountdownGUI>();
		countdownGUI.gameObject.SetActive(false);

		// Read here, after Awake's overrides, so an overridden checkpointDist also sets the first
		// checkpoint.
		currCheckpointZ = checkpointDist;
		StartCoroutine(StartGameCoroutine());
	}
	
	void OnDestroy () {
		// Pairs with the subscription at the end of StartGameCoroutine; leaving during the
		// countdown removes a handler that was never added, which delegates allow.
		AppEventManager.Instance.OnPause -= Pause;
	}
	
	PlayerCarController PreparePlayerCar () {
		// Loads by the prefab name chosen earlier; Resources.Load returns null when nothing
		// matches that path.
		Object playerCarPrefab = Resources.Load("Prefabs/Player/" + GameVariables.selectedCarPrefabName);

		// The GameVariables names are rewritten along with the fallback, so the upgrade lookups
		// below and the end-of-run report use the car actually spawned.
		if(playerCarPrefab == null) {
			playerCarPrefab = Resources.Load("Prefabs/Player/MachineGunCar");
			GameVariables.selectedCarName = "Red Truck Racer";
			GameVariables.selectedCarPrefabName = "MachineGunCar";
		}
		GameObject playerGO = Instantiate(playerCarPrefab) as GameObject;
		playerGO.tag = "Player";
		
		PlayerCarController playerController = playerGO.GetComponent<PlayerCarController>();
		Car car = playerGO.GetComponent<Car>();
		Weapon weapon = playerGO.GetComponent<Weapon>();
		
		car.jumpHeight = jumpHeight;
		car.initSpeed = initSpeed;
		car.topSpeed = initTopSpeed;
		
		// Per-car upgrade values come from the player profile, keyed by prefab name, and replace
		// the prefab's own settings.
		car.acceleration = PlayerProfile.Instance.GetPlayerUpgradeValue(GameVariables.selectedCarPrefabName, "acceleration");
		car.switchSpeed = PlayerProfile.Instance.GetPlayerUpgradeValue(GameVariables.selectedCarPrefabName, "turnSpeed");
		// The lives upgrade value is truncated to an int, e.g. 3.9 becomes 3.
		playerController.maxLives = (int)PlayerProfile.Instance.GetPlayerUpgradeValue(GameVariables.selectedCarPrefabName, "lives");
		weapon.multiplier = PlayerProfile.Instance.GetPlayerUpgradeValue(GameVariables.selectedCarPrefabName, "weaponValue");
		weapon.cooldownDuration = PlayerProfile.Instance.GetPlayerUpgradeValue(GameVariables.selectedCarPrefabName, "weaponCooldown");
		
		playerGO.collider.enabled = true;
		
		car.enabled = true;
		playerController.enabled = true;
		
		playerGO.transform.position = Vector3.zero;
		playerGO.transform.rotation = Quaternion.identity;
		// Parented under the scene object named Gameplay, which must exist; playerTransform is
		// then reparented under the car so it moves with it.
		playerGO.transform.parent = GameObject.Find("Gameplay").transform;
		
		playerTransform.parent = playerGO.transform;
		
		return playerController;
	}
	
	public void Update () {
		// The top-speed cap is tested first: with a start of 15, +5 per step and a cap of 75,
		// checkpoints fire at 500 m, 1000 m and so on up to 6000 m, after which 75 + 5 > 75 stops
		// them and currCheckpointZ no longer advances.
		if(!gameOver && player.car.topSpeed + checkpointTopSpeedAdded <= maxTopSpeed &&
				player.DistanceTraveled >= currCheckpointZ) {
			// Advances one step per frame, so passing several checkpoints in one frame fires them
			// over the following frames.
			currCheckpointZ += checkpointDist;
			CheckpointCrossed();
		}
		
		// BestDistance > 0 skips the banner on a first run, when there is no record to beat.
		if(!gameOver && !passedHiScore && PlayerProfile.Instance.BestDistance > 0 &&
				player.DistanceTraveled > PlayerProfile.Instance.BestDistance) {
			SoundFXManager.Instance.Play("InGameBannerMessage");
			hudGUI.ShowBannerMessage("NEW HIGH SCORE!");
			passedHiScore = true;
		}
	}
	
	/// <summary>
	/// Public, and has no cap check of its own; the cap is enforced only by the test in Update.
	/// </summary>
	public void CheckpointCrossed () {
		SoundFXManager.Instance.Play("InGameBannerMessage");
		
		player.car.topSpeed += checkpointTopSpeedAdded;
		player.AddLife(checkpointLivesAdded);
		
		// The HUD is inactive during the countdown, so the banner is skipped then while speed and
		// lives still change.
		if(hudGUI.gameObject.activeSelf) {
			hudGUI.ShowBannerMessage("SPEED INCREASED");
		}
	}
	
	public void Pause () {
		// Ignores calls after game over and repeat calls; with Time.timeScale at 0, WaitForSeconds
		// coroutines also stall until Unpause.
		if(gameOver || paused) {
			return;
		}
		paused = true;
		Time.timeScale = 0;
		hudGUI.gameObject.SetActive(false);
		pauseGUI.gameObject.SetActive(true);
	}
	public void Unpause () {
		if(!paused) {
			return;
		}
		paused = false;
		// Restores 1 whatever the scale was before pausing.
		Time.timeScale = 1;
		hudGUI.gameObject.SetActive(true);
		pauseGUI.gameObject.SetActive(false);
	}

	public void GameOver () {
		// Guarded so repeated calls start only one game-over coroutine.
		if(!gameOver) {
			gameOver = true;
			
			// stop player
			player.car.acceleration = 0.0001f;
			player.car.topSpeed = 0.0001f;
			
			StartCoroutine(GameOverCoroutine());
		}
	}
	
	IEnumerator GameOverCoroutine () {
		// Waits 3 s of scaled time; Pause refuses calls once gameOver is set, so the scale stays 1
		// and this wait runs out.
		yield return new WaitForSeconds(3);
		
		// Coins and best distance are added and saved before the report and the results screen.
		PlayerProfile.Instance.AddCoins(player.CoinsCollected);
		PlayerProfile.Instance.AddBestDistance(player.DistanceTraveled);
		
		PlayerProfile.Instance.SaveDown();
		
		// The report carries four strings in order: prefab name and upgrade level joined by an
		// underscore (e.g. MachineGunCar_2), distance, coins and cars destroyed.
		StormApi.Instance.AddChangeEvent("fgce", new string[] {
			GameVariables.selectedCarPrefabName + "_" + PlayerProfile.Instance.GetPlayerUpgradeLevel(GameVariables.selectedCarPrefabName),
			player.DistanceTraveled.ToString(),
			player.CoinsCollected.ToString(),
			GameVariables.carsDestroyed.ToString()
		});

		// Fields are filled right after Instantiate; Unity runs the new object's Start and first
		// Update later, so the tally sees these values and not its placeholders.
		ResultsGUIController resultsGUI = (Instantiate(resultsPrefab) as GameObject).GetComponent<ResultsGUIController>();
		resultsGUI.playerDistance = player.DistanceTraveled;
		resultsGUI.playerCoins = player.CoinsCollected;
		resultsGUI.playerCarsDestroyed = GameVariables.carsDestroyed;
		
		// Cleared only after being copied into the results screen.
		GameVariables.carsDestroyed = 0;
		
		hudGUI.gameObject.SetActive(false);
	}
	
	IEnumerator StartGameCoroutine () {
		Car playerCar = player.GetComponent<Car>();
		// The upgraded acceleration is kept so it can be restored when the countdown ends.
		float origAccel = playerCar.acceleration;
		
		// disable player movement
		playerCar.acceleration = 0;
		
		// move player a few steps off-camera to start
		player.transform.position = new Vector3(0, 0, -playerCar.initSpeed*4);
		
		// The car has just been placed at z = -initSpeed*4, e.g. z = -20 with initSpeed 5.
		yield return new WaitForSeconds(1);
		
		// show countdown
		countdownGUI.gameObject.SetActive(true);
		// Counts 3, 2, 1 one second apart, then shows 0 with a different sound; the HUD appears
		// and acceleration returns only at 0.
		int i = 3;
		while(i >= 1) {
			countdownGUI.AnimateCountdown(i, 0.5f, 0.5f);
			SoundFXManager.Instance.Play("CountdownCount");
			yield return new WaitForSeconds(1);
			i--;
		}
		countdownGUI.AnimateCountdown(0, 0.5f, 0.5f);
		SoundFXManager.Instance.Play("CountdownFinal");
		hudGUI.gameObject.SetActive(true);
		// start player movement
		playerCar.acceleration = origAccel;
		
		// The 0 stays up one more second; only then is Pause hooked to the app event, so a pause
		// event during the countdown does nothing.
		yield return new WaitForSeconds(1);
		countdownGUI.gameObject.SetActive(false);
		
		AppEventManager.Instance.OnPause += Pause;
	}
	
	/// <summary>
	/// Runs from Awake so that PreparePlayerCar and Start see the overrides.
	/// </summary>
	void ApplyAppConstants () {
		AppConstants.SetIfExists("gravity", ref gravity);
		AppConstants.SetIfExists("jumpHeight", ref jumpHeight);
		AppConstants.SetIfExists("initSpeed", ref initSpeed);
		AppConstants.SetIfExists("initTopSpeed", ref initTopSpeed);
		AppConstants.SetIfExists("maxTopSpeed", ref maxTopSpeed);

		// ObstacleManager and GroundManager must be on this GameObject; otherwise GetComponent
		// returns null and reading their fields by ref throws.
		ObstacleManager om = GetComponent<ObstacleManager>();
		AppConstants.SetIfExists("spawnStart", ref om.spawnStart);
		AppConstants.SetIfExists("obstacleSpawnSkipMax", ref om.obstacleSpawnSkipMax);
		AppConstants.SetIfExists("obstacleSpawnSkipMin", ref om.obstacleSpawnSkipMin);
		AppConstants.SetIfExists("carAccelRandomRange", ref om.carAccelRandomRange);
		AppConstants.SetIfExists("coinSpawnSkipMax", ref om.coinSpawnSkipMax);
		AppConstants.SetIfExists("coinSpawnSkipMin", ref om.coinSpawnSkipMin);
		AppConstants.SetIfExists("coinStripMax", ref om.coinStripMax);
		AppConstants.SetIfExists("coinStripMin", ref om.coinStripMin);
		AppConstants.SetIfExists("coinsInAirProb", ref om.coinsInAirProb);
		AppConstants.SetIfExists("coinsInAirHeight", ref om.coinsInAirHeight);
		AppConstants.SetIfExists("powerupSpawnSkipMax", ref om.powerupSpawnSkipMax);
		AppConstants.SetIfExists("powerupSpawnSkipMin", ref om.powerupSpawnSkipMin);
		
		AppConstants.SetIfExists("checkpointDist", ref checkpointDist);
		AppConstants.SetIfExists("checkpointTopSpeedAdded", ref checkpointTopSpeedAdded);
		AppConstants.SetIfExists("checkpointLivesAdded", ref checkpointLivesAdded);
		
		GroundManager gm = GetComponent<GroundManager>();
		AppConstants.SetIfExists("groundSectionMax", ref gm.sectionMax);
		AppConstants.SetIfExists("groundSectionMin", ref gm.sectionMin);
	}
}
