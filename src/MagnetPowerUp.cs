using UnityEngine;


/// <summary>
/// Handles the event of a power up item (magnet) during game
/// (for magnetizing coins etc effect)
/// </summary>
public class MagnetPowerUp : Collectible
{
    /// <summary>
    /// Duration for which this power up will last
    /// </summary>
    public float duration = 8.0f;

    #region Collectible

    public override void OnCollect(GameObject other)
    {
        // The collecting object must carry a PlayerCarController for the magnet to activate.
        other.GetComponent<PlayerCarController>().ActivateMagnet(duration);
    }

    #endregion
}
