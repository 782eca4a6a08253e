/*
 * Queues one page step that opens the social tab controller with the flag set to true.
 */
using UnityEngine;

public class FriendSocialPage : StepsPage {	
	
	public FriendSocialPage()
	{
		steps.Enqueue(new SystemDelegate.VoidDelegate(OpenSocical));
	}
	
	public void OpenSocical() {
		MySocialTabController.Create(true);
	}
}
