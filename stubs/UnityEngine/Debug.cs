// Stand-in for the Unity engine: Debug (prints one line per message to Console.Out).
using System;

namespace UnityEngine
{
    public static class Debug
    {
        public static void Log(object message)
        {
            Write(message, "", LogType.Log, "");
        }

        public static void LogWarning(object message)
        {
            Write(message, "Warning: ", LogType.Warning, "");
        }

        public static void LogError(object message)
        {
            Write(message, "Error: ", LogType.Error, "");
        }

        /// <summary>
        /// Prints type, message and throwing method on one line; the full trace goes to Application.logMessageReceived.
        /// </summary>
        public static void LogException(Exception exception)
        {
            Exception e = exception is System.Reflection.TargetInvocationException && exception.InnerException != null
                ? exception.InnerException
                : exception;
            string where = e.TargetSite != null ? " (in " + e.TargetSite.DeclaringType?.Name + "." + e.TargetSite.Name + ")" : "";
            Write(e.GetType().Name + ": " + e.Message + where, "Exception: ", LogType.Exception, e.ToString());
        }

        private static void Write(object message, string prefix, LogType type, string stackTrace)
        {
            string text = message == null ? "Null" : message.ToString();
            Console.Out.WriteLine(prefix + text.Replace("\r", "").Replace('\n', ' '));
            Application.RaiseLog(text, stackTrace, type);
        }
    }
}
