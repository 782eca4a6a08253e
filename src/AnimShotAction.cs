/*
 * Sets the playback speed of every state in an Animation component to speedRate each time the shot
 * is played, after the base ShotAction play runs, using animObj or this object when it is unset.
 */
using UnityEngine;
using System.Collections;


/*
    这个动作和demon's Code里面的一样，可以改变动作速度
*/
public class AnimShotAction : ShotAction
{
    //判断那个物体放置动画，若为null就代表自生
    public  GameObject animObj;
    public  float speedRate = 1.0f;
    protected override void Play()
    {
        base.Play();
        if(animObj == null)
        {
            // The fallback is stored back into the field, so later plays reuse this object.
            animObj = gameObject;
        }
        Animation anim = animObj.animation;
        if (anim != null)
        {
            //使用枚举器遍历动画，进行做帧控制
            IEnumerator animStates = anim.GetEnumerator();


            while (animStates.MoveNext())
            {
                AnimationState animState = (AnimationState)animStates.Current;
                // A speedRate of 2 plays twice as fast, 0.5 at half speed.
                animState.speed = speedRate;
            }
        }
    }


}
