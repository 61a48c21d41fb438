// Stand-in for Unity's audio (AudioSource, AudioClip): nothing is heard; each sound played is recorded.
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public class AudioClip : Object
    {
        internal AudioClip() { }
    }

    public class AudioSource : Behaviour
    {
        // Not in Unity: every PlayOneShot, in order, for the player and tests.
        public static readonly List<(AudioSource source, AudioClip clip, float volume)> played = new List<(AudioSource, AudioClip, float)>();

        public void PlayOneShot(AudioClip clip, float volumeScale) { played.Add((this, clip, volumeScale)); }

        [ModuleInitializer]
        internal static void Hook() { EngineLoop.onReset += played.Clear; }
    }
}
