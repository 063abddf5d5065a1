// Stand-in for Unity's AudioSource, AudioClip and AudioListener (UnityEngine): state only, no sound.
using System;

namespace UnityEngine
{
    public class AudioClip : Object
    {
    }

    public class AudioListener : Behaviour
    {
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public float pitch = 1f;
        public bool loop;
        public bool mute;
        [NonSerialized] bool playing;

        public bool isPlaying { get { return playing; } }

        public void Play() { playing = clip != null; }
        public void Stop() { playing = false; }
    }
}
