// Stand-in for the Unity engine (UnityEngine): the values of Screen.sleepTimeout.
namespace UnityEngine
{
    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }
}
