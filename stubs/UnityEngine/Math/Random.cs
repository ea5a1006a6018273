// Stand-in for Unity's UnityEngine.Random: static random numbers on System.Random.

namespace UnityEngine
{
    public static class Random
    {
        /// <summary>
        /// Unity's Random can be seeded through InitState; this stub cannot.
        /// </summary>
        static System.Random _rng = new System.Random();

        // [0, 1], both ends included.
        public static float value => (float)(_rng.Next() / (double)(int.MaxValue - 1));

        public static float Range(float minInclusive, float maxInclusive) => minInclusive + (maxInclusive - minInclusive) * value;
        public static int Range(int minInclusive, int maxExclusive) =>
            minInclusive < maxExclusive ? _rng.Next(minInclusive, maxExclusive)
            : minInclusive > maxExclusive ? _rng.Next(maxExclusive + 1, minInclusive + 1) : minInclusive;
    }
}
