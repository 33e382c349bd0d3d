// Stand-in for UnityEngine.Cursor (Unity is not available here): only the visibility flag,
// which the host can read; nothing is drawn.
namespace UnityEngine
{
    public static class Cursor
    {
        public static bool visible { get; set; } = true;
    }
}
