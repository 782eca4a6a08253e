// Stand-in for the Unity engine (UnityEngine): the engine's random numbers.
namespace UnityEngine
{
    public static class Random
    {
        private static System.Random random_ = new System.Random();

        public static int seed
        {
            set { random_ = new System.Random(value); }
        }

        // 0..1, both ends included.
        public static float value
        {
            get { return (float)(random_.Next(0, 0x1000001) / (double)0x1000000); }
        }

        // min..max, both ends included.
        public static float Range(float min, float max)
        {
            return min + (max - min) * value;
        }

        // min up to but not including max; min when they are equal.
        public static int Range(int min, int max)
        {
            if (max > min)
            {
                return random_.Next(min, max);
            }
            if (max < min)
            {
                return min - random_.Next(0, min - max);
            }
            return min;
        }
    }
}
