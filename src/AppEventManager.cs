using UnityEngine;


/// <summary>
/// Raises the app's pause and resume events, kept across levels
/// </summary>
public class AppEventManager : MonoBehaviour
{
    static AppEventManager instance;

    /// <summary>
    /// The manager, created on first use
    /// </summary>
    public static AppEventManager Instance
    {
        get
        {
            if (instance == null)
            {
                GameObject go = new GameObject("AppEventManager");
                instance = go.AddComponent<AppEventManager>();
                DontDestroyOnLoad(go);
            }

            return instance;
        }
    }

    /// <summary>
    /// Raised when the app leaves the foreground
    /// </summary>
    public event Utils.CallBack OnPause;

    /// <summary>
    /// Raised when the app returns to the foreground
    /// </summary>
    public event Utils.CallBack OnUnpause;

    #region Unity lifecycle function

    /// <summary>
    /// Raises OnPause when the app is paused and OnUnpause when it resumes
    /// </summary>
    /// <param name='paused'>True when the app leaves</param>
    void OnApplicationPause(bool paused)
    {
        Utils.CallBack handler = paused ? OnPause : OnUnpause;
        if (handler != null)
        {
            handler();
        }
    }

    #endregion
}
