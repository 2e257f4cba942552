/*
 * Play2D calls Init when no source exists yet, and Init builds the AudioSource only once and gives
 * it the stored volume, so a Volume set earlier still takes effect. Each play loads the clip from
 * Resources by name, and a name that finds no clip plays nothing.
 */
using UnityEngine;

/// <summary>
/// Plays one-shot 2D sounds through one AudioSource that lives across scenes.
/// </summary>
public static class SoundController
{
    private static AudioSource source;
    private static float volume = Constants.SoundVolumeMax;

    public static void Init()
    {
        if (source != null) return;

        GameObject go = new GameObject("SoundController");
        Object.DontDestroyOnLoad(go);
        source = go.AddComponent<AudioSource>();
        source.volume = volume;
    }

    public static float Volume
    {
        set
        {
            volume = value;
            if (source != null) source.volume = value;
        }
    }

    public static void Play2D(string soundName)
    {
        if (string.IsNullOrEmpty(soundName)) return;
        if (source == null) Init();

        AudioClip clip = Resources.Load<AudioClip>(soundName);
        if (clip != null) source.PlayOneShot(clip);
    }
}
