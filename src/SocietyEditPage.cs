/*
 * Queues two page steps: the society controller, then the society edit controller.
 */
using UnityEngine;

public class SocietyEditPage : StepsPage {	
	
	public SocietyEditPage() {
		
		steps.Enqueue(new SystemDelegate.VoidDelegate( delegate() {
			SocietyController.Create();
		}));
		
		steps.Enqueue(new SystemDelegate.VoidDelegate( delegate() {
			SocietyEditController.Create();
		}));
	}
}
