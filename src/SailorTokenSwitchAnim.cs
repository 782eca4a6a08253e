/*
 * Plays the token switch effect in three stages: the path light sweep on tokenLeftLight_, then the
 * mask move while the path light fades out, then a short white flash on lightWidget_. DoAnim
 * starts a run, Update moves the stages along each frame, and IsFinish reports false until the
 * flash coroutine ends the run.
 */
using UnityEngine;
using System.Collections;
using Holoville.HOTween;
using Holoville.HOTween.Core;

public class SailorTokenSwitchAnim : MonoBehaviour
{
    public UIWidget lightWidget_;
    public MapPathController tokenLeftLight_;
    public MaskMoveAnim maskMoveAnim_;

    public float delayLightTime_ = 0.1f;

    private bool isStartAnim_ = false;
    /// <summary>
    /// True from DoAnim until the path light stops, which keeps Update in the first stage.
    /// </summary>
    private bool isWaitTokenLeftLight_ = false;

    /// <summary>
    /// Counts runs, so a flash coroutine from an earlier run cannot end a later one.
    /// </summary>
    private int animId_ = 0;
    
    public void Start()
    {
        maskMoveAnim_.StopAnim();
        tokenLeftLight_.Unactive();
    }

    public void DoAnim()
    {
        // Restarting mid-run kills the running alpha and color tweens before the new sweep begins.
        if (isStartAnim_) {
            HOTween.Kill(tokenLeftLight_.cutoffWidget_);
            HOTween.Kill(lightWidget_);
        }

        isStartAnim_ = true;
        isWaitTokenLeftLight_ = true;
        animId_++;
        tokenLeftLight_.DoAnim();
        tokenLeftLight_.cutoffWidget_.alpha = 1;
    }

    public void Update()
    {
        if(!isStartAnim_) {
            return;
        }

        if (isWaitTokenLeftLight_) {
            if(!tokenLeftLight_.IsAnim()) {
                maskMoveAnim_.PlayAnimation();
                isWaitTokenLeftLight_ = false;
                tokenLeftLight_.cutoffWidget_.alpha = 1;
                HOTween.To(tokenLeftLight_.cutoffWidget_, delayLightTime_, new TweenParms().Prop("alpha", 0).Ease(EaseType.Linear)).Play();
            } else {
                return;
            }
        }
        if(maskMoveAnim_.IsFinish()) {
            StartCoroutine(DelayLightClose());
        }
    }

    public IEnumerator DelayLightClose()
    {
        int curAnimId = animId_;

        Color color = Color.white;
        color.a = 0;
        lightWidget_.color = color;

        Color lightColor = color; 
        lightColor.a = 1;
        Sequence playAction = new Sequence();
        // The flash splits delayLightTime_ in half: with 0.1, alpha rises to 1 over 0.05 s and
        // falls back over 0.05 s.
        playAction.Append(HOTween.To(lightWidget_, delayLightTime_ / 2, new TweenParms().Prop("color", lightColor)));
        playAction.Append(HOTween.To(lightWidget_, delayLightTime_ / 2, new TweenParms().Prop("color", color)));
        playAction.Play();

        yield return new WaitForSeconds(delayLightTime_);

        // Only the newest run's coroutine clears the flag. If DoAnim ran during the wait, the ids
        // differ and the new run keeps going.
        if (curAnimId == animId_) { 
            isStartAnim_ = false;
        }
    }

    public bool IsFinish()
    {
        return !isStartAnim_;
    }
}
