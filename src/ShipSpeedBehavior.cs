/*
 * Changes the ship's expected speed when it enters trigger colliders, once a route has begun. The
 * route follower's InitRoute sends AssignStartCheck, which sets isStart_; until then every trigger
 * is ignored. New speeds go out through SendMessage to any SetShipExpectSpeed method on the same
 * object.
 */
using UnityEngine;
using System;

public class ShipSpeedBehavior : MonoBehaviour {

	private const string TAG_SHIPSPEED = "ship_speed";
	private const string NAME_BACK = "Back";
	private const string NAME_MIDDLE = "Middle";
	private const string NAME_FORWARD = "Forward";

	public int maxExpectSpeed = 45;
	public int averageExpectSpeed = 32;
	public int minExpectSpeed = 25;
	private bool isStart_ = false;


	
	// Use this for initialization
	public void Start () {
		
	}
	
	// Update is called once per frame
	public void Update () {
	}
	
	public void AssignStartCheck()
	{
		isStart_ = true;
	}

	public void OnTriggerEnter (Collider collision) {
		if(!isStart_)
			return;
		TriggerHandle (collision);
		if(collision.transform.name ==NAME_MIDDLE ){
			if(UnityEngine.Random.value >0.3f){
				// A Middle collider needs no tag; with a 70% chance it picks max minus 5..14 or
				// min plus 5..9 (int Range excludes its max), for example 45 − 10 = 35.
				int speed = UnityEngine.Random.value >0.5f? maxExpectSpeed - UnityEngine.Random.Range(5,15):minExpectSpeed + UnityEngine.Random.Range(5,10);
				gameObject.SendMessage ("SetShipExpectSpeed", speed, SendMessageOptions.DontRequireReceiver);
			}
			
		} 
	}

	void TriggerHandle (Collider collision)
	{
		// Only tagged colliders count here: Back raises the expected speed to the maximum, Forward
		// lowers it to the minimum.
		if (collision.gameObject.CompareTag (TAG_SHIPSPEED)) {
			if(collision.transform.name == NAME_BACK) {
				gameObject.SendMessage ("SetShipExpectSpeed", maxExpectSpeed, SendMessageOptions.DontRequireReceiver);                                     
		}
			else if(collision.transform.name  == NAME_FORWARD) {
				gameObject.SendMessage ("SetShipExpectSpeed", minExpectSpeed, SendMessageOptions.DontRequireReceiver);                                     
		}
		}
	}
	

}
