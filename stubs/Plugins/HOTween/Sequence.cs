// Stand-in for the HOTween plug-in: tweens and intervals run one after another; created paused.
using System.Collections.Generic;
using Holoville.HOTween.Core;

namespace Holoville.HOTween
{
    public class Sequence : ABSTweenComponent
    {
        readonly List<KeyValuePair<float, ABSTweenComponent>> items_ = new List<KeyValuePair<float, ABSTweenComponent>>();

        public Sequence() : this(new SequenceParms())
        {
        }

        public Sequence(SequenceParms parms)
        {
            onComplete_ = parms.onComplete_;
            isPaused_ = true;
            HOTween.Add(this);
        }

        public float Append(ABSTweenComponent twMember)
        {
            HOTween.Remove(twMember);
            items_.Add(new KeyValuePair<float, ABSTweenComponent>(duration_, twMember));
            duration_ += twMember.FullDuration;
            return duration_;
        }

        public float AppendInterval(float duration)
        {
            duration_ += duration;
            return duration_;
        }

        internal override bool Apply(float time)
        {
            foreach (KeyValuePair<float, ABSTweenComponent> item in items_)
            {
                if (time >= item.Key)
                {
                    item.Value.GoTo(time - item.Key);
                }
            }
            return true;
        }

        internal override int KillTarget(object target)
        {
            int count = 0;
            foreach (KeyValuePair<float, ABSTweenComponent> item in items_)
            {
                count += item.Value.KillTarget(target);
            }
            return count;
        }
    }
}
