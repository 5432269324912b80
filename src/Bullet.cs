using UnityEngine;


/// <summary>
/// Represents the bullet instance prefab to be referenced by BulletWeapon.cs class and spawned as a weapon
/// </summary>
public class Bullet : MonoBehaviour
{
    /// <summary>
    /// Once on loadout (via the weapon), define how long this instance lives for
    /// </summary>
    private float lifeTime;

    /// <summary>
    /// Sets the life time for the bullet
    /// </summary>
    /// <param name='time'>Lifetime</param>
    public void SetLifeTime(float time)
    {
        // lifeTime starts at 0, so a bullet that never gets SetLifeTime is destroyed on its first
        // Update.
        lifeTime = time;
    }

    #region Unity lifecycle functions

    /// <summary>
    /// Handles things when bullet hits a collider
    /// </summary>
    /// <param name='other'>The other trigger, ie. a moving car or an obstacle</param>
    void OnTriggerEnter(Collider other)
    {
        // Bullets will be destroyed on obstacle collision
        if (other.CompareTag("Obstacle"))
        {
            // Only obstacles stop a bullet. It passes through any other trigger.
            Destroy(gameObject);
            return;
        }
    }

    /// <summary>
    /// Frame update tick that decrements lifeTime and deletes the bullet when lifetime reaches zero
    /// </summary>
    void Update()
    {
        lifeTime -= Time.deltaTime;
        if (lifeTime <= 0.0f)
        {
            // Destroy is deferred to the end of the frame, so this can repeat once before the
            // bullet disappears.
            Destroy(gameObject);
        }
    }

    #endregion
}
