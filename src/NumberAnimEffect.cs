/*
 * Counts a label from a start value to start plus add over changeTime seconds, advancing once per
 * frame in Update. Finish writes the exact end value and then calls the OnEndPlaying hook for
 * subclasses. A changeTime of zero or less finishes at once.
 */
using UnityEngine;

public class NumberAnimEffect : MonoBehaviour
{
	public float changeTime = 1.0f;
	public UILabel targetLabel;
	public string prefix = string.Empty;

	private int startNum_;
	private int addNum_;
	private float passTime_;
	private bool isPlaying_;

	public virtual void Play(int startNum, int add)
	{
		startNum_ = startNum;
		addNum_ = add;
		passTime_ = 0;
		isPlaying_ = true;
		SetNum(startNum_);

		if (changeTime <= 0)
		{
			Finish();
		}
	}

	public void Update()
	{
		if (!isPlaying_)
		{
			return;
		}

		passTime_ += Time.deltaTime;
		if (passTime_ >= changeTime)
		{
			Finish();
			return;
		}

		// This is a truncated linear step. With start 100, add 50 and changeTime 1, the label
		// shows 125 at 0.5 s.
		SetNum(startNum_ + (int)(addNum_ * passTime_ / changeTime));
	}

	private void Finish()
	{
		isPlaying_ = false;
		SetNum(startNum_ + addNum_);
		OnEndPlaying();
	}

	private void SetNum(int num)
	{
		if (targetLabel != null)
		{
			targetLabel.text = prefix + num;
		}
	}

	protected virtual void OnEndPlaying()
	{
	}
}
