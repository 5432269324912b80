using UnityEngine;


/// <summary>
/// Collectible item which activates the invisible power-up on the player car that picks it up
/// 
/// Extends a parent class "Collectible" to work
/// </summary>
public class InvisiblePowerUp : Collectible
{
    /// <summary>
    /// Duration for which this power up will last
    /// </summary>
    public float duration = 8.0f;

    #region Collectible

    public override void OnCollect(GameObject other)
    {
        // The collecting object must carry a PlayerCarController, otherwise GetComponent returns
        // null here.
        other.GetComponent<PlayerCarController>().ActivateInvisible(duration);
    }

    #endregion
}
