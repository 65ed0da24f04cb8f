// Stand-in for Unity's Debug (UnityEngine): each log is one line on standard output.
using System;

namespace UnityEngine
{
    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);

        public static void LogWarning(object message) => Console.WriteLine("Warning: " + message);

        public static void LogError(object message) => Console.WriteLine("Error: " + message);

        /// <summary>The exception and where it was thrown (the first frame of its stack trace).</summary>
        public static void LogException(Exception exception)
        {
            string where = exception.StackTrace?.Split('\n')[0].Trim();
            Console.WriteLine($"Exception: {exception.GetType().Name}: {exception.Message} {where}");
        }
    }
}
