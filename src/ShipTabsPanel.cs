/*
 * Tab panel for the ship screens. It forwards left and right presses to the selected tab's
 * controller, draws a row of dots for the current ship, and blocks the logo tab while the player
 * is in a society.
 */
using UnityEngine;

public class ShipTabsPanel : UITabsComponent {

	private const string POINT_SELECT_FORMAT = "[{0}].[-]";
	public UIShipArea shipArea; 
	public UIWidget[] maskWidgets;
	public Color curShipSelectColor;
	public UILabel curShipPointLabel;
	public int logoTabIndex;

	public void ActiveMasks(bool isEnable){
		foreach(UIWidget widget in maskWidgets){
			widget.gameObject.SetActive(isEnable);
		}
	}
	
	public void OnRight(GameObject go){
		if(selectTab_ != null){
			// With RequireReceiver, Unity logs an error if the controller has no OnNext method.
			selectTab_.controller.gameObject.SendMessage("OnNext", go, SendMessageOptions.RequireReceiver);
		}
	}
	
	public void OnLeft(GameObject go){
		if(selectTab_ != null){
			selectTab_.controller.gameObject.SendMessage("OnPre", go, SendMessageOptions.RequireReceiver);
		}
	}

	
	public void SetCurShipPoint(int curIndex, int total){
		string text = string.Empty;
		for(int i = 0; i < total; i ++){
			if (curIndex == i){
				// Example: curIndex 1 and total 3 give ".", then the selected dot wrapped in an
				// NGUI color tag, then "." again. An index outside 0 to total-1 leaves all the
				// dots plain.
				text += string.Format(POINT_SELECT_FORMAT, NGUITools.EncodeColor(curShipSelectColor));
			}else{
				text += ".";
			}
		}
		curShipPointLabel.text = text;
	}
	
	protected override bool OnSwitchTab (UITabItem nextTab)
	{
		if(nextTab == tabs[logoTabIndex] && SocietyManager.GetInstance().IsJoinSociety()){
			 WeakTipController.Create(LanguageManager.GetInstance().GetText("suit_have_society_no_enter"));
			 return false;
		}
		return true;
	}
}
