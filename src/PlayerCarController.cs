using UnityEngine;


/// <summary>
/// Represents a car controlled by the player
/// </summary>
public class PlayerCarController : MonoBehaviour
{
    // Publics
    public GameObject coinCollectPrefab;
    public GameObject crashPrefab;
    public GameObject starModePrefab;
    public GameObject magnetPrefab;
    public GameObject invisiblePrefab;
    public GameObject nitroPrefab;
    public Shader invisibleShader;

    // Generic motion input
    // Child scripts reads these normalised input variables
    // and interacts their own way with these
    internal CarStates.SwitchLaneDirection switchLaneInput;

    // Components in child gameobjects
    internal Car car;
    /// <summary>
    /// Fetched from this same GameObject in Awake, so the car prefab must carry a Weapon component
    /// alongside Car.
    /// </summary>
    internal Weapon weapon;

    // References
    private GameController gc;

    // Effects
    private Renderer[] childRenderers;
    private ParticleSystem coinCollectFX;
    private ParticleSystem crashFX;
    private ParticleSystem magnetFX;
    private ParticleSystem invisibleFX;
    private ParticleSystem nitroFX;
    private ParticleSystem[] starModeFXs;

    // Power-ups
    private CoinMagnet coinMagnet;

    // Timers
    private Shader defaultShader;
    private float starModeTime = 0.0f;
    private float invisibleTime = 0.0f;
    private float magnetTime = 0.0f;
    private float nitroTime = 0.0f;

    // Stats
    /// <summary>The max amount of lives the player can have (3)</summary>
    public int maxLives = 3;
    private int lives;
    private int coinsCollected;
    /// <summary>How much fuel the player loses per second (3.0)</summary>
    public float gasPerSecond = 3.0f;
    /// <summary>
    /// Fuel runs on a 0 to 100 scale. It starts full, and AddFuel caps it at 100. At 3.0 per second
    /// a full tank lasts about 33 seconds.
    /// </summary>
    private float fuel = 100;
    /// <summary>The seconds that the car blinks (invincible) after a crash (3.0)</summary>
    public float blinkTime = 3.0f;
    /// <summary>The frequency of car blinking (0.1)</summary>
    public float blinkFreq = 0.1f;
    /// <summary>The speed of the nitro boost (25.0)</summary>
    public float nitroSpeed= 25.0f;
    /// <summary>The duration that the nitro boost will last (5.0)</summary>
    public float nitroDuration = 5.0f;

    /// <summary>
    /// Gets how far the player has traveled.
    /// </summary>
    /// <value>
    /// The distance traveled.
    /// </value>
    public float DistanceTraveled
    {
        // Reads the world z coordinate directly, so this measures forward position from the scene
        // origin, not from where the car spawned.
        get { return transform.position.z; }
    }

    /// <summary>
    /// Gets the number of coins collected.
    /// </summary>
    /// <value>
    /// The coins collected.
    /// </value>
    public int CoinsCollected
    {
        get { return coinsCollected; }
    }

    /// <summary>
    /// Gets a value indicating whether this player car has star power
    /// </summary>
    /// <value>
    ///   <c>true</c> if [has star mode]; otherwise, <c>false</c>.
    /// </value>
    public bool HasStarMode
    {
        // Star mode counts as active only while its timer is positive. StarModeCoroutine counts
        // the timer down, and ClearPowerUps zeroes it.
        get { return starModeTime > 0.0f; }
    }

    /// <summary>
    /// Gets the player car's remaining lives.
    /// </summary>
    /// <value>
    /// The lives count.
    /// </value>
    public int Lives
    {
        get { return lives; }
    }

    /// <summary>
    /// Gets the fuel remaining.
    /// </summary>
    /// <value>
    /// The fuel.
    /// </value>
    public float Fuel
    {
        get { return fuel; }
    }

    /// <summary>
    /// Adds the fuel.
    /// </summary>
    /// <param name='value'>
    /// Value.
    /// </param>
    public void AddFuel(float value)
    {
        // Capped at a full tank: 90 plus 25 gives 100, not 115.
        fuel = Mathf.Min(fuel + value, 100);
    }

