// Stand-in for the Unity engine (no registry serves it): Random (seeded again by Host.Reset).
namespace UnityEngine
{
    public static class Random
    {
        static System.Random rng = new System.Random(0);

        // Both ends included.
        public static float Range(float min, float max) => min + (float)rng.NextDouble() * (max - min);

        internal static void Reset()
        {
            rng = new System.Random(0);
        }
    }
}
