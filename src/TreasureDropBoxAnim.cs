/*
 * Drops a reward box into place and reports when its reveal is done. The box is raised by
 * dropHeight and, after the delay, tweened back to its resting local position with the chosen
 * easing. Then its Animation plays, and after rewardShowTime the callback receives the item. With
 * a delay of 0.4, a drop of 0.5 and a show time of 1.0, the animation starts at 0.9 seconds and
 * the callback runs at 1.9.
 */
using UnityEngine;
using System.Collections;
using Holoville.HOTween;

public class TreasureDropBoxAnim : MonoBehaviour
{
    public float dropHeight;
    public float dropTime;
    public EaseType dropEaseType;
    public float rewardShowTime;

    public delegate void FinishDelegate(KnapsackItem item);

    public void PlayAnimation(float delayTime, KnapsackItem item, FinishDelegate callback)
    {
        StartCoroutine(PlayAnimationImpl(delayTime, item, callback));
    }

    private IEnumerator PlayAnimationImpl(float delayTime, KnapsackItem item, FinishDelegate callback)
    {
        // The resting position is captured before the box is lifted, because the tween moves back
        // to it.
        Vector3 targetPos = transform.localPosition;
        Vector3 localPos = transform.localPosition;
        localPos.y += dropHeight;
        transform.localPosition = localPos;
        HOTween.To(transform, dropTime, 
            new TweenParms().Prop("localPosition", targetPos).Delay(delayTime).Ease(dropEaseType)).Play();
        yield return new WaitForSeconds(delayTime + dropTime);

        GetComponent<Animation>().Play();
        yield return new WaitForSeconds(rewardShowTime);

        if (callback != null)
        {
            callback(item);
        }
    }
}
