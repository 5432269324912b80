using UnityEngine;


/// <summary>
/// Scripted to the instanced prefab for the BombWeapon weapon. (rear car bomb projectile)
/// Spawns the explosion effects when destroyed
/// </summary>
public class Bomb : MonoBehaviour
{
    /// <summary>
    /// The bomb explosion prefab (1st effect on impact)
    /// </summary>
    public GameObject bombExplosionPrefab;

    /// <summary>
    /// The bomb particles prefab (2nd effect on impact)
    /// </summary>
    public GameObject bombParticlesPrefab;

    /// <summary>
    /// The life time passed on to the spawned bomb explosion
    /// </summary>
    public float bombLifeTime;

    /// <summary>
    /// Set when the game quits, so no effects spawn while it closes
    /// </summary>
    static bool quitting;

    #region Unity lifecycle functions

    /// <summary>
    /// Things to run when the game quits
    /// </summary>
    void OnApplicationQuit()
    {
        quitting = true;
    }

    /// <summary>
    /// Things to run when destroyed
    /// </summary>
    void OnDestroy()
    {
        // OnDestroy also runs when the scene unloads or the game quits: no effects then.
        if (Application.isLoadingLevel || quitting)
        {
            return;
        }

        // Spawns bomb particles
        SoundFXManager.Instance.Play("BombExplosion");
        Instantiate(bombParticlesPrefab, transform.position, transform.rotation);
        GameObject go = Instantiate(bombExplosionPrefab, transform.position, transform.rotation) as GameObject;
        // The explosion prefab must carry DestroyByTime, which receives the weapon-derived
        // lifetime.
        go.GetComponent<DestroyByTime>().lifeTime = bombLifeTime;
    }

    #endregion
}
