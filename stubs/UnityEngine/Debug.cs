// Stand-in for the Unity engine (UnityEngine): the log, written to standard output and handed to Application's log callback.
using System;

namespace UnityEngine
{
    public static class Debug
    {
        public static void Log(object message)
        {
            Application.Write(Convert.ToString(message), Environment.StackTrace, LogType.Log);
        }

        public static void LogWarning(object message)
        {
            Application.Write(Convert.ToString(message), Environment.StackTrace, LogType.Warning);
        }

        public static void LogError(object message)
        {
            Application.Write(Convert.ToString(message), Environment.StackTrace, LogType.Error);
        }

        public static void LogException(Exception exception)
        {
            Application.Write(exception.GetType().Name + ": " + exception.Message, exception.StackTrace ?? "", LogType.Exception);
        }
    }
}
