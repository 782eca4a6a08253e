/*
 * Plays either a forward clip or a reverse clip on an assigned Animation and remembers which
 * direction ran last. PlayAnimation returns the chosen clip's length, so callers can wait that
 * long. Because isRevert_ starts false, isStartPlay plays the forward clip in Start.
 */
using UnityEngine;

public class BJPlayU3dAnim : MonoBehaviour
{
    public Animation anim = null;
    public AnimationClip revertClip;
    public AnimationClip clip;
    public bool isLoop = false;
    public bool isStartPlay = false;
    bool isRevert_ = false;

    public float speed = 1.0f;

    void Start()
    {
        if (isStartPlay)
        {
            PlayAnimationImpl(isRevert_);
        }
    }

    public bool IsFinish()
    {
        return (!anim.IsPlaying(anim.clip.name));
    }

    public bool IsRevert()
    {
        return isRevert_;
    }

    public float PlayAnimation(bool isRevert)
    {
        // The same direction twice does nothing and returns 0; an initial PlayAnimation(false)
        // therefore plays nothing.
        if (isRevert_ == isRevert)
        {
            return 0;
        }
        return PlayAnimationImpl(isRevert);
    }

    public float PlayAnimationImpl(bool isRevert)
    {
        AnimationClip actualClip = isRevert ? revertClip : clip;

        AnimationState state = anim[actualClip.name];

        anim[actualClip.name].speed = speed;

        if (isLoop)
        {
            // Looping is applied only when isLoop is set; otherwise the clip keeps whatever wrap
            // mode it already has.
            anim[actualClip.name].wrapMode = WrapMode.Loop;
        }
        anim.Play(actualClip.name);

        isRevert_ = isRevert;
        Debug.Log(isRevert + " Play anim " + this.gameObject.name);

        // This is the clip length in seconds, not scaled by speed.
        return state.length;
    }
}
