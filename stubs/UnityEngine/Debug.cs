// Part of the engine stand-in (stubs/UnityEngine): stands in for UnityEngine.Debug; everything it logs
// goes to standard output (warnings and errors prefixed) and to the handler of Application.RegisterLogCallback.
using System;

namespace UnityEngine
{
    public static class Debug
    {
        public static void Log(object message) { Write("", message, LogType.Log); }
        public static void LogWarning(object message) { Write("Warning: ", message, LogType.Warning); }
        public static void LogError(object message) { Write("Error: ", message, LogType.Error); }
        public static void LogException(Exception exception) { Write("Exception: ", exception, LogType.Exception); }

        static void Write(string prefix, object message, LogType type)
        {
            Console.WriteLine(prefix + message);
            if (Application.s_LogCallback != null)
                Application.s_LogCallback(message == null ? "Null" : message.ToString(), string.Empty, type);
        }
    }
}
