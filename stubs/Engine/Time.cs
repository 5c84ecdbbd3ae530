// Stand-in for the Unity engine (no registry serves it): Time, advanced by the Host once a frame.
namespace UnityEngine
{
    public static class Time
    {
        static double scaled, unscaled;

        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float timeScale { get; set; } = 1f;

        public static float time => (float)scaled;

        public static float unscaledTime => (float)unscaled;

        internal static double UnscaledExact => unscaled;

        // One frame: 1/targetFrameRate seconds (30 fps when it is <= 0), scaled by timeScale.
        internal static void Advance()
        {
            int fps = Application.targetFrameRate;
            unscaledDeltaTime = 1f / (fps > 0 ? fps : 30);
            deltaTime = unscaledDeltaTime * timeScale;
            unscaled += unscaledDeltaTime;
            scaled += deltaTime;
        }

        internal static void Reset()
        {
            scaled = unscaled = 0;
            deltaTime = unscaledDeltaTime = 0f;
            timeScale = 1f;
        }
    }
}
