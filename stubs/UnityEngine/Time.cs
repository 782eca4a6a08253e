// Stand-in for the Unity engine (UnityEngine): the frame clock that Engine.Step advances.
using System.Diagnostics;

namespace UnityEngine
{
    public static class Time
    {
        /// <summary>
        /// Starts on this class's first use, not at player start as in Unity.
        /// </summary>
        static readonly Stopwatch clock_ = Stopwatch.StartNew();

        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        public static float timeScale = 1f;
        public static int frameCount { get; internal set; }

        public static float realtimeSinceStartup
        {
            get { return (float)clock_.Elapsed.TotalSeconds; }
        }

        internal static void Advance(float dt)
        {
            deltaTime = dt * timeScale;
            time += deltaTime;
        }

        internal static void Reset()
        {
            time = 0f;
            deltaTime = 0f;
            timeScale = 1f;
            frameCount = 0;
        }
    }
}
