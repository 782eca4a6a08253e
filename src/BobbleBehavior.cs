/*
 * Rocks an object each frame by adding a sine offset on each axis to its starting local rotation.
 * offset_ holds each axis's frequency and Amplitude_ its peak angle in degrees.
 */
using UnityEngine;

public class BobbleBehavior : MonoBehaviour
{
	public Vector3 offset_;
	public Vector3 Amplitude_;
	private Vector3 startAngle_;
	
	void Start () 
	{
		startAngle_ = transform.localEulerAngles;	
	}
	
	void Update()
	{
		// For example, offset_.x 2 and Amplitude_.x 5 swing x by ±5 degrees with a period of π
		// seconds.
		transform.localEulerAngles = startAngle_ +
			 new Vector3(Mathf.Sin(offset_.x * Time.time) * Amplitude_.x,
			 			 Mathf.Sin(offset_.y * Time.time) * Amplitude_.y,
						 Mathf.Sin(offset_.z * Time.time) * Amplitude_.z);
	}
}
