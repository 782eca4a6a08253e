/*
 * Queues two page steps: create the arena controller, then build its info list in that
 * controller's panel.
 */
using UnityEngine;

public class ArenaInfoPage : StepsPage {
	private ArenaController controller_;
	
	public ArenaInfoPage() {	
		
		steps.Enqueue(new SystemDelegate.VoidDelegate( delegate() {
			controller_ = ArenaController.Create();
		}));
		
		// Reads controller_, which the first step sets.
		steps.Enqueue(new SystemDelegate.VoidDelegate( delegate() {
			ArenaInfoListUI.CreateListUI(controller_.preArenaInfoPanel_);
		}));
	}
}
