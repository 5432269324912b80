using UnityEngine;


/// <summary>
/// Collectible item which activates a PowerUp (star mode) that gives the player car a temporary speed increment
/// The car will also become temporary invincible
/// </summary>
public class StarModePowerUp : Collectible
{
    /// <summary>
    /// Duration for which this power up will last
    /// </summary>
    public float duration = 8.0f;

    /// <summary>
    /// The speed multiplier
    /// </summary>
    public float speedMultiplier = 1.5f;

    #region Collectible

    public override void OnCollect(GameObject other)
    {
        // Re-collecting during star mode only resets the timer to this duration. This multiplier
        // is then not used.
        other.GetComponent<PlayerCarController>().ActivateStarMode(duration, speedMultiplier);
    }

    #endregion
}
