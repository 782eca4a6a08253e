/*
 * Runs the VIP gift panel, one reward row per VIP level. The rows are built the frame after
 * opening, and the player's VIP level is recorded then. From that point Update rebuilds every row
 * when that level rises, so newly reached gifts become claimable without reopening the panel.
 */
using UnityEngine;
using System.Collections.Generic;

public class VIPRewardController : UIRootComponent
{
	public Transform titleTrans;
	public UIGrid uiGrid;
	public Transform closeTrans;
	
	private static string GUI_PATH = "GUI/User/VIPRewardPanel";

	private int vipLevel_ = 0;
	private VIPRewardListItemController currentItem_;
	private List<VIPRewardListItemController> rewardItems_ = new List<VIPRewardListItemController>();
	private int lastVipLevel_ = -1;
	/// <summary>
	/// Stays false until NextFrame has built the grid, so Update never rebuilds before the first
	/// build.
	/// </summary>
	private bool isUpdate_ = false;
	
	public static VIPRewardController Create()
	{		
		GameObject parent = Object.Instantiate(Resources.Load(GUI_PATH)) as GameObject;
		VIPRewardController controller = parent.GetComponent<VIPRewardController>();
		controller.Init();
		return controller;
	}
	
	private void Init()
	{
		NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("basic_panel_vip_gift_title"),titleTrans);
		NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_button_close"),closeTrans);
	}
	
	public override void NextFrame()
	{
		base.NextFrame();
		RefreshGrid();
		lastVipLevel_ = PlayerInfo.GetInstance().GetVipLevel();
		isUpdate_ = true;
	}
	
	void Update()
	{
		if(isUpdate_)
		{
			// Only a rise rebuilds; a lower or equal level leaves the rows as they are.
			if(lastVipLevel_ < PlayerInfo.GetInstance().GetVipLevel())
			{
				RefreshGrid();
				lastVipLevel_ = PlayerInfo.GetInstance().GetVipLevel();
			}
		}
	}
	
	private void RefreshGrid()
	{
		// Old rows are ended before new ones are made, so a rebuild replaces the list instead of
		// adding to it.
		foreach(VIPRewardListItemController con in rewardItems_)
		{
			con.End();
		}
		rewardItems_.Clear();
		
		int maxLevel = PlayerManager.GetInstance().GetMaxVipLevel();
	
    	for (int i = 1; i <= maxLevel; i++)
		{
			VIPRewardListItemController controller = VIPRewardListItemController.Create(i,uiGrid.gameObject);
			rewardItems_.Add(controller);
		}
		uiGrid.Reposition();
	}	
	
	public void OnClose()
	{
		End();
	}
}
