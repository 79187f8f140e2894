// Stand-in for Unity's Time (UnityEngine.CoreModule): deterministic, each frame advances 1/60 s of real time.
namespace UnityEngine
{
    public static class Time
    {
        internal const double FrameSeconds = 1.0 / 60.0;
        internal static double now, fixedNow, unscaled;
        private static float delta;

        public static float deltaTime => EngineLoop.inFixed ? fixedDeltaTime : delta;
        public static float time => (float)(EngineLoop.inFixed ? fixedNow : now);
        public static float unscaledTime => (float)unscaled;
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float timeScale { get; set; } = 1f;
        public static int frameCount { get; private set; }

        internal static void Advance()
        {
            frameCount++;
            unscaled += FrameSeconds;
            delta = (float)(FrameSeconds * timeScale);
            now += FrameSeconds * timeScale;
        }

        internal static void Reset()
        {
            now = fixedNow = unscaled = delta = 0;
            fixedDeltaTime = 0.02f;
            timeScale = 1f;
            frameCount = 0;
        }
    }
}
