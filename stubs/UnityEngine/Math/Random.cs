// Stand-in for Unity's Random (UnityEngine), on System.Random, used by the game scripts in src/.
namespace UnityEngine
{
    public static class Random
    {
        private static System.Random _random = new System.Random();

        public static void InitState(int seed) => _random = new System.Random(seed);

        /// <summary>Between 0 and 1, both included.</summary>
        public static float value => _random.Next(0, (1 << 24) + 1) / (float)(1 << 24);

        /// <summary>Between min and max, both included, whichever is larger.</summary>
        public static float Range(float minInclusive, float maxInclusive) =>
            minInclusive + (maxInclusive - minInclusive) * value;

        /// <summary>From min up to but not including max; min if they are equal; in (max, min] if max is below min.</summary>
        public static int Range(int minInclusive, int maxExclusive)
        {
            if (minInclusive < maxExclusive)
                return (int)(minInclusive + _random.NextInt64((long)maxExclusive - minInclusive));
            if (minInclusive > maxExclusive)
                return (int)(minInclusive - _random.NextInt64((long)minInclusive - maxExclusive));
            return minInclusive;
        }
    }
}
