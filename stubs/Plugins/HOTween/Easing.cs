// Stand-in for the HOTween plug-in: the ease equations, from elapsed time to the part of the change done.
using System;

namespace Holoville.HOTween.Core
{
    internal static class Easing
    {
        const float BACK = 1.70158f;

        internal static float Evaluate(EaseType ease, float time, float duration)
        {
            if (duration <= 0f)
            {
                return 1f;
            }
            float p = time / duration;
            switch (ease)
            {
                case EaseType.Linear:
                    return p;
                case EaseType.EaseInSine:
                    return 1f - (float)Math.Cos(p * Math.PI / 2);
                case EaseType.EaseOutSine:
                    return (float)Math.Sin(p * Math.PI / 2);
                case EaseType.EaseInOutSine:
                    return -0.5f * ((float)Math.Cos(Math.PI * p) - 1f);
                case EaseType.EaseInQuad:
                    return p * p;
                case EaseType.EaseOutQuad:
                    return -p * (p - 2f);
                case EaseType.EaseInOutQuad:
                    return p < 0.5f ? 2f * p * p : -2f * p * p + 4f * p - 1f;
                case EaseType.EaseInBack:
                    return p * p * ((BACK + 1f) * p - BACK);
                case EaseType.EaseOutBack:
                    p -= 1f;
                    return p * p * ((BACK + 1f) * p + BACK) + 1f;
                case EaseType.EaseOutBounce:
                    return Bounce(p);
            }
            // Any ease not listed falls back to linear here; HOTween applies its own equation for
            // each ease type.
            return p;
        }

        static float Bounce(float p)
        {
            if (p < 1f / 2.75f)
            {
                return 7.5625f * p * p;
            }
            if (p < 2f / 2.75f)
            {
                p -= 1.5f / 2.75f;
                return 7.5625f * p * p + 0.75f;
            }
            if (p < 2.5f / 2.75f)
            {
                p -= 2.25f / 2.75f;
                return 7.5625f * p * p + 0.9375f;
            }
            p -= 2.625f / 2.75f;
            return 7.5625f * p * p + 0.984375f;
        }
    }
}
