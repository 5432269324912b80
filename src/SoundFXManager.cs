using UnityEngine;
using System.Collections.Generic;


/// <summary>
/// Plays the sound effects of the game, kept across levels
/// </summary>
public class SoundFXManager : MonoBehaviour
{
    static SoundFXManager instance;

    private AudioSource source;
    private Dictionary<string, AudioClip> clips = new Dictionary<string, AudioClip>();

    /// <summary>
    /// The manager, created on first use
    /// </summary>
    public static SoundFXManager Instance
    {
        get
        {
            if (instance == null)
            {
                GameObject go = new GameObject("SoundFXManager");
                AudioSource audioSource = go.AddComponent<AudioSource>();
                instance = go.AddComponent<SoundFXManager>();
                instance.source = audioSource;
                DontDestroyOnLoad(go);
            }

            return instance;
        }
    }

    /// <summary>
    /// Plays the clip Resources/Sounds/name unless sounds are off
    /// </summary>
    /// <param name='name'>Clip name</param>
    public void Play(string name)
    {
        if (!AppSoundManager.SoundsEnabled)
        {
            return;
        }

        AudioClip clip;
        if (!clips.TryGetValue(name, out clip))
        {
            // A missing clip is cached as null and stays silent.
            clip = Resources.Load("Sounds/" + name, typeof(AudioClip)) as AudioClip;
            clips[name] = clip;
        }

        if (clip != null)
        {
            source.PlayOneShot(clip);
        }
    }
}
