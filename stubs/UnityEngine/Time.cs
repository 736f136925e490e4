// Part of the engine stand-in (stubs/UnityEngine): stands in for UnityEngine.Time. Time is simulated:
// each Engine.RunFrame advances it by Engine.FrameStep (scaled by timeScale); nothing waits on the clock.
namespace UnityEngine
{
    public static class Time
    {
        static float s_Time;
        static float s_DeltaTime;
        static float s_Unscaled;
        static float s_UnscaledDelta;
        static int s_FrameCount;
        internal static float s_FixedTime;
        internal static bool s_InFixed;

        public static float timeScale { get; set; } = 1f;
        public static float fixedDeltaTime { get; set; } = 0.02f;

        public static float time { get { return s_InFixed ? s_FixedTime : s_Time; } }
        public static float deltaTime { get { return s_InFixed ? fixedDeltaTime : s_DeltaTime; } }
        public static float realtimeSinceStartup { get { return s_Unscaled; } }
        public static int frameCount { get { return s_FrameCount; } }

        internal static void Reset()
        {
            s_Time = s_DeltaTime = s_Unscaled = s_UnscaledDelta = s_FixedTime = 0f;
            s_FrameCount = 0;
            s_InFixed = false;
            timeScale = 1f;
        }

        internal static void BeginFrame(float step)
        {
            s_FrameCount++;
            s_UnscaledDelta = step;
            s_Unscaled += step;
            s_DeltaTime = step * timeScale;
            s_Time += s_DeltaTime;
        }
    }
}
