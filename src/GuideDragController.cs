/*
 * Shows a drag hint for a guide item. Create loads the panel and stores the item. Start then
 * places both hands and the target marker from the item's A and B points and loops a tween that
 * slides the second hand from A to B. The skip button ends every guide at once, and End detaches
 * and destroys the panel.
 */
using UnityEngine;
using Holoville.HOTween;
using Holoville.HOTween.Plugins.Core;

public class GuideDragController : UIComponent
{
	const string	GUI_PATH = "GUI/Guide/GuideDragPanel";
	public Transform	handATrans;
	public Transform	handBTrans;
	public Transform	bPointTrans;
	public Transform	skipLabelTrans;
	private GuideItem	item_;

	public static GuideDragController Create(GuideItem item)
	{
		GameObject popController = (GameObject)Instantiate((GameObject)Resources.Load(GUI_PATH));
		GuideDragController win = popController.GetComponent<GuideDragController>();
		win.Init(item);
		return win;
	}

	public override void Start()
	{
		UIManager.GetInstance().CreateTopLayer(transform);
		Vector3 AV = handATrans.localPosition;
		AV.x = item_.GetAPointX();
		AV.y = item_.GetAPointY();
		handATrans.localPosition = AV;

		// Both hands start at point A. Only handB is tweened, so handA stays at A.
		Vector3 TV = handBTrans.localPosition;
		TV.x = item_.GetAPointX();
		TV.y = item_.GetAPointY();
		handBTrans.localPosition = TV;

		Vector3 BV = bPointTrans.localPosition;
		BV.x = item_.GetBPointX();
		BV.y = item_.GetBPointY();
		bPointTrans.localPosition = BV;

		// Uses bPointTrans.position, the world position after the local assignment above, so point
		// B must be placed first. Loops of -1 repeat forever, and Restart jumps back to A each
		// time.
		HOTween.To(handBTrans, 2.5f, 
	           new TweenParms()
	           .Prop("position", bPointTrans.position)
	           .Ease(EaseType.Linear)
	           .Loops(-1,LoopType.Restart)).Play();

		NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_label_skip_guide"), skipLabelTrans);

	}

	public void Init(GuideItem item)
	{
		item_ = item;
	}

	public override void End()
	{
		transform.parent = null;
		Destroy(gameObject);
	}

	/// <summary>
	/// Skips the whole guide sequence through GuideManager, then removes this panel.
	/// </summary>
	public void OnSkipGuide()
	{
		GuideManager.GetInstance().SkipAllGuide();
		End();
	}
}
