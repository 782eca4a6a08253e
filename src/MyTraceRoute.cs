/*
 * Moves this object along a route built from a list of points, easing its position and rotation
 * each frame toward a moving target with a small sinusoidal sway on top. InitRoute must run first:
 * it keys originalPath_ by distance between points, rebuilds normalizedPath_ from it and sets the
 * start two seconds ahead. Update then grows distance_ at a speed capped by expectedSpeed_,
 * samples normalizedPath_ at that distance and wraps back to the start at the end.
 * SetShipExpectSpeed, which other components reach through SendMessage, changes that cap while the
 * object moves.
 */
using UnityEngine;
using System.Collections.Generic;

public class MyTraceRoute : MonoBehaviour {


	public float expectedSpeed_;
	public float expectedAcceleration_;
	/// <summary>
	/// Random phase per axis, so objects started together do not sway in step.
	/// </summary>
	private Vector2 offset_;
	private Vector3 targetPos_;
	private Quaternion targetRot_;
	private float speed_;
	private float distance_;
	private SplineV originalPath_;
	private SplineV normalizedPath_;
	private float startTime_ = -1;
	private static float SPLINESCALERATE_ = 20.0f;



	public void InitRoute(List<Vector3> points)
	{
		targetPos_ = transform.position;
		targetRot_ = transform.rotation;

		offset_.x =Random.Range(0.0f,10.0f);
		offset_.y=Random.Range(0.0f,10.0f);
		originalPath_ = new SplineV();
		normalizedPath_ = new SplineV();

		// Any component on this object with an AssignStartCheck method is told the route has
		// begun; DontRequireReceiver avoids an error when none exists.
		gameObject.SendMessage ("AssignStartCheck", null, SendMessageOptions.DontRequireReceiver);
  		for (int i = 0; i < points.Count; i++)
		{
			Vector3 p = points[i];
			AddPoint(p);
		}
		RebuildPath();
		// Update keeps speed and distance at zero until this moment passes, so the object holds at
		// the start for two seconds.
		startTime_ = Time.time+2.0f;
		// points must hold at least one element, since index 0 is read here.
		transform.position = points [0];
	}

	public void SetShipExpectSpeed(int speed)
	{
		expectedSpeed_ = speed;
	}



	private void AddPoint(Vector3 point)
	{
		point.y = 0.05f;
		if (originalPath_.isValid)
		{
			// Key time grows by segment length divided by the scale rate, so a 40-unit segment
			// adds 2.0 to the previous endTime.
			originalPath_.AddKey(originalPath_.endTime + (point - originalPath_.end).magnitude/SPLINESCALERATE_, point);
		}
		else
		{
			originalPath_.AddKey(0.0f, point);
		}

	}

	private void RebuildPath()
	{
		float length =originalPath_.GetMagnitude();
		// The path length, rounded to an int, is passed to Normalize together with the same scale
		// rate used for keying.
		int averageLength = Mathf.RoundToInt(length);
		normalizedPath_  = SplineV.Normalize(originalPath_, averageLength , SPLINESCALERATE_);
		length = normalizedPath_.GetMagnitude();
	}


	// Use this for initialization
	void Start () {
	
	}

	// Update is called once per frame
	void Update () {

		// Euler angles in degrees: about ±0.75 on x and ±1.5 on z, at different frequencies, so
		// the sway never repeats in a short cycle.
		Vector3 shake = new Vector3 (Mathf.Sin(offset_.x + Time.time * 0.7326f) * 0.75f, 0.0f, Mathf.Sin(offset_.y + Time.time * 1.2265f) * 1.5f);
		Quaternion shakeRot = Quaternion.Euler(shake);
		
		float timeScale= 0.0f;
		//设置船只行进相关参数
		if (startTime_ != -1 && startTime_ < Time.time )
		{
			
			// For example, an expected speed of 32 gives a cap of 3.2 units per second.
			float maxSpeed = expectedSpeed_*0.1f;

			float acc = 0.05f * expectedAcceleration_ * Time.deltaTime;
			speed_ = Mathf.Min(speed_ + acc, maxSpeed);
			distance_ += speed_ * Time.deltaTime;
			float totalLength = (float)normalizedPath_.GetMagnitude();
			// Fraction of the path covered, clamped to 0..1, so overshoot samples the end rather
			// than beyond it.
			timeScale = Mathf.Clamp01(distance_ / totalLength);
			
			float key = Interpolation.Linear(0.0f, totalLength, timeScale);
			targetPos_ = normalizedPath_.Sample(key,SplineV.SampleType.Discrete);
			// A point one key ahead gives the heading the object should face.
			Vector3 tempTargetPos =   normalizedPath_.Sample(key+1.0f,SplineV.SampleType.Discrete);

			Debug.Log (key+" the route is finished "+normalizedPath_.endTime);
			if(key>=normalizedPath_.endTime){

				// Resetting distance makes the route loop from its first point.
				distance_=0;
			}
			Vector3 targetRotDirection = tempTargetPos - transform.position;
			// Skips LookRotation when the heading is too short to give a stable direction.
			if( targetRotDirection.magnitude >0.01f)
				targetRot_ = Quaternion.LookRotation(targetRotDirection);
		}
		else
		{
			speed_ =0.0f;
			distance_ = 0.0f;
		}

		// Reused as a frame-rate-scaled lerp factor: at 60 fps, 5 × 1/60 ≈ 0.083 of the remaining
		// gap per frame.
		timeScale =  Time.deltaTime *5.0f;
		transform.position = Vector3.Lerp( transform.position ,targetPos_,timeScale);
		float rotspeedRate =  Time.deltaTime *5.0f;
		// The sway is applied even before the start time, while position holds.
		transform.rotation = Quaternion.Slerp(transform.rotation, shakeRot * targetRot_, rotspeedRate);
		
	}
}
