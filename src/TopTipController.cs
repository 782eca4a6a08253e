/*
 * A banner tip that slides in, stays, slides back and then destroys itself. Create loads the panel
 * and hides the banner, and Start puts it on the top layer and runs the animation. When the
 * animation ends, the callback given to Create runs before End.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using Holoville.HOTween;


public class TopTipController : UIComponent {

	private const string GUI_PATH = "GUI/Message/TopTipPanel";

	public Transform labelTrans;
	public Transform targetTrans;
	public Transform destPointTrans;

	private Vector3 originPos_;
	private SystemDelegate.VoidDelegate callback_; 
	private Sequence action_;

	public static TopTipController Create(string content, SystemDelegate.VoidDelegate callback) {
		GameObject gui = (GameObject)Object.Instantiate(Resources.Load(GUI_PATH));
		TopTipController obj = gui.GetComponent<TopTipController>();
		obj.Init(content, callback);
		return obj;
	}
		
	public void Init(string content, SystemDelegate.VoidDelegate callback) {
		NGUIUtility.SetLabelText(content, labelTrans);
		callback_ = callback;
		NGUITools.SetActive(targetTrans.gameObject, false);
	}

	public override void Start() {
		UIManager.GetInstance().CreateTopLayer(transform);
		StartCoroutine(PlayAnimation());
	}

	public IEnumerator PlayAnimation() {
		// Yields once, so the coroutine resumes on a later frame before the banner appears.
		yield return 2;
		NGUITools.SetActive(targetTrans.gameObject, true);
		originPos_ = targetTrans.position;
		// Slides in for 1 second, holds for 5 and slides back for 1, about 7 seconds in all before
		// FinalCallback.
		Sequence playAction = new Sequence(new SequenceParms().OnComplete(FinalCallback));
		playAction.Append(HOTween.To(targetTrans, 1.0f, new TweenParms().Prop("position", destPointTrans.position)));
		playAction.AppendInterval(5.0f);
		playAction.Append(HOTween.To(targetTrans, 1.0f, new TweenParms().Prop("position", originPos_)));
		playAction.Play();
		action_ = playAction;
	}

	public override void End() {
		transform.parent = null;
		Destroy(gameObject);
		// Clearing action_ keeps OnDestroy from killing a sequence that has already completed;
		// Destroy itself takes effect later in the frame.
		action_ = null;
	}

	public void FinalCallback() {
		if(callback_ != null) {
			callback_();
		}
		End();
	}

	public void OnDestroy() {
		if(action_ != null) {
			action_.Kill();
			action_ = null;
		}
	}
}
