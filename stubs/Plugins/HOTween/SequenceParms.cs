// Stand-in for the HOTween plug-in: the settings of a sequence (its completion callback).
using Holoville.HOTween.Core;

namespace Holoville.HOTween
{
    public class SequenceParms
    {
        internal TweenDelegate.TweenCallback onComplete_;

        public SequenceParms OnComplete(TweenDelegate.TweenCallback function)
        {
            onComplete_ = function;
            return this;
        }
    }
}
