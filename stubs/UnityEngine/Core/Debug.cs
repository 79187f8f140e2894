// Stand-in for Unity's Debug (UnityEngine.CoreModule): prints to stdout and raises Application.logMessageReceived; drawing is a no-op.
using System;

namespace UnityEngine
{
    /// <summary>
    /// Messages carry an empty stack trace and the context argument is ignored. Unity uses the
    /// context to highlight an object. DrawRay draws nothing here, while Unity draws the ray in the
    /// Scene view.
    /// </summary>
    public enum LogType
    {
        Error,
        Assert,
        Warning,
        Log,
        Exception
    }

    public static class Debug
    {
        public static void Log(object message) => Write(LogType.Log, message);

        public static void Log(object message, Object context) => Write(LogType.Log, message);

        public static void LogWarning(object message) => Write(LogType.Warning, message);

        public static void LogError(object message) => Write(LogType.Error, message);

        public static void LogError(object message, Object context) => Write(LogType.Error, message);

        public static void LogException(Exception exception)
        {
            string stack = exception.StackTrace ?? "";
            int cut = stack.IndexOf("   at System.Reflection.", StringComparison.Ordinal);
            Write(LogType.Exception, exception.GetType().Name + ": " + exception.Message, cut > 0 ? stack.Substring(0, cut).TrimEnd() : stack);
        }

        public static void DrawRay(Vector3 start, Vector3 dir)
        {
        }

        private static void Write(LogType type, object message) => Write(type, message?.ToString() ?? "Null", "");

        private static void Write(LogType type, string text, string stackTrace)
        {
            string prefix = type == LogType.Log ? "" : type + ": ";
            Console.WriteLine(prefix + text + (stackTrace.Length > 0 ? "\n" + stackTrace : ""));
            Application.Raise(text, stackTrace, type);
        }
    }
}
