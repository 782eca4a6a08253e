/*
 * Plays the synthesis effect as a chain of states. The left inner ring spins up, then the left
 * light fades in. A mask animation runs while the right ring spins up, then the right light fades
 * in. Finally both lights fade and both rings spin down. Tween callbacks, coroutines and the
 * Update poll of maskMoveAnim each move the chain forward through SetState. The shared animState_
 * acts as a guard, so stale coroutines stop once the state returns to finish.
 */
using System.Collections;
using UnityEngine;
using Holoville.HOTween;
using Holoville.HOTween.Core;

public class CrystalSyntheticAnim : MonoBehaviour
{
	public enum AnimState
	{
		leftBack = 0,
		leftLight,
		maskMove,
		rightLight,
		disappear,
		finish,
		nullState,
	}
	
	private const int LEFT_INDEX = 0;
	private const int RIGHT_INDEX = 1;
	
	public AnimationCurve curve;
	public Transform leftInnerTrans;
	public Transform rightInnerTrans;
	public float speedUpTime;
	public float lightingTime;
	public UIPanel leftLight;
	public UIPanel rightLight;
	public MaskMoveAnim maskMoveAnim;
	public BJPrefabGenerator leftHoloGenerator;
	public BJPrefabGenerator rightHoloGenerator;
	
	[HideInInspector]
	public AnimState animState_; 
	/// <summary>
	/// Holds the degrees subtracted from each ring's z angle per Update, indexed by LEFT_INDEX and
	/// RIGHT_INDEX.
	/// </summary>
	private float[] rotateSpeed_ = new float[2];
	
	public void Start()
	{
		// Starting in finish makes IsAnim false, so nothing spins until PlayAnimation.
		animState_ = AnimState.finish;
	}
	
	public void ResetAnim()
	{
		rotateSpeed_[0] = 0;
		rotateSpeed_[1] = 0;
		leftLight.alpha = 0;
		rightLight.alpha = 0;
		animState_ = AnimState.finish;
		maskMoveAnim.StopAnim();
		leftHoloGenerator.isTriggle_ = false;
		leftHoloGenerator.Reset();
		rightHoloGenerator.isTriggle_ = false;
		rightHoloGenerator.Reset();
	}
	
	public void PlayAnimation()
	{
		// ResetAnim leaves the state at finish, so the equality guard in SetState cannot swallow
		// the leftBack request, and coroutines from an earlier run see IsAnim false only if they
		// check before the new run starts.
		ResetAnim();
		SetState(AnimState.leftBack);
	}
	
	public bool IsAnim()
	{
		return animState_ != AnimState.finish;
	}
	
	public void Update()
	{
		if (IsAnim())
		{
			RotateSpeed();
		}
		
		// Only maskMove is polled here; every other transition comes from a coroutine or tween
		// callback.
		switch(animState_)
		{
		case AnimState.maskMove:
			if (maskMoveAnim.IsFinish())
			{
				SetState(AnimState.rightLight);
			}
			break;
		}
	}
	
	/// <summary>
	/// Samples the curve at the elapsed seconds, from 0 up to speedUpTime. The last sampled speed
	/// stays in place afterwards, so the ring keeps spinning at that rate.
	/// </summary>
	private IEnumerator SpeedUp(int speedIndex, AnimState finishState)
	{
		float currentTime = 0;
		float startTime = Time.time;
		// The first yield waits one frame, so SetState has already stored the new state before the
		// IsAnim check runs.
		yield return 1;
		while (currentTime < speedUpTime && IsAnim())
		{
			currentTime = Time.time - startTime;
			rotateSpeed_[speedIndex] = curve.Evaluate(currentTime);
			yield return 1;
		}
		if (IsAnim() && finishState != AnimState.nullState)
		{
			SetState(finishState);
		}
	}
	
	/// <summary>
	/// Plays the same curve backwards from speedUpTime to 0, then forces the speed to exactly 0.
	/// Elapsed time can overshoot, so the last sample may not be 0.
	/// </summary>
	private IEnumerator SpeedUpRevert(int speedIndex, AnimState finishState)
	{
		float currentTime = speedUpTime;
		float startTime = Time.time;
		yield return 1;
		while (currentTime > 0 && IsAnim())
		{
			currentTime = speedUpTime - (Time.time - startTime);
			rotateSpeed_[speedIndex] = curve.Evaluate(currentTime);
			yield return 1;
		}
		rotateSpeed_[speedIndex] = 0;
		if (IsAnim() && finishState != AnimState.nullState)
		{
			SetState(finishState);
		}
	}
	
	private void RotateSpeed()
	{
		Vector3 rotation = leftInnerTrans.localEulerAngles;
		// The speed is applied once per Update without Time.deltaTime, so it is degrees per frame.
		rotation.z -= rotateSpeed_[LEFT_INDEX];
		leftInnerTrans.localEulerAngles = rotation;
		
		rotation = rightInnerTrans.localEulerAngles;
		rotation.z -= rotateSpeed_[RIGHT_INDEX];
		rightInnerTrans.localEulerAngles = rotation;
	}
	
	public void SetState(AnimState animState)
	{
		// Repeating the current state does nothing, which keeps a second tween or coroutine from
		// starting.
		if (animState == animState_)
		{
			return;
		}
		switch(animState)
		{
		case AnimState.leftBack:
			Debug.Log("new state is " + animState);
			StartCoroutine(SpeedUp(LEFT_INDEX, AnimState.leftLight));
			break;
		case AnimState.leftLight:
			leftLight.alpha = 0;
			leftHoloGenerator.isTriggle_ = true;
			HOTween.To(leftLight, lightingTime, new TweenParms().Prop("alpha", 1)
				.OnComplete(new TweenDelegate.TweenCallback(LeftLightFinish))).Play();
			break;
		case AnimState.maskMove:
			StartCoroutine(SpeedUp(RIGHT_INDEX, AnimState.nullState));
			maskMoveAnim.PlayAnimation();
			break;
		case AnimState.rightLight:
			rightLight.alpha = 0;
			rightHoloGenerator.isTriggle_ = true;
			HOTween.To(rightLight, lightingTime, new TweenParms().Prop("alpha", 1)
				.OnComplete(new TweenDelegate.TweenCallback(RightLightFinish))).Play();
			break;
		case AnimState.disappear:
			HOTween.To(leftLight, lightingTime, new TweenParms().Prop("alpha", 0)).Play();
			HOTween.To(rightLight, lightingTime, new TweenParms().Prop("alpha", 0)).Play();
			StartCoroutine(SpeedUpRevert(RIGHT_INDEX, AnimState.nullState));
			StartCoroutine(SpeedUpRevert(LEFT_INDEX, AnimState.nullState));
			StartCoroutine(FinishImpl());
			break;
		}
		// The state is stored after the switch. That is also how finish and nullState are recorded
		// without side effects.
		animState_ = animState;
	}
	
	private IEnumerator FinishImpl()
	{
		yield return new WaitForSeconds(lightingTime);
		// If PlayAnimation restarted the chain during the wait, the state is no longer disappear
		// and the reset is skipped.
		if (animState_ == AnimState.disappear)
		{
			ResetAnim();
			// ResetAnim already set finish, so this call returns at the equality guard.
			SetState(AnimState.finish);
		}
	}
	
	public void LeftLightFinish()
	{
		SetState(AnimState.maskMove);
	}
	
	public void RightLightFinish()
	{
		SetState(AnimState.disappear);
	}
}
