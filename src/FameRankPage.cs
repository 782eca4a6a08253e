/*
 * Queues two page steps: the user info view, then the fame rank list at the second-top UI layer
 * depth.
 */
using UnityEngine;

public class FameRankPage : StepsPage {
	
	public FameRankPage() {	
		steps.Enqueue(new SystemDelegate.VoidDelegate( delegate() {
			UserInfoController.Create();
		}));
				
		steps.Enqueue(new SystemDelegate.VoidDelegate( delegate() {
			FameRankListController listControl = FameRankListController.Create();
			listControl.SetFinalDepth(UIManager.SECOND_TOP_LAYER_Z);
		}));
	}	
}
