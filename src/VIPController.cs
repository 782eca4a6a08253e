/*
 * Runs the VIP panel. Init writes the title, the current VIP level and the progress toward the
 * next level. One frame later one list item is built per VIP level and the list scrolls to the
 * player's level. A frame after that the anchor animation starts. Closing uses the mask only when
 * more than two UI panels are open.
 */
using UnityEngine;
using Holoville.HOTween;

public class VIPController : UIRootComponent
{
	public Transform titleTrans;
	public Transform closeButtonTrans;
	public Transform vipLabelTrans;
	public Transform vipProgressLabelTrans;
	public UISlider vipProgress;
	public UIGrid uiGrid;
	
	private int currentSloatIndex_ = 0;
	private int rewardVipLevel_ = 0;
	
	private static string GUI_PATH = "GUI/User/VIPPanel";
	private static int MAX_SLOT = 6;
	
	private static string VIP_LABEL_FORMAT = "LV.{0}";
	
	public static VIPController Create()
	{		
		GameObject parent = Object.Instantiate(Resources.Load(GUI_PATH)) as GameObject;
		VIPController controller = parent.GetComponent<VIPController>();
		controller.Init();
		return controller;
	}
	
	private void Init()
	{
		NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_vip_title"),titleTrans);
		NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_button_close"),closeButtonTrans);
		
		NGUIUtility.SetLabelText(string.Format(VIP_LABEL_FORMAT,PlayerInfo.GetInstance().GetVipLevel()),vipLabelTrans);
		
		if (PlayerInfo.GetInstance().GetVipEndExp() <= 0)
		{
			// A non-positive end exp means no next level, so the label shows the score over "Max".
			NGUIUtility.SetLabelText(PlayerInfo.GetInstance().GetVipScore()+"/Max",vipProgressLabelTrans);
		}
		else
		{
			NGUIUtility.SetLabelText(PlayerInfo.GetInstance().GetVipScore()+"/"+PlayerInfo.GetInstance().GetVipEndExp(),vipProgressLabelTrans);
		}
		// Progress is measured within the current level's range. With start 100, end 300 and score
		// 200: (200-100)/(300-100) = 0.5. The end exp is checked first, so the top level shows 0
		// instead of dividing by its range.
		vipProgress.sliderValue = PlayerInfo.GetInstance().GetVipEndExp() <= 0 ? 0 : 1.0f*(PlayerInfo.GetInstance().GetVipScore()-PlayerInfo.GetInstance().GetVipStartExp())/(PlayerInfo.GetInstance().GetVipEndExp()-PlayerInfo.GetInstance().GetVipStartExp());
		
		ResetShineAnchor();
	}
	
	public override void NextFrame()
	{
		RefreshVIPDetailUI();
		
		MoveToCurrentVIP();
	}
	
	public override void NextSecFrame()
	{
		PlayAnchorAction();
	}
			
	private void RefreshVIPDetailUI()
	{		
		// VIP levels run from 1 to the max level inclusive, one list item each; the grid is
		// repositioned only after all of them exist.
		for (int i = 1; i <= PlayerManager.GetInstance().GetMaxVipLevel(); i++)
		{
			VIPListItemController.Create(i,PlayerManager.GetInstance().GetVipItemConfigs(i),uiGrid.gameObject);
		}
		
		uiGrid.Reposition();
	}
	
	private void MoveToCurrentVIP()
    {		
		// Level 0 keeps the start position. Otherwise the list shifts left by one page per level
		// above 1: with a page width of 400 and level 3 the offset is 800, tweened over 0.5
		// seconds.
		if(PlayerInfo.GetInstance().GetVipLevel() > 0)
		{
	        int moveOffSetX = pageItemWidth*(PlayerInfo.GetInstance().GetVipLevel()-1);
	        HOTween.To(dragPanel,0.5f,new TweenParms().Prop("Move",new Vector3(-moveOffSetX, 0, 0))).Play();
		}
    }	
	
	public void OnClose(GameObject target)
	{
		if( UIManager.GetInstance().GetUICount() > 2)
		{
			EndWithMask();
		}
		else
		{
			End();
		}
	}
	
	public void OnCharge(GameObject target)
	{
		ShopController.Create();
        EndWithMask();
	}
}
