// Stand-in for the HOTween plug-in: the base of Tweener and Sequence, a timeline of loops after a delay.
using System;
using UnityEngine;

namespace Holoville.HOTween.Core
{
    public abstract class ABSTweenComponent
    {
        internal float duration_;
        internal float delay_;
        internal int loops_ = 1;
        internal LoopType loopType_ = LoopType.Restart;
        internal TweenDelegate.TweenCallback onComplete_;
        internal float elapsed_;
        internal bool isPaused_;
        internal bool isComplete_;
        internal bool killed_;

        public void Play()
        {
            isPaused_ = false;
        }

        public void Pause()
        {
            isPaused_ = true;
        }

        public void Kill()
        {
            killed_ = true;
            HOTween.Remove(this);
        }

        internal float FullDuration
        {
            get { return loops_ < 0 ? float.PositiveInfinity : delay_ + loops_ * duration_; }
        }

        // Moves the timeline to that time from the start (delay included); true once complete or killed.
        internal bool GoTo(float time)
        {
            if (killed_ || isComplete_)
            {
                return true;
            }
            elapsed_ = Math.Min(time, FullDuration);
            if (elapsed_ < delay_)
            {
                return false;
            }
            bool complete = elapsed_ >= FullDuration;
            float t = elapsed_ - delay_;
            int loop;
            float inLoop;
            if (complete || duration_ <= 0f)
            {
                loop = Math.Max(loops_ - 1, 0);
                inLoop = duration_;
            }
            else
            {
                loop = (int)(t / duration_);
                inLoop = t - loop * duration_;
            }
            if (loopType_ == LoopType.Yoyo && loop % 2 == 1)
            {
                inLoop = duration_ - inLoop;
            }
            if (!Apply(inLoop))
            {
                killed_ = true;
                return true;
            }
            if (complete)
            {
                isComplete_ = true;
                if (onComplete_ != null)
                {
                    try
                    {
                        onComplete_();
                    }
                    catch (Exception ex)
                    {
                        Debug.LogException(ex);
                    }
                }
            }
            return complete;
        }

        // Sets the targets as they are at that time of one loop; false when the target is gone.
        internal abstract bool Apply(float time);

        // Kills the tweens of that target held here; returns how many.
        internal abstract int KillTarget(object target);
    }
}
