// Stand-in for the Unity engine (UnityEngine.Random): the engine's random numbers, seedable. The engine itself is not rebuilt.
namespace UnityEngine
{
    public sealed class Random
    {
        private static int s_Seed = System.Environment.TickCount;
        private static System.Random s_Rng = new System.Random(s_Seed);

        /// <summary>Setting the seed restarts the sequence, so the same seed gives the same numbers.</summary>
        public static int seed
        {
            get { return s_Seed; }
            set { s_Seed = value; s_Rng = new System.Random(value); }
        }

        /// <summary>A number from 0 to 1, both ends included.</summary>
        public static float value { get { return (float)(s_Rng.Next(0, 0x1000000 + 1) / (double)0x1000000); } }

        /// <summary>A float from min to max, both included.</summary>
        public static float Range(float min, float max) { return min + (max - min) * value; }

        /// <summary>An int from min (included) to max (excluded); min when they are equal. When min is the
        /// greater one the result lies above max, up to min.</summary>
        public static int Range(int min, int max)
        {
            if (min < max) return (int)(min + (long)(s_Rng.NextDouble() * ((long)max - min)));
            if (min > max) return (int)(min - (long)(s_Rng.NextDouble() * ((long)min - max)));
            return min;
        }
    }
}
