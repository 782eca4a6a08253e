using UnityEngine;

// Tap hint of a guide step: a hand at the point to tap, with the step's text. The step ends when
// the hand is tapped, or when the panel the player opened is pushed on the navigator.
public class GuideTouchController : UIComponent
{
	const string GUI_PATH = "GUI/Guide/GuideTouchPanel";
	public Transform handTrans;
	public Transform descLabelTrans;
	public Transform skipLabelTrans;
	private GuideItem item_;

	public static GuideTouchController Create(GuideItem item)
	{
		GameObject popController = (GameObject)Instantiate((GameObject)Resources.Load(GUI_PATH));
		GuideTouchController win = popController.GetComponent<GuideTouchController>();
		win.Init(item);
		return win;
	}

	public override void Start()
	{
		UIManager.GetInstance().CreateTopLayer(transform);

		// A step without its own point shows the hand at the place registered under its event id.
		if (item_.GetAPointX() == 0 && item_.GetAPointY() == 0 && NavigatorManager.GetInstance().HasPos(item_.GetEventId()))
		{
			Vector3 pos = NavigatorManager.GetInstance().GetPos(item_.GetEventId());
			pos.z = handTrans.position.z;
			handTrans.position = pos;
		}
		else
		{
			Vector3 pos = handTrans.localPosition;
			pos.x = item_.GetAPointX();
			pos.y = item_.GetAPointY();
			handTrans.localPosition = pos;
		}

		NGUIUtility.SetLabelText(item_.GetLocalDesc(), descLabelTrans);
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

	public void OnTouch()
	{
		GuideManager.GetInstance().EndAction();
	}

	public void OnSkipGuide()
	{
		GuideManager.GetInstance().SkipAllGuide();
	}
}
