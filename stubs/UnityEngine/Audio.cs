// Stand-in for Unity's audio: AudioClip and AudioSource keep what is set; nothing is heard.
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
        public void Play()
        {
        }

        public void PlayOneShot(AudioClip oneShotClip)
        {
        }
    }
}
