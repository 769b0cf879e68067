// Stand-in for the engine's random numbers (UnityEngine.Random); not the engine's code.
namespace UnityEngine
{
    public static class Random
    {
        // Seed 0 by default so that runs repeat; the host reseeds with InitState.
        private static System.Random _rng = new System.Random(0);

        public static void InitState(int seed)
        {
            _rng = new System.Random(seed);
        }

        // A float in [0, 1], both ends included.
        public static float value
        {
            get { return _rng.Next(0, (1 << 24) + 1) / (float)(1 << 24); }
        }

        // The maximum is excluded; with min > max the range is (max, min].
        public static int Range(int min, int max)
        {
            if (min == max)
            {
                return min;
            }
            return min < max ? _rng.Next(min, max) : _rng.Next(max + 1, min + 1);
        }

        // The maximum is included.
        public static float Range(float min, float max)
        {
            return min + (max - min) * value;
        }
    }
}