    #region Unity lifecycle functions

    /// <summary>
    /// Initialize
    /// </summary>
    void Awake()
    {
        car = gameObject.GetComponent<Car>();
        weapon = gameObject.GetComponent<Weapon>();
    }

    /// <summary>
    /// Setup reference variables and effect instantiations
    /// </summary>
    void Start()
    {
        lives = maxLives;

        // Needs an object tagged GameController that has a GameController component, because
        // CheckGameOver calls it every frame.
        gc = GameObject.FindWithTag("GameController").GetComponent<GameController>();

        // Found by object name. It stays disabled until the magnet power-up switches it on.
        coinMagnet = GameObject.Find("CoinMagnet").GetComponent<CoinMagnet>();
        coinMagnet.enabled = false;

        Renderer[] allRenderers = GetComponentsInChildren<Renderer>();
        // Sized for exactly one renderer whose name starts with "Shadow". Leaving the shadow out
        // keeps it unaffected by crash blinking and the invisibility shader.
        childRenderers = new Renderer[allRenderers.Length - 1];
        int ctr = 0;
        for (int i = 0; i < allRenderers.Length; ++i)
        {
            if (!allRenderers[i].name.StartsWith("Shadow"))
            {
                childRenderers[ctr] = allRenderers[i];
                ++ctr;
            }
        }

        // Each effect is spawned at the car and parented to it so it follows the car. Only its
        // particle system is kept.
        GameObject fxGameObject = Instantiate(coinCollectPrefab, transform.position, transform.rotation) as GameObject;
        fxGameObject.transform.parent = transform;
        coinCollectFX = fxGameObject.GetComponentInChildren<ParticleSystem>();

        fxGameObject = Instantiate(crashPrefab, transform.position, transform.rotation) as GameObject;
        fxGameObject.transform.parent = transform;
        crashFX = fxGameObject.GetComponentInChildren<ParticleSystem>();

        fxGameObject = Instantiate(starModePrefab, transform.position, transform.rotation) as GameObject;
        fxGameObject.transform.parent = transform;
        // Star mode can use several particle systems, so every one in the prefab is collected and
        // played together.
        starModeFXs = fxGameObject.GetComponentsInChildren<ParticleSystem>();

        fxGameObject = Instantiate(magnetPrefab, transform.position, transform.rotation) as GameObject;
        fxGameObject.transform.parent = transform;
        magnetFX = fxGameObject.GetComponentInChildren<ParticleSystem>();

        fxGameObject = Instantiate(invisiblePrefab, transform.position, transform.rotation) as GameObject;
        fxGameObject.transform.parent = transform;
        invisibleFX = fxGameObject.GetComponentInChildren<ParticleSystem>();

        fxGameObject = Instantiate(nitroPrefab, transform.position, transform.rotation) as GameObject;
        fxGameObject.transform.parent = transform;
        nitroFX = fxGameObject.GetComponentInChildren<ParticleSystem>();

        // The first renderer's shader is kept so invisibility can restore it. This assumes all
        // body renderers share that shader.
        defaultShader = childRenderers[0].material.shader;
    }

    /// <summary>
    /// Update fuel usage and game over checking
    /// </summary>
    void Update()
    {
        if (fuel > 0.0f)
        {
            // Drains by time, not by distance. When the tank is empty fuel is only clamped at
            // zero, because CheckGameOver here looks at lives alone.
            fuel -= gasPerSecond * Time.deltaTime;
        }
        else
        {
            fuel = 0.0f;
        }

        // Runs every frame, so gc.GameOver is called on every frame while lives stay at zero or
        // below, not just once.
        CheckGameOver();
    }

    /// <summary>
    /// Execute crash actions here if this collides with other gameobject
    /// </summary>
    /// <param name='collision'>
    /// Collision.
    /// </param>
    void OnCollisionEnter(Collision collision)
    {
        // Any solid collision counts as a crash. While the collider is a trigger, during blinking
        // or star and invisible modes, Unity sends no collision events, so no crash happens then.
        Crash();
    }

