/*
 * Moves a ship along a route of points at a fixed height, reports its velocity and can swap its
 * visible model. InitRoute builds the path and leaves the object paused with no start time;
 * movement needs both StartBattle and SetPause(false). Each unpaused frame advances distance_
 * along normalizedPath_, eases position toward the sampled point and, if isNeedRot is set,
 * rotation too. Once per UPDATE_INTERVAL seconds it refreshes curVelocity_ for GetVelocity.
 * ReplaceShip reparents a new model into the container taken from shipModel's parent, reusing the
 * stored local pose.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class TraceShip : MonoBehaviour {
	public Transform shipModel;
	public float expectedSpeed_;
	public float expectedAcceleration_;
	public bool isNeedRot = false;
	private Vector2 offset_;
	private Vector3 targetPos_;
	private Quaternion targetRot_;
	/// <summary>
	/// −1 marks that no frame has moved yet, so the first moving frame starts at full speed rather
	/// than accelerating from zero.
	/// </summary>
	private float speed_=-1;
	private float distance_;
	private SplineV originalPath_;
	private SplineV normalizedPath_;

	private float startTime_ = -1;

	private Vector3 lastCheckPos_;
	private Vector3 curVelocity_;

	private float timeLeft_;
	private bool isPause_;
	private static float SPLINESCALERATE_ = 20.0f;
	/// <summary>
	/// Seconds between velocity samples.
	/// </summary>
	private const int UPDATE_INTERVAL = 1;

	private Vector3 shipModelPos_;
	private Quaternion shipModelRot_;
	private Vector3 shipModelScale_;

	/// <summary>
	/// Captured in InitNow; AddPoint reads it, so points get this height only if Start or
	/// ReplaceShip ran before InitRoute, otherwise the default 0.
	/// </summary>
	private float originShipY_;

	private GameObject shipContainer_;

	/// <summary>
	/// Ensures a boss model's pose is captured only once.
	/// </summary>
	private bool isInit_;
	/// <summary>
	/// Scales both the speed cap and the acceleration.
	/// </summary>
	const float SPEED_RATE = 0.03f; //调速

	public void InitRoute(List<Vector3> points)
	{
		targetPos_ = transform.position;
		targetRot_ = transform.rotation;
		
		offset_.x =UnityEngine.Random.Range(0.0f,10.0f);
		offset_.y=UnityEngine.Random.Range(0.0f,10.0f);
		originalPath_ = new SplineV();
		normalizedPath_ = new SplineV();
		
		gameObject.SendMessage ("AssignStartCheck", null, SendMessageOptions.DontRequireReceiver);
		for (int i = 0; i < points.Count; i++)
		{
			Vector3 p = points[i];
			AddPoint(p);
		}
		RebuildPath();
		
		startTime_ =-1;
		// Update returns early while paused, so a fresh route stays still until SetPause(false).
		isPause_ = true;
		transform.position = points [0];
		// Velocity sampling restarts from the route's first point.
		lastCheckPos_ = transform.position;
		distance_ = 0;
		// Restores the sentinel so the next start again begins at full speed.
		speed_ = -1;
	}

	public void SetShipExpectSpeed(int speed)
	{
		expectedSpeed_ = speed;
	}

	public void StartBattle(){
		startTime_ =Time.time;
	}

	public void ReplaceShip(ShipBehaviour shipController,bool isDestroy = false)
	{
		// ReplaceShip can run before Start, so the container and pose are captured here if needed.
		if (shipContainer_ == null)
		    InitNow();

        Debug.Log("ship model id " + shipController.transform.localPosition);
        Debug.Log("ship model is " + shipContainer_);

		// The first boss model's own local pose replaces the stored one, and later replacements
		// reuse it.
		SetBossPos (shipController);
		shipController.transform.parent = shipContainer_.transform;
		shipController.transform.localPosition = shipModelPos_;
		shipController.transform.localRotation = shipModelRot_;
		shipController.transform.localScale = shipModelScale_;

        Debug.Log("ship model pos " + shipController.transform.localPosition);

		// The new model takes the old model's name.
		shipController.transform.name = shipModel.gameObject.name;
		
		if (isDestroy)
		{
			shipModel.gameObject.SetActive(false);
			// Removed immediately, not at frame end; shipModel then refers to the new model.
			DestroyImmediate(shipModel.gameObject);
						
		}
		shipModel = shipController.transform;
	}
    public void Start()
    {
        if (shipContainer_ == null)
            InitNow();
    }
	private void InitNow()
	{
		// shipModel must have a parent, which becomes the container for every replacement.
		shipContainer_ = shipModel.parent.gameObject;
		shipModelPos_ = shipModel.localPosition;
		shipModelRot_ = shipModel.localRotation;
		shipModelScale_ = shipModel.localScale;
		originShipY_ = transform.localPosition.y;
	}


	private void SetBossPos (ShipBehaviour shipController) {
		if (shipController.IsBoss() && !isInit_) {
			shipModelPos_ = shipController.transform.localPosition;
			shipModelRot_ = shipController.transform.localRotation;
			shipModelScale_ = shipController.transform.localScale;
			isInit_ = true;
		}
	}

	private void AddPoint(Vector3 point)
	{
		point.y = originShipY_;
		if (originalPath_.isValid)
		{
			// Key time grows by segment length divided by 20, so a 10-unit segment adds 0.5.
			originalPath_.AddKey(originalPath_.endTime + (point - originalPath_.end).magnitude/SPLINESCALERATE_, point);
		}
		else
		{
			originalPath_.AddKey(0.0f, point);
		}
	}
	
	private void RebuildPath()
	{
		float length =originalPath_.CalMagnitude();
		int averageLength = Mathf.RoundToInt(length);
		normalizedPath_  = SplineV.Normalize(originalPath_, averageLength , SPLINESCALERATE_);
		length = normalizedPath_.GetMagnitude();
	}
	
	public Vector3 GetVelocity()
	{
		return curVelocity_;
	}
	public void SetPause(bool isPause)
	{
		isPause_ = isPause;
	}

	// Update is called once per frame
	public void Update () {
		
		if(isPause_)
			return;
		DateTime startUpdateTime =DateTime.Now;
		
		//设置船只行进相关参数
		if (startTime_ != -1)
		{
			// For example, an expected speed of 32 gives 32 × 0.03 × 0.1 = 0.096 units per second.
			float maxSpeed = expectedSpeed_*SPEED_RATE*0.1f;

			if(speed_ == -1)
				speed_ = maxSpeed;

			float acc = 0.05f * expectedAcceleration_ * SPEED_RATE * Time.deltaTime;
			speed_ = Mathf.Min(speed_ + acc, maxSpeed);
			distance_ += speed_ * Time.deltaTime;
			float totalLength = (float)normalizedPath_.GetMagnitude();
			// Fraction of the path covered, clamped to 0..1 so overshoot samples the end.
			float timeScale = Mathf.Clamp01(distance_ / totalLength);

			float key = Interpolation.Linear(0.0f, totalLength, timeScale);
			targetPos_ = normalizedPath_.Sample(key,SplineV.SampleType.Discrete);
			// A point one key ahead gives the heading.
			Vector3 tempTargetPos =   normalizedPath_.Sample(key+1.0f,SplineV.SampleType.Discrete);
			
			if(key>=normalizedPath_.endTime)
			{
				// Resetting distance makes the route loop.
				distance_=0;
			}
			Vector3 targetRotDirection = tempTargetPos - transform.position;

			if( targetRotDirection.magnitude >0.01f) {
				targetRot_ = Quaternion.LookRotation(targetRotDirection);
			}

			Vector3 currentPos = transform.position ;
			// Lerp factor scaled by frame time: at 60 fps about 0.083 of the remaining gap per
			// frame.
			timeScale =  Time.deltaTime *5.0f;

			transform.position = Vector3.Lerp( transform.position ,targetPos_,timeScale);
			Vector3 newPos = transform.localPosition;
			// Local height is pinned after the lerp, so the route's y never lifts or sinks the
			// ship.
			newPos.y = originShipY_;
			transform.localPosition = newPos;
			if (isNeedRot) {
				float rotspeedRate = Time.deltaTime * 5.0f;
				transform.rotation = Quaternion.Slerp(transform.rotation, targetRot_, rotspeedRate);
			}
		}

        
		// Runs while unpaused even before StartBattle; timeLeft_ starts at 0, so the first
		// unpaused frame samples at once.
		timeLeft_ -= Time.deltaTime;
		
		
		if (timeLeft_ <= 0.0f)
		{
			curVelocity_ = transform.position - lastCheckPos_;
			// Displacement over the interval becomes units per second; with an interval of 1, a
			// 0.1-unit move gives 0.1.
			curVelocity_ /= UPDATE_INTERVAL;
			lastCheckPos_ = transform.position;
			timeLeft_ = UPDATE_INTERVAL;
		}
		
		startUpdateTime =DateTime.Now;
		
	}
}
