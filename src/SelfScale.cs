/*
 * On Start, sets targetIcon to startScaleRate times its original scale, then runs a HOTween tween
 * of duration seconds that yoyos it toward scaleRate times the original for loopTimes loops with
 * the chosen ease.
 */
using UnityEngine;
using Holoville.HOTween;

public class SelfScale : MonoBehaviour {

	Vector3 originScale;
	public Transform targetIcon;

	public float startScaleRate;
	public float scaleRate;
	public int loopTimes;
	public float duration;
	public EaseType easeType;
	void  Start () {
		originScale = targetIcon.localScale;
		targetIcon.localScale = originScale*startScaleRate;
		TweenParms tween = new TweenParms();
		
		tween.Prop("localScale",originScale*scaleRate);
		tween.Loops(loopTimes, LoopType.Yoyo);
		tween.Ease(easeType);
		tween.OnComplete(OnEffectFinish);
		HOTween.To(targetIcon,duration,tween).Play();
	}
	

	private void OnEffectFinish()
	{
	}
}
