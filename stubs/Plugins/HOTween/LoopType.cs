// Stand-in for the HOTween plug-in: how a looping tween starts each new loop.
namespace Holoville.HOTween
{
    public enum LoopType
    {
        Restart,
        Yoyo
    }
}
