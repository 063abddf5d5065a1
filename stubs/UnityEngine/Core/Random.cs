// Stand-in for Unity's Random (UnityEngine): a fixed-seed generator that Host.Reset re-seeds.
namespace UnityEngine
{
    public static class Random
    {
        static System.Random rng = new System.Random(0);

        internal static void Reseed() { rng = new System.Random(0); }

        // Both ends inclusive, as in Unity.
        public static float Range(float min, float max) { return min + (float)rng.NextDouble() * (max - min); }

        // max exclusive, as in Unity.
        public static int Range(int min, int max) { return max <= min ? min : rng.Next(min, max); }
    }
}
