using UnityEngine;


/// <summary>
/// Added to the collider game object to extends the player car's coin proximity and attract them as well
/// </summary>
public class CoinMagnet : MonoBehaviour
{
    PlayerCarController player;
    int coinLayer;

    // Layer where the coins are (self setting)
    public LayerMask coinLayerMask;

    /// <summary>
    /// The magnet's proximity for coins (5.0)
    /// </summary>
    public float magnetRadius = 5.0f;

    /// <summary>
    /// The pull speed factor as multiplier to the player speed (1.15f)
    /// </summary>
    public float pullSpeedFactor = 1.15f;

    #region Unity lifecycle functions

    /// <summary>
    /// Setup reference variable
    /// </summary>
    void Awake()
    {
        // Needs an object tagged Player with a PlayerCarController, because Update reads the car's
        // speed every frame.
        player = GameObject.FindWithTag("Player").GetComponent<PlayerCarController>();
    }

    /// <summary>
    /// Pulls near coins in the area towards the player
    /// </summary>
    void Update()
    {
        Collider[] colliders = Physics.OverlapSphere(transform.position, magnetRadius, coinLayerMask);
        foreach (Collider c in colliders)
        {
            // The pull scales with car speed so coins gain on the car: at speed 20 and factor 1.15
            // they move 23 units per second. MoveTowards never overshoots.
            c.transform.position = Vector3.MoveTowards(c.transform.position, transform.position, pullSpeedFactor * player.car.CurrentSpeed * Time.deltaTime);
        }
    }

    #endregion
}
