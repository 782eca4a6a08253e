/*
 * Stores the chosen tab and queues one step that opens the friend tab controller on that tab.
 */
using UnityEngine;

public class FriendTabPage : StepsPage {
	
	private FriendTabController.TabEnum tabEnum_;
	
	public FriendTabPage(FriendTabController.TabEnum tabEnum)
	{
		tabEnum_ = tabEnum;
		
		steps.Enqueue(new SystemDelegate.VoidDelegate( delegate() {
			FriendTabController.Create(tabEnum_);
		}));		
	}	
}
