// Stand-in for UnityEngine's Screen (Unity isn't available here): a fixed 1920×1080 screen, which
// the camera's screen conversions use.
namespace UnityEngine
{
    public static class Screen
    {
        public static int width { get; internal set; } = 1920;
        public static int height { get; internal set; } = 1080;
    }
}
