/*
 * Queues two page steps in order: the society controller, then the devote rank controller.
 */
using UnityEngine;

public class DevoteRankPage : StepsPage {
	
	public DevoteRankPage() {
		steps.Enqueue(new SystemDelegate.VoidDelegate( delegate() {
			SocietyController.Create();
		}));
		
		steps.Enqueue(new SystemDelegate.VoidDelegate( delegate() {
			SocietyDevoteRankController.Create();
		}));
	}	
}
