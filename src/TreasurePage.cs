/*
 * Queues two named steps: open the map controller, then the treasure controller, which is given
 * that map controller.
 */
using UnityEngine;

public class TreasurePage : StepsPage {
	private MapController controller_;
	
	public TreasurePage() {
		steps.Enqueue(new SystemDelegate.VoidDelegate(OpenMapPage));
		steps.Enqueue(new SystemDelegate.VoidDelegate(OpenTreasurePage));
	}
	
	public void OpenMapPage() {
		 controller_ = MapController.Create();
	}
	
	public void OpenTreasurePage() {
		TreasureController.Create(controller_);
	}
}
