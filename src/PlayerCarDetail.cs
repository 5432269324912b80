using UnityEngine;


/// <summary>
/// Nominal class that attach to a car prefabs containing the car name.
/// This is referenced during level loading to get the player car to instantiate
/// </summary>
public class PlayerCarDetail : MonoBehaviour
{
    public string carName = "Yellow Camero";
    /// <summary>
    /// Kept separate from carName, which contains a space.
    /// </summary>
    public string carPrefabName = "YellowCamero";
}
