// Stand-in for Unity's ParticleSystem (UnityEngine): play state, playback time and bursts; no particles are simulated.
using System;

namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        public struct Burst
        {
            public float time;
            public short minCount;
            public short maxCount;
        }

        public struct EmissionModule
        {
            readonly ParticleSystem system;

            internal EmissionModule(ParticleSystem system) { this.system = system; }

            public void SetBursts(Burst[] bursts) { system.bursts = (Burst[])bursts.Clone(); }
        }

        Burst[] bursts = new Burst[0];
        [NonSerialized] bool playing = true; // Unity's playOnAwake
        [NonSerialized] bool paused;

        public bool isPlaying { get { return playing; } }
        public bool isStopped { get { return !playing && !paused; } }
        /// <summary>
        /// Always 0 here, even while playing, since no particles are emitted; Unity counts the live
        /// particles.
        /// </summary>
        public int particleCount { get { return 0; } }
        public float time { get; set; }
        public EmissionModule emission { get { return new EmissionModule(this); } }

        public void Play() { playing = true; paused = false; }
        public void Stop() { playing = false; paused = false; }
        public void Pause() { playing = false; paused = true; }
    }
}
