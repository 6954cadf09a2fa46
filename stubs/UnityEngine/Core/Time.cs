// Stand-in for the Unity engine (UnityEngine.Time): simulated time advanced by the engine loop
// (Engine.FrameStep per frame, scaled by timeScale). During FixedUpdate, time and deltaTime give
// the fixed-step values like Unity.
namespace UnityEngine
{
    /// <summary>
    /// BeginFrame moves the frame clocks forward. NextFixedStep then moves fixed time forward one
    /// step at a time while it is behind scaled time, and EndFixedStep switches time and deltaTime
    /// back to the frame values.
    /// </summary>
    public static class Time
    {
        private static float s_Time;
        private static float s_DeltaTime;
        private static float s_UnscaledTime;
        private static float s_UnscaledDeltaTime;
        private static float s_FixedTime;
        private static float s_FixedDeltaTime = 0.02f;
        private static float s_TimeScale = 1f;
        private static int s_FrameCount;
        private static bool s_InFixedStep;

        public static float time => s_InFixedStep ? s_FixedTime : s_Time;
        public static float deltaTime => s_InFixedStep ? s_FixedDeltaTime : s_DeltaTime;
        public static float unscaledTime => s_UnscaledTime;
        public static float unscaledDeltaTime => s_UnscaledDeltaTime;
        /// <summary>
        /// This is simulated time, the same as unscaledTime, not the real wall-clock time that
        /// Unity gives.
        /// </summary>
        public static float realtimeSinceStartup => s_UnscaledTime;
        public static float fixedTime => s_FixedTime;
        public static int frameCount => s_FrameCount;

        public static float fixedDeltaTime
        {
            get => s_FixedDeltaTime;
            set => s_FixedDeltaTime = value < 0.0001f ? 0.0001f : value;
        }

        public static float timeScale
        {
            get => s_TimeScale;
            set
            {
                if (value < 0f || value > 100f)
                {
                    Debug.LogError("Time.timeScale is out of range. Needs to be between 0 and 100.");
                    return;
                }
                s_TimeScale = value;
            }
        }

        internal static void BeginFrame(float step)
        {
            s_FrameCount++;
            s_UnscaledDeltaTime = step;
            s_UnscaledTime += step;
            s_DeltaTime = step * s_TimeScale;
            s_Time += s_DeltaTime;
        }

        // True while another fixed step fits into the time passed; time/deltaTime switch to it.
        internal static bool NextFixedStep()
        {
            if (s_FixedTime + s_FixedDeltaTime > s_Time + 1E-06f) return false;
            s_FixedTime += s_FixedDeltaTime;
            s_InFixedStep = true;
            return true;
        }

        internal static void EndFixedStep() => s_InFixedStep = false;

        internal static void Reset()
        {
            s_Time = s_DeltaTime = s_UnscaledTime = s_UnscaledDeltaTime = s_FixedTime = 0f;
            s_FixedDeltaTime = 0.02f;
            s_TimeScale = 1f;
            s_FrameCount = 0;
            s_InFixedStep = false;
        }
    }
}
