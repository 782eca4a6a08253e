// Stand-in for the Unity engine (UnityEngine): the running program: level loads, folders, platform, log callback, quit.
using System;

namespace UnityEngine
{
    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        static LogCallback logCallback_;

        public static string loadedLevelName { get; internal set; } = "";

        public static bool isPlaying
        {
            get { return true; }
        }

        public static bool isEditor
        {
            get { return false; }
        }

        /// <summary>
        /// Always Android, and isEditor is always false, whatever the program runs on.
        /// </summary>
        public static RuntimePlatform platform
        {
            get { return RuntimePlatform.Android; }
        }

        public static SystemLanguage systemLanguage = SystemLanguage.English;

        /// <summary>
        /// persistentDataPath and dataPath give the same writable folder here, where Unity gives
        /// separate locations.
        /// </summary>
        public static string persistentDataPath
        {
            get { return Engine.WritablePath; }
        }

        public static string dataPath
        {
            get { return Engine.WritablePath; }
        }

        public static void LoadLevel(string name)
        {
            Engine.LoadLevel(name);
        }

        public static AsyncOperation LoadLevelAsync(string name)
        {
            return Engine.LoadLevel(name);
        }

        public static void Quit()
        {
            Engine.QuitRequested = true;
        }

        public static void OpenURL(string url)
        {
            Debug.Log("OpenURL " + url);
        }

        public static void RegisterLogCallback(LogCallback handler)
        {
            logCallback_ = handler;
        }

        internal static void Write(string message, string stackTrace, LogType type)
        {
            Console.WriteLine(type == LogType.Log ? message : type + ": " + message);
            if (type == LogType.Exception)
            {
                Console.WriteLine(stackTrace);
            }
            LogCallback callback = logCallback_;
            if (callback != null)
            {
                logCallback_ = null;
                try
                {
                    callback(message, stackTrace, type);
                }
                finally
                {
                    logCallback_ = callback;
                }
            }
        }
    }
}
