/*
 * Queues two page steps in order: create the arena controller, then the rank list controller.
 */
using UnityEngine;

public class ArenaRankPage : StepsPage {	
	
	public ArenaRankPage() {	
		
		steps.Enqueue(new SystemDelegate.VoidDelegate( delegate() {
			ArenaController.Create();
		}));
		
		steps.Enqueue(new SystemDelegate.VoidDelegate( delegate() {
			RankListController.Create();
		}));
	}
}
