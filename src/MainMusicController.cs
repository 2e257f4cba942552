/*
 * Plays one looping music clip through a single AudioSource that Init creates on a GameObject kept
 * across scene loads. Volume may be set before Init, since the stored value is applied when the
 * source is made.
 */
using UnityEngine;

/// <summary>
/// Loops the main music through one AudioSource that lives across scenes.
/// </summary>
public static class MainMusicController
{
    private const string MusicName = "MainMusic";

    private static AudioSource source;
    private static float volume = Constants.MusicVolumeMax;

    public static void Init()
    {
        // A repeated Init call does nothing, so only one source plays.
        if (source != null) return;

        GameObject go = new GameObject("MainMusicController");
        Object.DontDestroyOnLoad(go);
        source = go.AddComponent<AudioSource>();
        source.clip = Resources.Load<AudioClip>(MusicName);
        source.loop = true;
        source.volume = volume;
        source.Play();
    }

    public static float Volume
    {
        set
        {
            volume = value;
            if (source != null) source.volume = value;
        }
    }
}
