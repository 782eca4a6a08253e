// Stand-in for the HOTween plug-in: a tween of the named fields or properties of one target.
using System.Collections.Generic;
using Holoville.HOTween.Core;
using Holoville.HOTween.Plugins;

namespace Holoville.HOTween
{
    public class Tweener : ABSTweenComponent
    {
        readonly object target_;
        readonly List<PlugValue> plugs_ = new List<PlugValue>();
        readonly EaseType ease_;
        readonly bool isFrom_;
        bool started_;

        internal Tweener(object target, float duration, TweenParms parms, bool isFrom)
        {
            target_ = target;
            duration_ = duration;
            ease_ = parms.ease_;
            loops_ = parms.loops_;
            loopType_ = parms.loopType_;
            delay_ = parms.delay_;
            onComplete_ = parms.onComplete_;
            isFrom_ = isFrom;
            if (IsGone())
            {
                return;
            }
            for (int i = 0; i < parms.props_.Count; i++)
            {
                PlugValue plug = PlugValue.Create(target, parms.props_[i].Key, parms.props_[i].Value, parms.relatives_[i]);
                if (plug != null)
                {
                    plugs_.Add(plug);
                }
            }
            if (isFrom)
            {
                Startup();
            }
        }

        bool IsGone()
        {
            return target_ == null || (target_ is UnityEngine.Object o && o == null);
        }

        void Startup()
        {
            started_ = true;
            foreach (PlugValue plug in plugs_)
            {
                plug.Startup(isFrom_);
            }
        }

        internal override bool Apply(float time)
        {
            if (IsGone())
            {
                return false;
            }
            if (!started_)
            {
                Startup();
            }
            float factor = Easing.Evaluate(ease_, time, duration_);
            foreach (PlugValue plug in plugs_)
            {
                plug.Apply(factor);
            }
            return true;
        }

        internal override int KillTarget(object target)
        {
            if (killed_ || !ReferenceEquals(target_, target))
            {
                return 0;
            }
            killed_ = true;
            return 1;
        }
    }
}
