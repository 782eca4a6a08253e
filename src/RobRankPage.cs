/*
 * Queues two page steps: the rob tab controller, then a rank list built from its preRankList at
 * depth -200.
 */
using UnityEngine;

public class RobRankPage : StepsPage {
	private RobTabController tabController_;
	
	public RobRankPage() {	
		steps.Enqueue(new SystemDelegate.VoidDelegate( delegate() {
			tabController_ = RobTabController.Create();
		}));
		// Needs tabController_ from the first step.
		steps.Enqueue(new SystemDelegate.VoidDelegate( delegate() {
			RobRankListController robRankListControl = RobRankListController.CreateRobRankList(tabController_.preRankList);
			robRankListControl.SetFinalDepth(-200);
		}));
	}
}
