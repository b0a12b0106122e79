// Stand-in for Unity's UnityEngine.Random (engine not available here).
namespace UnityEngine {
    public static class Random {
        static readonly System.Random rng = new System.Random();

        // Integer range: max is exclusive (min when max <= min).
        public static int Range(int min, int max) {
            return max <= min ? min : rng.Next(min, max);
        }

        // Float range: both ends inclusive.
        public static float Range(float min, float max) {
            return min + (float)rng.NextDouble() * (max - min);
        }
    }
}
