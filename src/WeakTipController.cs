/*
 * Shows a short tip that fades in, stays, then rises 90 units while fading out, and destroys
 * itself. Create loads the prefab, and Init sets the text and hides the fade widgets. Start moves
 * the tip to the top layer and runs PlayAnimation, which starts the callback and fade-out
 * coroutines alongside the rise. End detaches and destroys the tip, and OnDestroy kills a rise
 * still running.
 */
using UnityEngine;
using System.Collections;
using Holoville.HOTween;

public class WeakTipController : UIComponent
{
	private const string GUI_PATH = "GUI/Global/WeakTipPanel";

	public Transform descTrans;
	public UIWidget[] fadeWidgets;

	public float stayTime = 1.2f;
	public float raiseUpTime = 1.0f;
	public float fadeTime = 0.3f;
	public float callbackTime = 0.5f;

	private SystemDelegate.GoDelegate callback_;
	private Sequence action_;

	public static WeakTipController Create(string desc)
	{
		return Create(desc, null);
	}

	public static WeakTipController Create(string desc, SystemDelegate.GoDelegate callback)
	{
		GameObject obj = (GameObject)Instantiate(Resources.Load(GUI_PATH));
		WeakTipController controller = obj.GetComponent<WeakTipController>();
		controller.Init(desc, callback);
		return controller;
	}

	public void Init(string desc, SystemDelegate.GoDelegate callback)
	{
		callback_ = callback;
		NGUIUtility.SetLabelText(desc, descTrans);

		// shown by the fade in PlayAnimation
		foreach (UIWidget widget in fadeWidgets)
		{
			Color color = widget.color;
			color.a = 0;
			widget.color = color;
		}
	}

	public override void Start()
	{
		transform.localEulerAngles = NGUIUtility.GetRefineVec(transform.localEulerAngles, Vector3Flag.x, 0);
		UIManager.GetInstance().CreateTopLayer(transform);
		if (isUseFinalDepth_)
		{
			transform.localPosition = NGUIUtility.GetRefineVec(transform.localPosition, Vector3Flag.z, finalDepth_);
		}
		StartCoroutine(PlayAnimation());
	}

	public IEnumerator PlayAnimation()
	{
		yield return null;

		FadeAllWidgets(1);
		yield return new WaitForSeconds(stayTime);

		// the next queued tip may start while this one rises away
		StartCoroutine(RunCallback());
		// With the defaults and counting from the fade-in, the rise starts at 1.2 s and the
		// callback runs at 1.7 s. The fade-out runs from 1.9 s to 2.2 s, ending with the rise.
		StartCoroutine(FadeOutCallback());

		Vector3 originPos = transform.localPosition;
		Sequence playAction = new Sequence(new SequenceParms().OnComplete(End));
		playAction.Append(HOTween.To(transform, raiseUpTime, new TweenParms().Prop("localPosition", new Vector3(originPos.x, originPos.y + 90f, originPos.z))));
		playAction.Play();
		action_ = playAction;
	}

	public IEnumerator FadeOutCallback()
	{
		yield return new WaitForSeconds(raiseUpTime - fadeTime);
		FadeAllWidgets(0);
	}

	public IEnumerator RunCallback()
	{
		yield return new WaitForSeconds(callbackTime);
		if (callback_ != null)
		{
			// The callback always gets null.
			callback_(null);
		}
	}

	private void FadeAllWidgets(int val)
	{
		for (int i = 0; i < fadeWidgets.Length; i++)
		{
			Color color = fadeWidgets[i].color;
			color.a = val;
			HOTween.To(fadeWidgets[i], fadeTime, new TweenParms().Prop("color", color).Ease(EaseType.Linear)).Play();
		}
	}

	public override void End()
	{
		// Detached at once, since Destroy only takes effect at the end of the frame.
		transform.parent = null;
		Destroy(gameObject);
		// Cleared before OnDestroy runs, so only a tip destroyed another way kills its sequence.
		action_ = null;
	}

	public void OnDestroy()
	{
		if (action_ != null)
		{
			action_.Kill();
			action_ = null;
		}
	}
}
