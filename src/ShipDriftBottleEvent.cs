/*
 * A clickable drift bottle on the ship. A click opens the player's own social tab, or the friend
 * social tab while peeping at a friend; outside peep mode, Update pauses the animation and hides
 * the particle while no tribute remains.
 */
using UnityEngine;

public class ShipDriftBottleEvent : MonoBehaviour 
{
	public BJHaltAnimation anim;
	public GameObject particle;
	
	public void Start () 
	{
	
	}

	public void OnClickEvent()
	{	
		if (!FriendManager.GetInstance().IsFriendPeepMode())
		{
			MySocialTabController.Create(false);
		}
		else
		{
			FriendSocialTabController.Create();
		}
	}
	
	public void Update () 
	{	
		if (!FriendManager.GetInstance().IsFriendPeepMode())
		{
			anim.isStop = FriendManager.GetInstance().GetTributeCount() <= 0;
			
			bool stateVisible = FriendManager.GetInstance().GetTributeCount() > 0 ? true : false;
		    particle.SetActive(stateVisible);
		}
	}
}
