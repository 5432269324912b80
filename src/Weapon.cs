using UnityEngine;


/// <summary>
/// Base of the car weapons: fires when ready, stays active for activeDuration, then cools down
/// for cooldownDuration
/// </summary>
public abstract class Weapon : MonoBehaviour
{
    private bool isActive;
    private float activeTimer;
    private float cooldownTimer;

    /// <summary>
    /// Upgrade value of the weapon, turned into weapon values by subclasses in Start
    /// </summary>
    public float multiplier = 1.0f;

    /// <summary>
    /// Seconds before the weapon can fire again once its active time ends
    /// </summary>
    public float cooldownDuration = 5.0f;

    /// <summary>
    /// Seconds the weapon stays active after firing
    /// </summary>
    public float activeDuration = 1.0f;

    /// <summary>
    /// True while the active time runs
    /// </summary>
    public bool IsActive { get { return isActive; } }

    /// <summary>
    /// Seconds of active time left
    /// </summary>
    public float ActiveTimer { get { return activeTimer; } }

    /// <summary>
    /// Seconds of cooldown left
    /// </summary>
    public float CooldownTimer { get { return cooldownTimer; } }

    /// <summary>
    /// True when the weapon can fire: not active and cooled down
    /// </summary>
    public bool IsReady { get { return !isActive && cooldownTimer <= 0.0f; } }

    /// <summary>
    /// Fires the weapon when it is ready; does nothing otherwise
    /// </summary>
    public void Fire()
    {
        if (!IsReady)
        {
            return;
        }

        isActive = true;
        activeTimer = activeDuration;
        StartFire();
    }

    /// <summary>
    /// Spawns the projectile of the weapon
    /// </summary>
    internal abstract void StartFire();

    #region Unity lifecycle function

    /// <summary>
    /// Subclasses compute their values from multiplier here.
    /// </summary>
    internal virtual void Start()
    {
    }

    /// <summary>
    /// Counts the active time down, then the cooldown
    /// </summary>
    void Update()
    {
        if (isActive)
        {
            activeTimer -= Time.deltaTime;
            if (activeTimer <= 0.0f)
            {
                // The cooldown starts only when the active time ends.
                activeTimer = 0.0f;
                isActive = false;
                cooldownTimer = cooldownDuration;
            }
        }
        else if (cooldownTimer > 0.0f)
        {
            cooldownTimer -= Time.deltaTime;
            if (cooldownTimer < 0.0f)
            {
                cooldownTimer = 0.0f;
            }
        }
    }

    #endregion
}