    /// <summary>
    /// Handle trigger collision here
    /// </summary>
    /// <param name='collider'>
    /// Collider.
    /// </param>
    void OnTriggerEnter(Collider collider)
    {
        // Coin collect event
        if (collider.CompareTag("Coin"))
        {
            // Destroy takes effect at the end of the frame. The coin is counted at once.
            Destroy(collider.gameObject);
            CollectCoin();
        }
    }

    #endregion

    #region Player input commands

    /// <summary>
    /// Clear input commands
    /// </summary>
    public void InputClear()
    {
        switchLaneInput = CarStates.SwitchLaneDirection.None;
    }

    /// <summary>
    /// Gets the left input command
    /// </summary>
    public void InputLeft()
    {
        // Lane changes are only accepted on the ground and outside the crashed state.
        // switchLaneInput stays set for child scripts until InputClear.
        if (car.grounded && car.State != car.crashedState)
        {
            car.SwitchToState(car.switchLeftState);
            switchLaneInput = CarStates.SwitchLaneDirection.Left;
        }
    }

    /// <summary>
    /// Gets the right input command
    /// </summary>
    public void InputRight()
    {
        if (car.grounded && car.State != car.crashedState)
        {
            car.SwitchToState(car.switchRightState);
            switchLaneInput = CarStates.SwitchLaneDirection.Right;
        }
    }

    /// <summary>
    /// Gets the jump input command
    /// </summary>
    public void InputJump()
    {
        // Same gate as lane switching, so jumps cannot be chained in mid-air.
        if (car.grounded && car.State != car.crashedState)
        {
            car.Jump();
            SoundFXManager.Instance.Play("Jump");
        }
    }

    /// <summary>
    /// Handle the fire input command
    /// </summary>
    public void InputFire()
    {
        // Firing has no grounded or crashed check here.
        weapon.Fire();
    }

    #endregion

    #region Car events

    /// <summary>
    /// Event when this car has collected a coin
    /// </summary>
    private void CollectCoin()
    {
        coinsCollected++;
        coinCollectFX.Play();
        SoundFXManager.Instance.Play("CoinCollect");
    }

    /// <summary>
    /// Event when this car has crashed with something
    /// </summary>
    private void Crash()
    {
        crashFX.Play();
        SoundFXManager.Instance.Play("CarCollision");
        // Lives can drop below zero on repeated crashes. CheckGameOver treats any value of zero or
        // less as game over.
        lives--;
        // The star, invisible and magnet timers are zeroed, so their coroutines finish on their
        // next frame. Nitro is not part of ClearPowerUps, so it is cleared separately.
        ClearPowerUps();
        nitroTime = 0.0f;
        StartCoroutine(CrashCoroutine(blinkTime, blinkFreq));
    }

    /// <summary>
    /// A coroutine that blinks the car's renderers for a `duration` amount of time
    /// The car is also invincible for that short time
    /// </summary>
    /// <param name='duration'>
    /// Duration.
    /// </param>
    /// <param name='freq'>
    /// Freq.
    /// </param>
    private System.Collections.IEnumerator CrashCoroutine(float duration, float freq)
    {
        // Become invincible
        collider.isTrigger = true;

        // The end time is only checked at the start of each hide and show cycle. The cycle takes 2
        // × freq, so with 3.0 and 0.1 that is about 15 blinks, and it can overrun by up to 0.2 s.
        float endTime = Time.time + duration;
        while (Time.time < endTime)
        {
            foreach (Renderer r in childRenderers)
            {
                r.enabled = false;
            }

            yield return new WaitForSeconds(freq);

            // Each cycle ends with the renderers shown, so the car is always visible once the loop
            // exits.
            foreach (Renderer r in childRenderers)
            {
                r.enabled = true;
            }

            yield return new WaitForSeconds(freq);
        }

        // Leave invincibility
        collider.isTrigger = false;
    }

