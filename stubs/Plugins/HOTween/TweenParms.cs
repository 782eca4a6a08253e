// Stand-in for the HOTween plug-in: the chained settings of a tween (properties, ease, loops, delay, callback).
using System.Collections.Generic;
using Holoville.HOTween.Core;

namespace Holoville.HOTween
{
    public class TweenParms
    {
        internal readonly List<KeyValuePair<string, object>> props_ = new List<KeyValuePair<string, object>>();
        internal readonly List<bool> relatives_ = new List<bool>();
        internal EaseType ease_ = EaseType.EaseOutQuad;
        internal int loops_ = 1;
        internal LoopType loopType_ = LoopType.Restart;
        internal float delay_;
        internal TweenDelegate.TweenCallback onComplete_;

        public TweenParms Prop(string propName, object endValue)
        {
            return Prop(propName, endValue, false);
        }

        public TweenParms Prop(string propName, object endValue, bool isRelative)
        {
            props_.Add(new KeyValuePair<string, object>(propName, endValue));
            relatives_.Add(isRelative);
            return this;
        }

        public TweenParms Ease(EaseType easeType)
        {
            ease_ = easeType;
            return this;
        }

        public TweenParms Loops(int loops, LoopType loopType)
        {
            loops_ = loops;
            loopType_ = loopType;
            return this;
        }

        public TweenParms Delay(float delay)
        {
            delay_ = delay;
            return this;
        }

        public TweenParms OnComplete(TweenDelegate.TweenCallback function)
        {
            onComplete_ = function;
            return this;
        }
    }
}
