using System.Collections;
using UnityEngine;
using SimpleJSON;


/// <summary>
/// The game's API client: login and change events, kept across levels
/// </summary>
public class StormApi : MonoBehaviour
{
    // The single client, kept across levels
    static StormApi instance;

    // True once a login has succeeded
    private bool hasLoggedIn;

    #region public

    /// <summary>
    /// Raised after a successful login, once the constants are loaded
    /// </summary>
    public static event Utils.CallBack OnLoginSuccess;

    /// <summary>
    /// The client, created on first use
    /// </summary>
    public static StormApi Instance
    {
        get
        {
            if (instance == null)
            {
                GameObject go = new GameObject("StormApi");
                instance = go.AddComponent<StormApi>();
                DontDestroyOnLoad(go);
            }

            return instance;
        }
    }

    /// <summary>
    /// True once a login has succeeded
    /// </summary>
    public bool HasLoggedIn { get { return hasLoggedIn; } }

    /// <summary>
    /// Logs in; loads LoginFail on failure, Warning when the answer carries a mandatory notice,
    /// and MainMenu when a login retried from LoginFail succeeds
    /// </summary>
    public void PerformLogin()
    {
        StartCoroutine(LoginCoroutine());
    }

    /// <summary>
    /// Sends a change event with its values joined by commas, without waiting for the answer
    /// </summary>
    public void AddChangeEvent(string name, string[] values)
    {
        WWWForm form = new WWWForm();
        form.AddField("event", name);
        form.AddField("values", string.Join(",", values));
        new WWW(Url("/events"), form);
    }

    #endregion

    #region private

    /// <summary>
    /// The full address of an API path on the configured host
    /// </summary>
    private static string Url(string path)
    {
        return "http://" + GameConstants.ApiBaseHost + path;
    }

    /// <summary>
    /// Posts the login form and handles the answer
    /// </summary>
    private IEnumerator LoginCoroutine()
    {
        WWWForm form = new WWWForm();
        form.AddField("appName", GameConstants.AppName);
        form.AddField("clientVersion", GameConstants.ClientVersionForApi);
        WWW www = new WWW(Url("/login"), form);
        yield return www;

        JSONNode json = string.IsNullOrEmpty(www.error) ? JSON.Parse(www.text) : null;
        if (json == null)
        {
            Application.LoadLevel("LoginFail");
            yield break;
        }

        AppConstants.Load(json["constants"]);
        hasLoggedIn = true;

        // WarningGUIController shows the stored notice.
        if (json["mandatoryNotice"].Count > 0)
        {
            PlayerPrefs.SetString("mandatoryNoticeJSON", json["mandatoryNotice"].ToString());
            Application.LoadLevel("Warning");
        }
        else
        {
            PlayerPrefs.DeleteKey("mandatoryNoticeJSON");
            // A launch loads MainMenu itself; a RETRY from LoginFail leaves it here.
            if (Application.loadedLevelName == "LoginFail")
            {
                Application.LoadLevel("MainMenu");
            }
        }

        if (OnLoginSuccess != null)
        {
            OnLoginSuccess();
        }
    }

    #endregion
}
