// Stand-in for the HOTween plug-in: the ease curves a tween can follow.
namespace Holoville.HOTween
{
    public enum EaseType
    {
        Linear,
        EaseInSine,
        EaseOutSine,
        EaseInOutSine,
        EaseInQuad,
        EaseOutQuad,
        EaseInOutQuad,
        EaseInBack,
        EaseOutBack,
        EaseOutBounce
    }
}
