/*
 * Pulses the object's scale forever with HOTween, yoyoing between the scale read at Play time and
 * that scale times toScaleRatio, and kills the tween when the object is destroyed.
 */
using UnityEngine;
using Holoville.HOTween;

public class BJScaleLoop : MonoBehaviour
{
    public bool isStartPlay;
    public float time;
    public float toScaleRatio;

    Tweener tweener_;

    void Start()
    {
        if(isStartPlay)
        {
            Play();
        }
    }
    
    public void Play()
    {
        // The base is the current scale, so a Play call made mid-tween starts from the partly
        // scaled size.
        var curScale = transform.localScale;
		var to = curScale * toScaleRatio;
		tweener_ = HOTween.To(transform, time, new TweenParms().Prop("localScale", to).Loops(-1, LoopType.Yoyo));
        tweener_.Play();
    }

    void OnDestroy()
    {
        if(tweener_ != null)
        {
            HOTween.Kill(tweener_);
        }
    }
}
