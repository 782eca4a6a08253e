/*
 * Guide step that loads its panel from Resources, waits, then tells GuideManager that the current
 * action has ended. Create sets the item through Init before PostStart starts the wait, which
 * reads that item.
 */
using UnityEngine;
using System.Collections;

public class GuideDelayController : UIComponent 
{
	private static string GUI_PATH = "GUI/Guide/GuideDelayPanel";
	private GuideItem item_;
	
	public static GuideDelayController Create(GuideItem item)
	{
		GameObject panel = (GameObject)GameObject.Instantiate(Resources.Load(GUI_PATH));
		GuideDelayController win = panel.GetComponent<GuideDelayController>();
		win.Init(item);
		return win;
	}

	public override void PostStart()
	{
		StartCoroutine(StepCoroutine());
	}

	public IEnumerator StepCoroutine()
	{
		// The item's event id serves as the wait in seconds; for example, 3 waits three seconds.
		yield return new WaitForSeconds(item_.GetEventId());
		StepCallback();
	}
	
	public void StepCallback()
	{
		GuideManager.GetInstance().EndAction();
	}
	
	public void Init(GuideItem item)
	{
		item_ = item;
	}
}
