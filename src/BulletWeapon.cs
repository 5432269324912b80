using UnityEngine;


/// <summary>
/// Represents the front machine gun weapon
/// </summary>
public class BulletWeapon : Weapon
{
    float bulletLifeTime;

    /// <summary>
    /// Bullet prefab that it will load and use
    /// </summary>
    public GameObject bulletPrefab;

    /// <summary>
    /// Spawn point of the bullet, ahead of the car
    /// </summary>
    public Vector3 shotPosition = new Vector3(0.0f, 0.0f, 1.5f);

    /// <summary>
    /// Speed added to the car's forward speed
    /// </summary>
    public Vector3 shotSpeed = new Vector3(0.0f, 0.0f, 30.0f);

    #region Unity lifecycle function

    /// <summary>
    /// Computed once at start: the multiplier is the bullet lifetime in seconds.
    /// </summary>
    internal override void Start()
    {
        bulletLifeTime = multiplier;
    }

    /// <summary>
    /// Handles the fire projectile execution event
    /// </summary>
    internal override void StartFire()
    {
        GameObject bullet = Instantiate(bulletPrefab) as GameObject;
        bullet.transform.position = transform.position + shotPosition;
        // Keeps the car's forward speed plus shotSpeed, so the bullet outruns the car.
        bullet.rigidbody.velocity = new Vector3(0.0f, 0.0f, rigidbody.velocity.z) + shotSpeed;
        bullet.GetComponent<Bullet>().SetLifeTime(bulletLifeTime);
    }

    #endregion
}
