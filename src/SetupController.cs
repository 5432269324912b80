using UnityEngine;


/// <summary>
/// This class loads the login and initializer managers,
/// Added to a camera which launches the first scene
/// </summary>
public class SetupController : MonoBehaviour
{
    #region Unity lifecycle function

    /// <summary>
    /// Initialize game
    /// </summary>
    void Start()
    {
        StormApi.Instance.PerformLogin();
        PushNotifier.Initialize();
        AppSoundManager.Initialize();
        // Clears the app icon badge count at every launch.
        CrossPlatformManager.Instance.SetApplicationIconBadgeNumber(0);
        // Loaded last so the services started above exist before the menu scene runs.
        Application.LoadLevel("MainMenu");
    }

    #endregion
}
