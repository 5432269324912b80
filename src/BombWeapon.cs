using UnityEngine;


/// <summary>
/// Represents the rear bomb weapon
/// </summary>
public class BombWeapon : Weapon
{
    float bombLifeTime;

    /// <summary>
    /// Bomb prefab that it will load and use
    /// </summary>
    public GameObject bombPrefab;

    /// <summary>
    /// New position of the spawn point of the bomb weapon
    /// </summary>
    public Vector3 shotPosition = new Vector3(0.0f, 0.5f, 1.0f);
    public Vector3 shotSpeed = new Vector3(0.0f, 5.0f, 10.0f);

    #region Unity lifecycle function

    /// <summary>
    /// Computed once at start, so later changes to multiplier do not reach the bombs.
    /// </summary>
    internal override void Start()
    {
        // Bomb uses only the part of the multiplier above 100 once it reaches 100
        if (multiplier >= 100.0f)
        {
            // A multiplier of 120 gives a lifetime of 20, while 80 stays 80.
            bombLifeTime = multiplier - 100.0f;
        }
        else
        {
            bombLifeTime = multiplier;
        }
    }

    /// <summary>
    /// Handles the fire projectile execution event
    /// </summary>
    internal override void StartFire()
    {
        // Create bomb and set velocity of it
        GameObject bomb = Instantiate(bombPrefab) as GameObject;
        bomb.transform.position = transform.position + shotPosition;
        // The bomb keeps the car's forward speed plus shotSpeed: at car z speed 30 it launches at
        // (0, 5, 40). The offset is not rotated with the car.
        bomb.rigidbody.velocity = new Vector3(0.0f, 0.0f, rigidbody.velocity.z) + shotSpeed;
        // Random throw rotation
        bomb.rigidbody.angularVelocity = Random.insideUnitSphere * Physics.maxAngularVelocity;
        // Set bomb lifetime
        bomb.GetComponent<Bomb>().bombLifeTime = bombLifeTime;
    }

    #endregion
}
