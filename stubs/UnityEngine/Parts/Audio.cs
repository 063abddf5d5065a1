// Stand-in for Unity's AudioSource, AudioClip and AudioListener (UnityEngine): state only, no sound; every clip lasts 1 s.
using System;

namespace UnityEngine
{
    public class AudioClip : Object
    {
        public float length { get { return 1f; } }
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
        [NonSerialized] float time;

        public bool isPlaying { get { return playing; } }

        public void Play() { playing = clip != null; time = 0f; }

        // A one-shot stops when its clip has played through; audio runs in real time (timeScale does not
        // touch it), at |pitch| speed.
        void Update()
        {
            if (!playing || loop) return;
            time += Time.unscaledDeltaTime * Math.Abs(pitch);
            if (time >= clip.length) playing = false;
        }
    }
}
