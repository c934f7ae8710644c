// Stand-in for the Unity engine: Debug (prints one line per message to Console.Out).
using System;

namespace UnityEngine
{
    public static class Debug
    {
        public static void Log(object message)
        {
            Write(message, "");
        }

        public static void LogError(object message)
        {
            Write(message, "Error: ");
        }

        /// <summary>
        /// Prints type, message and throwing method on one line.
        /// </summary>
        public static void LogException(Exception exception)
        {
            Exception e = exception is System.Reflection.TargetInvocationException && exception.InnerException != null
                ? exception.InnerException
                : exception;
            string where = e.TargetSite != null ? " (in " + e.TargetSite.DeclaringType?.Name + "." + e.TargetSite.Name + ")" : "";
            Write(e.GetType().Name + ": " + e.Message + where, "Exception: ");
        }

        private static void Write(object message, string prefix)
        {
            string text = message == null ? "Null" : message.ToString();
            Console.Out.WriteLine(prefix + text.Replace("\r", "").Replace('\n', ' '));
        }
    }
}