    #endregion

    #region Power-ups

    // Reset power-up timers
    private void ClearPowerUps()
    {
        // nitroTime is left alone, so a running nitro survives picking up another power-up.
        starModeTime = 0.0f;
        invisibleTime = 0.0f;
        magnetTime = 0.0f;
    }

    // Checks if game should be over after a car crash
    private void CheckGameOver()
    {
        if (lives <= 0)
        {
            gc.GameOver();
        }
    }

    /// <summary>
    /// Activates the star mode and offers a speed boost that temporarily ignores all collision
    /// </summary>
    /// <param name='duration'>
    /// Duration.
    /// </param>
    /// <param name='speedMultiplier'>
    /// Speed multiplier.
    /// </param>
    public void ActivateStarMode(float duration, float speedMultiplier)
    {
        // Play SFX and FX
        coinCollectFX.Play();
        SoundFXManager.Instance.Play("PowerupCollect");

        // If already activated, just reset the time
        if (starModeTime > 0.0f)
        {
            // A repeat pickup resets the timer to the full duration instead of adding to it. The
            // running coroutine keeps counting down, and the new speedMultiplier is not used.
            starModeTime = duration;
            return;
        }

        // Remove existing power-ups
        ClearPowerUps();

        // Activate this power-up
        StartCoroutine(StarModeCoroutine(duration, speedMultiplier));
    }

    /// <summary>
    /// This coroutine increases speed and provides invincibility temporarily.
    /// Main body of the star mode power-up
    /// </summary>
    /// <param name='duration'>
    /// Duration.
    /// </param>
    /// <param name='speedMultiplier'>
    /// Speed multiplier.
    /// </param>
    private System.Collections.IEnumerator StarModeCoroutine(float duration, float speedMultiplier)
    {
        // Play FX
        foreach (ParticleSystem ps in starModeFXs)
        {
            ps.Play();
        }
        
        // Is now in star mode
        starModeTime = duration;
        // The trigger flag is set again every frame. If a crash blink or another power-up ends and
        // clears it, the car is only solid until the next frame while star time remains.
        while (starModeTime > 0.0f)
        {
            // Display debug time
            gc.debugText.text = "STARMODE " + starModeTime;

            // Set to max speed times the multiplier if not nitroing
            if (nitroTime <= 0.0f)
            {
                // While nitro is active, its speed wins over star mode's boosted speed.
                car.currSpeed = car.topSpeed * speedMultiplier;
            }
            
            // Enable car invincibility
            collider.isTrigger = true;

            // Countdown time
            starModeTime -= Time.deltaTime;

            yield return null;
        }

        // Disable car invincibility
        collider.isTrigger = false;

        // Disable FX
        foreach (ParticleSystem ps in starModeFXs)
        {
            ps.Stop();
        }
    }

    /// <summary>
    /// Activates the invisible power-up
    /// </summary>
    /// <param name='duration'>
    /// Duration.
    /// </param>
    public void ActivateInvisible(float duration)
    {
        // Play SFX and FX
        coinCollectFX.Play();
        SoundFXManager.Instance.Play("PowerupCollect");

        // If already activated, just reset the time
        if (invisibleTime > 0.0f)
        {
            invisibleTime = duration;
            return;
        }

        // Remove existing power-ups
        ClearPowerUps();

        // Activate this power-up
        StartCoroutine(InvisibleCoroutine(duration));
    }

