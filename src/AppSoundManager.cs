using UnityEngine;


/// <summary>
/// Manager-styled class that keeps the sound and music settings and plays the music
/// </summary>
public static class AppSoundManager
{
    // The looping music source, kept across levels
    private static AudioSource music;

    // State
    private static bool soundsEnabled = true;
    private static bool musicEnabled = true;
    public static bool SoundsEnabled { get { return soundsEnabled; } }
    public static bool MusicEnabled { get { return musicEnabled; } }

    #region public

    /// <summary>
    /// Reads the settings and starts the music when it is on
    /// </summary>
    public static void Initialize()
    {
        soundsEnabled = ReadSetting("SoundsEnabled");
        musicEnabled = ReadSetting("MusicEnabled");

        if (music == null)
        {
            GameObject go = new GameObject("Music");
            Object.DontDestroyOnLoad(go);
            music = go.AddComponent<AudioSource>();
            music.clip = Resources.Load("Sounds/Music", typeof(AudioClip)) as AudioClip;
            music.loop = true;
        }

        UpdateMusic();
    }

    /// <summary>
    /// Turns the sound effects on or off
    /// </summary>
    public static void ToggleSounds()
    {
        soundsEnabled = !soundsEnabled;
        PlayerPrefs.SetInt("SoundsEnabled", soundsEnabled ? 1 : 0);
    }

    /// <summary>
    /// Turns the music on or off
    /// </summary>
    public static void ToggleMusic()
    {
        musicEnabled = !musicEnabled;
        PlayerPrefs.SetInt("MusicEnabled", musicEnabled ? 1 : 0);
        UpdateMusic();
    }

    #endregion

    #region private

    /// <summary>
    /// Reads a 1/0 setting, on by default the first time the app runs
    /// </summary>
    private static bool ReadSetting(string key)
    {
        if (!PlayerPrefs.HasKey(key))
        {
            PlayerPrefs.SetInt(key, 1);
        }

        return PlayerPrefs.GetInt(key) > 0;
    }

    /// <summary>
    /// Plays the music while it is on, stops it otherwise
    /// </summary>
    private static void UpdateMusic()
    {
        if (music == null)
        {
            return;
        }

        if (musicEnabled)
        {
            music.Play();
        }
        else
        {
            music.Stop();
        }
    }

    #endregion
}
