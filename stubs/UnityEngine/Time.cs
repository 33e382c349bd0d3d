// Stand-in for UnityEngine.Time (Unity is not available here): the clocks the engine loop
// advances; inside FixedUpdate deltaTime and time are the fixed step's, as in Unity.
namespace UnityEngine
{
    public static class Time
    {
        internal static bool inFixedStep;
        internal static float scaledTime, fixedTime, frameDelta;

        public static float timeScale = 1f;
        public static float fixedDeltaTime = 0.02f;
        public static float maximumDeltaTime = 1f / 3f;

        public static float deltaTime => inFixedStep ? fixedDeltaTime : frameDelta;
        public static float time => inFixedStep ? fixedTime : scaledTime;
        public static float unscaledDeltaTime { get; internal set; }
        public static float unscaledTime { get; internal set; }
        public static int frameCount { get; internal set; }
    }
}
