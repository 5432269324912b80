using UnityEngine;


/// <summary>
/// Turns its object at a steady rate while enabled
/// </summary>
public class Spin : MonoBehaviour
{
    /// <summary>
    /// Degrees a second around each axis
    /// </summary>
    public Vector3 rotateSpeed;

    #region Unity lifecycle function

    /// <summary>
    /// Turns the transform by this frame's share of rotateSpeed
    /// </summary>
    void Update()
    {
        transform.Rotate(rotateSpeed * Time.deltaTime);
    }

    #endregion
}
