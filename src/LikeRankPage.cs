/*
 * Queues two page steps: the user info view, then the like rank list at the second-top UI layer
 * depth.
 */
using UnityEngine;

public class LikeRankPage : StepsPage {
	
	public LikeRankPage() {	
		steps.Enqueue(new SystemDelegate.VoidDelegate( delegate() {
			UserInfoController.Create();
		}));
			
		steps.Enqueue(new SystemDelegate.VoidDelegate( delegate() {
			LikeRankListController listControl = LikeRankListController.Create();
			listControl.SetFinalDepth(UIManager.SECOND_TOP_LAYER_Z);
		}));
	}	
}
