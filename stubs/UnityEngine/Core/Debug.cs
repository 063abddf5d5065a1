// Stand-in for Unity's Debug (UnityEngine): logs to stdout, errors to stderr; drawing does nothing.
using System;

namespace UnityEngine
{
    public static class Debug
    {
        public static void Log(object message) { Console.Out.WriteLine(message); }
        public static void LogError(object message) { Console.Error.WriteLine(message); }
        public static void LogException(Exception exception) { Console.Error.WriteLine(exception); }
        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration) { }
    }
}
