// Stand-in for the Unity engine (UnityEngine.Random): seeded pseudo-random numbers.
using System;

namespace UnityEngine
{
    /// <summary>
    /// value and Range(float, float) use NextDouble, which is below 1, so they can never return
    /// max. Unity's are inclusive of max.
    /// </summary>
    public static class Random
    {
        private static System.Random s_Rng = new System.Random();
        private static int s_Seed;

        public static int seed
        {
            get => s_Seed;
            set { s_Seed = value; s_Rng = new System.Random(value); }
        }

        public static void InitState(int seed) { Random.seed = seed; }

        public static float value => (float)s_Rng.NextDouble();

        public static float Range(float min, float max) => min + (max - min) * value;

        // Exclusive of max; returns min when max <= min, like Unity.
        public static int Range(int min, int max) => max <= min ? min : s_Rng.Next(min, max);

        public static Vector2 insideUnitCircle
        {
            get
            {
                double angle = s_Rng.NextDouble() * Math.PI * 2.0;
                double radius = Math.Sqrt(s_Rng.NextDouble());
                return new Vector2((float)(Math.Cos(angle) * radius), (float)(Math.Sin(angle) * radius));
            }
        }


        public static Quaternion rotation
        {
            get
            {
                // Uniform random rotation (Shoemake).
                double u1 = s_Rng.NextDouble(), u2 = s_Rng.NextDouble() * Math.PI * 2.0, u3 = s_Rng.NextDouble() * Math.PI * 2.0;
                double a = Math.Sqrt(1.0 - u1), b = Math.Sqrt(u1);
                return new Quaternion((float)(a * Math.Sin(u2)), (float)(a * Math.Cos(u2)), (float)(b * Math.Sin(u3)), (float)(b * Math.Cos(u3)));
            }
        }
    }
}
