// Stand-in for the Unity engine: Random (int Range excludes max, float Range includes it).
using System;

namespace UnityEngine
{
    public static class Random
    {
        static System.Random s_Rng = new System.Random();
        static int s_Seed;
        static readonly object s_Lock = new object();

        public static int seed { get => s_Seed; set { InitState(value); } }
        public static void InitState(int value) { lock (s_Lock) { s_Seed = value; s_Rng = new System.Random(value); } }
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
        public static float value => Mathf.Clamp01((float)(Next() * (1.0 + 1e-7)));
        public static Vector2 insideUnitCircle
        {
            get { double a = Next() * 2 * Math.PI, r = Math.Sqrt(Next()); return new Vector2((float)(Math.Cos(a) * r), (float)(Math.Sin(a) * r)); }
        }
        public static Vector3 onUnitSphere
        {
            get { double z = Next() * 2 - 1, a = Next() * 2 * Math.PI, r = Math.Sqrt(1 - z * z); return new Vector3((float)(r * Math.Cos(a)), (float)(r * Math.Sin(a)), (float)z); }
        }
        public static Vector3 insideUnitSphere => onUnitSphere * (float)Math.Pow(Next(), 1.0 / 3.0);
        public static Quaternion rotation => Quaternion.Euler(Range(0f, 360f), Range(0f, 360f), Range(0f, 360f));
    }
}
