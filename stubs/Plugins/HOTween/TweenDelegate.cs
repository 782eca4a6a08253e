// Stand-in for the HOTween plug-in: the callback types of tweens and sequences.
namespace Holoville.HOTween.Core
{
    public class TweenDelegate
    {
        public delegate void TweenCallback();
    }
}
