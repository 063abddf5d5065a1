// Stand-in for Unity's Time (UnityEngine): simulated clock that Host.Frame advances.
namespace UnityEngine
{
    public static class Time
    {
        internal static double time_, realtime;
        internal const float fixedDelta = 0.02f;
        internal static float delta = 0.02f, unscaledDelta = 0.02f, scale = 1f;
        internal static int frames;

        public static float deltaTime { get { return delta; } }
        public static float unscaledDeltaTime { get { return unscaledDelta; } }
        /// <summary>
        /// Fixed at 0.02 s and read-only in this stub, while Unity lets a script set
        /// fixedDeltaTime.
        /// </summary>
        public static float fixedDeltaTime { get { return fixedDelta; } }
        public static float timeScale { get { return scale; } set { scale = value; } }
        public static float time { get { return (float)time_; } }
        public static float realtimeSinceStartup { get { return (float)realtime; } }
        public static int frameCount { get { return frames; } }

        internal static void Reset()
        {
            time_ = realtime = 0;
            delta = unscaledDelta = 0.02f;
            scale = 1f;
            frames = 0;
        }
    }
}
