// Stand-in for Unity's audio: AudioClip and AudioSource keep what is set and record what is played.
using System.Collections.Generic;

namespace UnityEngine
{
    public class AudioClip : Object
    {
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public bool loop;
        public List<AudioClip> PlayedClips = new List<AudioClip>();

        public bool isPlaying { get; private set; }

        public void Play()
        {
            isPlaying = clip != null;
            PlayedClips.Add(clip);
        }

        public void PlayOneShot(AudioClip oneShotClip)
        {
            PlayedClips.Add(oneShotClip);
        }
    }
}
