// Stand-in for the Unity engine: Time, advanced by EngineLoop.Step (simulated, deterministic).
namespace UnityEngine
{
    public class Time
    {
        internal static float s_Time, s_Delta, s_Unscaled, s_UnscaledDelta, s_FixedAccum;
        internal static int s_Frame;
        internal static bool s_InFixed;
        static float s_Scale = 1f;

        public static float time => s_Time;
        public static float deltaTime => s_InFixed ? fixedDeltaTime : s_Delta;
        public static float unscaledTime => s_Unscaled;
        public static float unscaledDeltaTime => s_UnscaledDelta;
        /// <summary>
        /// Unity counts real seconds since start-up here, while this stub returns the simulated
        /// unscaled time.
        /// </summary>
        public static float realtimeSinceStartup => s_Unscaled;
        public static int frameCount => s_Frame;
        public static float fixedDeltaTime { get; set; } = 0.02f;

        internal static void Advance(float dt)
        {
            s_Frame++;
            s_UnscaledDelta = dt; s_Unscaled += dt;
            s_Delta = dt * s_Scale; s_Time += s_Delta;
        }

        internal static void ResetAll()
        {
            s_Time = s_Delta = s_Unscaled = s_UnscaledDelta = s_FixedAccum = 0f;
            s_Frame = 0; s_InFixed = false; s_Scale = 1f; fixedDeltaTime = 0.02f;
        }
    }
}
