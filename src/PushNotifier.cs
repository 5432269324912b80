/*
 * Schedules local notifications while the app is paused and clears them when it resumes, with an
 * on/off setting kept in PlayerPrefs. Initialize reads that setting and subscribes the pause and
 * unpause handlers, so pausing does nothing here until it has run. The first pause builds the
 * notification table and keeps it in a static dictionary. The table comes from the server
 * constants after login, otherwise from a copy saved in PlayerPrefs, otherwise from a bundled
 * default.
 */
using UnityEngine;
using System.Collections.Generic;
using SimpleJSON;


/// <summary>
/// Manager-styled class that handles push notification
/// </summary>
public static class PushNotifier
{
    // The collection containing notifications by seconds before app termination
    private static Dictionary<int, string> pushNotifications;

	// State
	private static bool enabled = true;
	public static bool Enabled { get { return enabled; } } 

    #region public

    /// <summary>
    /// Initialize variables
    /// </summary>
    public static void Initialize()
    {
        // A missing key means this is the first run, so notifications start enabled.
        if (!PlayerPrefs.HasKey("PushNotificationEnabled"))
        {
            PlayerPrefs.SetInt("PushNotificationEnabled", 1);
        }

        enabled = PlayerPrefs.GetInt("PushNotificationEnabled") > 0;

        AppEventManager.Instance.OnPause += OnPause;
        AppEventManager.Instance.OnUnpause += OnUnpause;
    }

	/// <summary>
	/// Enables push notification
	/// </summary>
	public static void Enable()
	{
		enabled = true;
		PlayerPrefs.SetInt("PushNotificationEnabled", 1);
	}

	/// <summary>
	/// Disables push notification
	/// </summary>
	public static void Disable()
	{
		enabled = false;
		PlayerPrefs.SetInt("PushNotificationEnabled", 0);
		// Disable also clears anything already scheduled, while Enable schedules nothing itself:
		// turning notifications back on only takes effect at the next pause.
		CrossPlatformManager.Instance.ClearAllLocalNotifications();
	}

    #endregion

    #region private

    /// <summary>
    /// Load the notifications
    /// </summary>
    private static void LoadNotifications()
    {
        // The table is built once per run, so data that arrives after the first pause is not read
        // until the dictionary is empty again, which nothing here does.
        if (pushNotifications == null)
        {
            pushNotifications = new Dictionary<int, string>();

            // Server data is used only after login, and it is copied to PlayerPrefs so that later
            // runs without it reuse the latest copy instead of the bundled default.
            if (StormApi.Instance.HasLoggedIn && AppConstants.Get("pushNotifications") != null)
            {
                JSONNode json = AppConstants.Get("pushNotifications");
                foreach (string key in ((JSONClass)json).Keys)
                {
                    // Each key must be an integer string: Convert.ToInt32 throws on anything else,
                    // and two keys that convert to the same number, such as "5" and "05", make Add
                    // throw.
                    pushNotifications.Add(System.Convert.ToInt32(key), json[key]);
                }

                PlayerPrefs.SetString("PushNotificationsJSON", json.ToString());
            }
            else
            {
                JSONNode json;
                if (PlayerPrefs.HasKey("PushNotificationsJSON"))
                {
                    json = JSON.Parse(PlayerPrefs.GetString("PushNotificationsJSON"));
                }
                else
                {
                    string jsonString = ((TextAsset)Resources.Load("JSON/DefaultPushNotifications")).text;
                    json = JSON.Parse(jsonString);
                    PlayerPrefs.SetString("PushNotificationsJSON", jsonString);
                }

                foreach (string key in ((JSONClass)json).Keys)
                {
                    pushNotifications.Add(System.Convert.ToInt32(key), json[key]);
                }
            }
        }
    }

    /// <summary>
    /// Schedules the push notifications
    /// </summary>
    private static void SchedulePushNotifications()
    {
        LoadNotifications();
        CrossPlatformManager.Instance.ClearAllLocalNotifications();
        foreach (KeyValuePair<int, string> item in pushNotifications)
        {
            // Each integer key is passed as the first argument, with its message text as the
            // second.
            CrossPlatformManager.Instance.ScheduleLocalNotification(item.Key, item.Value);
        }
    }

    private static void OnPause()
    {
        if (enabled)
            SchedulePushNotifications();
    }

    private static void OnUnpause()
    {
        // When notifications are disabled there is nothing to clear, because Disable already
        // cleared them.
        if (enabled)
            CrossPlatformManager.Instance.ClearAllLocalNotifications();
    }

    #endregion
}
