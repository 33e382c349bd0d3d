// Stand-in for UnityEngine.Debug (Unity is not available here): every log line goes to standard
// output; drawing calls draw nothing.
using System;

namespace UnityEngine
{
    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogFormat(string format, params object[] args) => Console.WriteLine(format, args);
        public static void LogError(object message) => Console.WriteLine(message);
        public static void LogError(object message, Object context) => Console.WriteLine(message);
        public static void LogErrorFormat(string format, params object[] args) => Console.WriteLine(format, args);
        public static void LogException(Exception exception) => Console.WriteLine(exception);
        public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration) { }
    }
}
