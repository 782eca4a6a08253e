/*
 * Adds a pulsing scale on targetIcon to the number animation. Play restarts a yoyo scale tween
 * timed to span changeTime, and OnEndPlaying kills the tween and restores the scale captured in
 * Start or set by SetOriginScale.
 */
using UnityEngine;
using Holoville.HOTween;

public class CurrencyAnimEffect : NumberAnimEffect
{
	public Transform targetIcon;
	public float startScaleRate;//初始缩放比例
	public float scaleRate;
	public int loopTimes;

	private Vector3 originScale;
	private bool isInit;

	public void Start()
	{
		if(!isInit)
		{
			originScale = targetIcon.localScale;
			isInit = true;
		}
	}

	public override void Play(int startNum, int add) 
	{
		base.Play(startNum, add);

		// Killing the running tween first keeps a new pulse from stacking on an unfinished one.
		HOTween.Kill(targetIcon);
		targetIcon.localScale = originScale * startScaleRate;

		TweenParms tp = new TweenParms();
		tp.Prop("localScale", originScale * scaleRate);
		tp.Loops(loopTimes * 2, LoopType.Yoyo);
		tp.Ease(EaseType.EaseInQuad);

		// Each yoyo half lasts changeTime / loopTimes / 2, so all loopTimes*2 halves fill
		// changeTime; for example, 1.2s with 3 loops gives 0.2s per half.
		float dt = changeTime / loopTimes / 2;
		HOTween.To(targetIcon, dt, tp).Play();
	}

	public void SetOriginScale(Vector3 scale)
	{
		originScale = scale;
		isInit = true;
	}

	protected override void OnEndPlaying()
	{
		base.OnEndPlaying();
		HOTween.Kill(targetIcon);
		targetIcon.localScale = originScale;
	}
}