    /// <summary>
    /// This coroutine makes this player car nearly invisible and ignores all collisions temporarily
    /// Main body of the invisible power-up
    /// </summary>
    /// <param name='duration'>
    /// Duration.
    /// </param>
    private System.Collections.IEnumerator InvisibleCoroutine(float duration)
    {
        // Is now invisible
        invisibleTime = duration;
        // The visual swap happens once at the start, but invincibility is set again every frame in
        // the loop below.
        invisibleFX.Play();
        foreach (Renderer r in childRenderers)
        {
            // Accessing Renderer.material gives each renderer its own material instance. The color
            // sets the car to quarter opacity.
            r.material.shader = invisibleShader;
            r.material.color = new Color(1.0f, 1.0f, 1.0f, 0.25f);
        }

        // Countdown invisibleTime before exit coroutine
        while (invisibleTime > 0.0f)
        {
            // Display debug time
            gc.debugText.text = "INVISIBLE " + invisibleTime;

            // Enable invincibility
            collider.isTrigger = true;

            // Countdown time
            invisibleTime -= Time.deltaTime;

            yield return null;
        }
        
        // Disable invisible FX and visuals
        invisibleFX.Stop();
        foreach (Renderer r in childRenderers)
        {
            r.material.shader = defaultShader;
        }

        // Disable invincibility
        collider.isTrigger = false;
    }

    /// <summary>
    /// Activates the magnet power-up
    /// </summary>
    /// <param name='duration'>
    /// Duration.
    /// </param>
    public void ActivateMagnet(float duration)
    {
        // Play SFX and FX
        coinCollectFX.Play();
        SoundFXManager.Instance.Play("PowerupCollect");

        // If already activated, just reset the time
        if (magnetTime > 0.0f)
        {
            // Same refresh rule as the other power-ups: the timer resets to the full duration, and
            // only the first pickup starts a coroutine.
            magnetTime = duration;
            return;
        }

        // Remove existing power-ups
        ClearPowerUps();

        // Activate this power-up
        StartCoroutine(MagnetCoroutine(duration));
    }

    /// <summary>
    /// This coroutine enables the area that pulls the coins toward the player car
    /// Main body of the magnet power-up
    /// </summary>
    /// <param name='duration'>
    /// Duration.
    /// </param>
    private System.Collections.IEnumerator MagnetCoroutine(float duration)
    {
        magnetTime = duration;
        magnetFX.Play();
        // CoinMagnet's Update does the actual pulling, so enabling the component is all that turns
        // the magnet on.
        coinMagnet.enabled = true;
        while (magnetTime > 0.0f)
        {
            // Display debug time
            gc.debugText.text = "MAGNET " + magnetTime;

            // Countdown time
            magnetTime -= Time.deltaTime;

            yield return null;
        }
        magnetFX.Stop();
        coinMagnet.enabled = false;
    }

    /// <summary>
    /// Activates the nitro boost power-up
    /// </summary>
    /// <param name='duration'>
    /// Duration.
    /// </param>
    /// <param name='speed'>
    /// Speed.
    /// </param>
    public void ActivateNitro(float duration, float speed)
    {
        // Nitro skips ClearPowerUps, so it stacks with the other power-ups. A repeat pickup only
        // resets the timer, and its speed argument is not used.
        if (nitroTime > 0.0f)
        {
            nitroTime = duration;
        }
        else
        {
            StartCoroutine(NitroCoroutine(duration, speed));
        }
    }

    /// <summary>
    /// This coroutine propels the player car forward for a limited amount of time (nitro boost)
    /// Main body of the nitro boost power-up
    /// </summary>
    /// <param name='duration'>
    /// Duration.
    /// </param>
    /// <param name='speed'>
    /// Speed.
    /// </param>
    private System.Collections.IEnumerator NitroCoroutine(float duration, float speed)
    {
        nitroTime = duration;
        nitroFX.Play();
        while (nitroTime > 0.0f)
        {
            // Speed is forced every frame, which overrides the car's own acceleration for the
            // whole boost.
            car.currSpeed = speed;
            nitroTime -= Time.deltaTime;

            yield return null;
        }
        nitroFX.Stop();
    }

    /// <summary>
    /// Add life to player car (limited to MaxLives)
    /// </summary>
    /// <param name='add'>
    /// Life to add
    /// </param>
    public void AddLife(int add)
    {
        // Capped at maxLives: 2 lives plus 2 with a maximum of 3 gives 3.
        lives = (lives + add <= maxLives) ? lives + add : maxLives;
    }

    #endregion
}
