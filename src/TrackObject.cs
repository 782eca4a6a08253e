/*
 * Moves a projectile in a straight line at constant speed toward where the target will be after
 * timeLife seconds, extrapolated from the target's current velocity. StartPlay places it relative
 * to the caster and computes velocity_; Update moves it until timeLife_ runs out. PlayEnd waits
 * for timeLife_ as it stands when called, then destroys the object.
 */
using UnityEngine;
using System.Collections;


public class TrackObject : MonoBehaviour {

	public BattleShipPerformer castObject_;
	public BattleShipPerformer target_;
	public float timeLife_;
	
	public bool isPlaying_;

	private Vector3 targetPos_;
	private Vector3 velocity_;

	// Use this for initialization

	public void StartPlay(BattleShipPerformer castObject,
	                      BattleShipPerformer target,float timeLife)
	{

		castObject_ = castObject;
		target_ = target;
		timeLife_ = timeLife;

		isPlaying_ =true;

		// The object's starting position is treated as an offset from the caster.
		transform.position += castObject_.GetTransform().position;


		targetPos_ = target_.GetTransform().position + target_.GetVelocity() *timeLife_;
		
		
		
		// Flying level: the aim point keeps the projectile's own height.
		targetPos_.y = transform.position.y;
		// For example, 10 units over 2 seconds gives 5 units per second.
		velocity_ = (targetPos_ - transform.position)/timeLife_;
	}

	public IEnumerator PlayEnd()
	{

		if (timeLife_ != 0)
			yield return new WaitForSeconds(timeLife_);
		Destroy(gameObject);
		isPlaying_ =false;
	}

	public bool IsPlaying()
	{
		return isPlaying_;
	}
	void Start () {
	}

	// Update is called once per frame
	void Update () {
		if(isPlaying_)
		{
			transform.position += velocity_* Time.deltaTime ;
			timeLife_ -= Time.deltaTime;
			
			if(timeLife_<0) isPlaying_ =false;
		
		}
	}
}
