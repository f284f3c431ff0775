// Stand-in for the engine's Random (UnityEngine): seeded pseudo-random numbers.
using System;

namespace UnityEngine
{
    public static class Random
    {
        private static int s_Seed = Environment.TickCount;
        private static System.Random s_Rng = new System.Random(s_Seed);

        public static int seed
        {
            get { return s_Seed; }
            set { InitState(value); }
        }

        public static void InitState(int newSeed)
        {
            s_Seed = newSeed;
            s_Rng = new System.Random(newSeed);
        }

        /// <summary>
        /// NextDouble never returns 1, so this value lies in [0, 1), unlike Unity's Random.value,
        /// which can also return exactly 1.
        /// </summary>
        public static float value { get { return (float)s_Rng.NextDouble(); } }

        public static int Range(int min, int max)
        {
            if (max <= min)
            {
                return min;
            }
            return s_Rng.Next(min, max);
        }

        public static float Range(float min, float max)
        {
            return min + (max - min) * (float)(s_Rng.Next(0, 16777217) / 16777216.0);
        }

        public static Vector2 insideUnitCircle
        {
            get
            {
                double angle = s_Rng.NextDouble() * Math.PI * 2.0;
                double r = Math.Sqrt(s_Rng.NextDouble());
                return new Vector2((float)(Math.Cos(angle) * r), (float)(Math.Sin(angle) * r));
            }
        }

        public static Vector3 onUnitSphere
        {
            get
            {
                double z = s_Rng.NextDouble() * 2.0 - 1.0;
                double angle = s_Rng.NextDouble() * Math.PI * 2.0;
                double r = Math.Sqrt(1.0 - z * z);
                return new Vector3((float)(Math.Cos(angle) * r), (float)(Math.Sin(angle) * r), (float)z);
            }
        }

        public static Vector3 insideUnitSphere
        {
            get { return onUnitSphere * (float)Math.Pow(s_Rng.NextDouble(), 1.0 / 3.0); }
        }

        public static Quaternion rotation
        {
            get { return Quaternion.AngleAxis(Range(0f, 360f), onUnitSphere); }
        }
    }
}
