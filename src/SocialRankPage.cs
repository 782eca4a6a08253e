/*
 * Queues two page steps: the sailor illustrated controller, then the sailor rank list controller.
 */
using UnityEngine;

public class SocialRankPage : StepsPage {
	
	public SocialRankPage() {
		
		steps.Enqueue(new SystemDelegate.VoidDelegate( delegate() {
			SailorIllustratedController.Create();
		}));
		
		steps.Enqueue(new SystemDelegate.VoidDelegate( delegate() {
			SailorRankListController.Create();
		}));
		
	}
	
}
