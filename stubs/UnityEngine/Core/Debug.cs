// Stand-in for the Unity engine (UnityEngine.Debug, Profiler): log messages go to the console;
// the drawing calls draw nothing.
using System;

namespace UnityEngine
{
    public enum LogType
    {
        Error = 0,
        Assert = 1,
        Warning = 2,
        Log = 3,
        Exception = 4,
    }

    public static class Debug
    {
        /// <summary>
        /// Always true in this stub. Unity gives false in a release (non-development) player build.
        /// </summary>
        public static bool isDebugBuild => true;

        internal static void Write(LogType type, string message)
        {
            switch (type)
            {
                case LogType.Log:
                    Console.Out.WriteLine(message);
                    break;
                case LogType.Warning:
                    Console.Out.WriteLine("Warning: " + message);
                    break;
                default:
                    Console.Out.WriteLine((type == LogType.Assert ? "Assertion failed: " : "Error: ") + message);
                    break;
            }
        }

        private static string Text(object message) => message == null ? "Null" : message.ToString();

        public static void Log(object message) => Write(LogType.Log, Text(message));
        public static void Log(object message, Object context) => Write(LogType.Log, Text(message));
        public static void LogFormat(string format, params object[] args) => Write(LogType.Log, string.Format(format, args));
        public static void LogWarning(object message) => Write(LogType.Warning, Text(message));
        public static void LogWarning(object message, Object context) => Write(LogType.Warning, Text(message));
        public static void LogError(object message) => Write(LogType.Error, Text(message));
        public static void LogError(object message, Object context) => Write(LogType.Error, Text(message));
        public static void LogException(Exception exception) => Write(LogType.Exception, exception.ToString());
        public static void LogException(Exception exception, Object context) => Write(LogType.Exception, exception.ToString());

        public static void Assert(bool condition)
        {
            if (!condition) Write(LogType.Assert, "Assertion failed");
        }

        public static void Assert(bool condition, object message)
        {
            if (!condition) Write(LogType.Assert, Text(message));
        }

        public static void DrawLine(Vector3 start, Vector3 end) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration) { }
        public static void DrawRay(Vector3 start, Vector3 dir) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration) { }
    }

    // Memory figures from the .NET runtime.
    public static class Profiler
    {
        private static uint Clamp(long bytes) => bytes > uint.MaxValue ? uint.MaxValue : (uint)Math.Max(0L, bytes);

        /// <summary>
        /// Only the managed heap that the .NET garbage collector reports is counted. Unity's
        /// figures also include memory the engine allocates natively.
        /// </summary>
        public static uint GetTotalAllocatedMemory() => Clamp(GC.GetTotalMemory(false));
        public static uint GetTotalReservedMemory() => Clamp(GC.GetGCMemoryInfo().HeapSizeBytes);
        public static uint GetTotalUnusedReservedMemory() => Clamp(GC.GetGCMemoryInfo().HeapSizeBytes - GC.GetTotalMemory(false));
        public static uint GetMonoHeapSize() => Clamp(GC.GetGCMemoryInfo().HeapSizeBytes);
        public static uint GetMonoUsedSize() => Clamp(GC.GetTotalMemory(false));
    }
}
