// Stand-in for the Unity engine: Random (int Range excludes max, float Range includes it).
using System;

namespace UnityEngine
{
    public static class Random
    {
        static System.Random s_Rng = new System.Random();
        static readonly object s_Lock = new object();

        static double Next() { lock (s_Lock) return s_Rng.NextDouble(); }

        public static int Range(int min, int max)
        {
            if (max <= min) return min;
            lock (s_Lock) return s_Rng.Next(min, max);
        }
        public static float Range(float min, float max)
        {
            float v = (float)(min + (max - min) * Next() * (1.0 + 1e-7));
            return min <= max ? Mathf.Clamp(v, min, max) : Mathf.Clamp(v, max, min);
        }
    }
}
