// Stand-in for the engine's Debug (UnityEngine): log lines go to standard output.
using System;

namespace UnityEngine
{
    public static class Debug
    {
        static string Text(object message)
        {
            return message == null ? "Null" : message.ToString();
        }

        public static void Log(object message)
        {
            Console.WriteLine(Text(message));
        }

        public static void Log(object message, Object context)
        {
            // The context object is ignored here; Unity uses it to link the message to that object
            // in the editor.
            Log(message);
        }

        public static void LogFormat(string format, params object[] args)
        {
            Log(string.Format(format, args));
        }

        public static void LogWarning(object message)
        {
            Console.WriteLine("Warning: " + Text(message));
        }

        public static void LogWarning(object message, Object context)
        {
            LogWarning(message);
        }

        public static void LogError(object message)
        {
            Console.WriteLine("Error: " + Text(message));
        }

        public static void LogError(object message, Object context)
        {
            LogError(message);
        }

        public static void LogException(Exception exception)
        {
            Console.WriteLine("Exception: " + exception);
        }
    }
}
