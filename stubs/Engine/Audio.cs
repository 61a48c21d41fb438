// Stand-in for Unity's audio (AudioSource, AudioClip): nothing is heard.
namespace UnityEngine
{
    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        public void PlayOneShot(AudioClip clip, float volumeScale) { }
    }
}
