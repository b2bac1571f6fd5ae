// Stand-in for the Unity engine: Random, a seeded (deterministic) random source.
namespace UnityEngine
{
    public static class Random
    {
        static System.Random source = new System.Random(0);

        public static float value
        {
            get { return (float)source.NextDouble(); }
        }

        public static float Range(float min, float max)
        {
            return min + (float)source.NextDouble() * (max - min);
        }

        // The upper bound is excluded, as in Unity.
        public static int Range(int min, int max)
        {
            return max <= min ? min : source.Next(min, max);
        }

        internal static void Reset()
        {
            source = new System.Random(0);
        }
    }
}
