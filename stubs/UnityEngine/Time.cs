// Stand-in for UnityEngine.Time: clocks that follow the frames the Engine runs, not the wall clock.
namespace UnityEngine
{
    public static class Time
    {
        internal static float scaledTime, fixedTime, frameDelta, unscaledDelta, realTime;
        internal static bool inFixedStep;

        public static float time { get { return inFixedStep ? fixedTime : scaledTime; } }
        public static float deltaTime { get { return inFixedStep ? fixedDeltaTime : frameDelta; } }
        public static float unscaledDeltaTime { get { return unscaledDelta; } }
        public static float realtimeSinceStartup { get { return realTime; } }
        public static float timeScale = 1f;
        public static float fixedDeltaTime = 0.02f;
        public static int frameCount { get; internal set; }

        internal static void Reset()
        {
            scaledTime = fixedTime = frameDelta = unscaledDelta = realTime = 0f;
            timeScale = 1f; fixedDeltaTime = 0.02f; frameCount = 0; inFixedStep = false;
        }
    }
}
