/*
 * Queues a single page step that opens the society controller.
 */
using UnityEngine;

public class SocietyPage : StepsPage {		
	
	public SocietyPage () {
		
		steps.Enqueue(new SystemDelegate.VoidDelegate( delegate() {
			SocietyController.Create();
		}));
	}
}
