/*
 * Slides a button bar by hideOffsetX and back, fading its labels and background in each time.
 * isAtSource keeps the two directions alternating, and isFinish_ reports when the slide tween
 * ends.
 */
using UnityEngine;
using System.Collections;
using Holoville.HOTween;

public class PropBarAnimation : MonoBehaviour
{
	public UILabel[] btnLabels;
	public UISprite btnbackground;
	

	public float hideOffsetX;
	public float outTime;
	public float alphaOutTime;
	public EaseType easeType;

    


	public bool isAtSource = true;

	private bool isFinish_ = true;

	public IEnumerator PlayAnimation()
	{
		if( isAtSource )
		{
			yield return StartCoroutine(PlayAnimImpl(hideOffsetX));
			
			// isAtSource flips as soon as the tweens start, before the slide ends; use IsFinish to
			// wait for the motion to finish.
			isAtSource = false;
		}
		
	}
	
	public void Finish()
	{
		isFinish_ = true;
	}
	
	public bool IsFinish()
	{
		return isFinish_;
	}
	
	private IEnumerator PlayAnimImpl(float offsetX)
	{
        isFinish_ = false;

		Vector3 originPos = transform.localPosition;
		originPos = new Vector3(originPos.x + offsetX, originPos.y ,originPos.z);
		
		foreach(UILabel btnLabel in btnLabels)
		{
			btnLabel.alpha = 0;


        }

		if(btnbackground != null)
		{
			btnbackground.alpha = 0;
		}
		
		

		
		// Yielding a plain value waits one frame, so the zeroed alpha takes effect before the
		// fade-in tweens start.
		yield return 2;

		

		foreach(UILabel btnLabel in btnLabels)
		{
			Color col = btnLabel.color;
            col.a = 1;
            HOTween.To(btnLabel, alphaOutTime, new TweenParms().Prop("color", col)).Play();
        }
		

		if(btnbackground != null)
		{
			// The background fades to opaque white, replacing any tint it had.
			HOTween.To(btnbackground, alphaOutTime, new TweenParms().Prop("color", new Color(1,1,1,1))).Play();
		}
		
		
		Sequence playAction = new Sequence(new SequenceParms().OnComplete(Finish));
		playAction.Append(HOTween.To(transform, outTime, new TweenParms().Prop("localPosition",originPos).Ease(easeType)));
        playAction.Play();
    }

	public IEnumerator PlayRevertAnimation()
	{
		if( !isAtSource )
		{
			yield return StartCoroutine(PlayAnimImpl(-hideOffsetX));
			
			isAtSource = true;
		}
	}

}
