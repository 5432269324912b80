using UnityEngine;


/// <summary>
/// Destroys its object lifeTime seconds after it starts
/// </summary>
public class DestroyByTime : MonoBehaviour
{
    private float timer;

    /// <summary>
    /// Seconds the object lives; set before Start
    /// </summary>
    public float lifeTime;

    #region Unity lifecycle function

    /// <summary>
    /// Starts the countdown
    /// </summary>
    void Start()
    {
        timer = lifeTime;
    }

    /// <summary>
    /// Counts down and destroys the object when the time is up
    /// </summary>
    void Update()
    {
        timer -= Time.deltaTime;
        if (timer <= 0.0f)
        {
            Destroy(gameObject);
        }
    }

    #endregion
}
