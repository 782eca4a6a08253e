/*
 * Queues three steps that rebuild the rob UI in order: open the rob tab, open the rob panel on it,
 * then open the log list on the saved tab at final depth -200. The later steps use tabController_,
 * which only the first step sets, so the queue order must stay as it is.
 */
using UnityEngine;

public class RobInfoStepsPage : StepsPage {
	private static float finalDepth = -200;
	
	private RobTabController tabController_;
	private RobLogType infoType_;
	
	public RobInfoStepsPage( RobLogType infoType ) : base(){
		infoType_ = infoType;
		
		steps.Enqueue( new SystemDelegate.VoidDelegate( OpenRobTab ) );
		steps.Enqueue( new SystemDelegate.VoidDelegate( OpenRobPanel ) );
		steps.Enqueue( new SystemDelegate.VoidDelegate( OpenRobInfo ) );
	}
	
	private void OpenRobTab(){
		tabController_ = RobTabController.Create();
	}
	
	private void OpenRobPanel(){
		RobController.Create( tabController_ );
	}
	
	private void OpenRobInfo(){
		RobInfoListController robInfoController = 
			RobInfoListController.Create( tabController_.preRobInfoItem, infoType_ );
		robInfoController.SetFinalDepth( RobInfoStepsPage.finalDepth );
	}
}
