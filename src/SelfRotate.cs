using UnityEngine;

/// <summary>
/// Adds offset to local Euler angles every frame, so speed is per frame, not per second.
/// </summary>
public abstract class SelfRotate : MonoBehaviour {

	public Vector3 offset;
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
		Vector3 pos = transform.localEulerAngles;
		pos.z += offset.z;
		pos.y += offset.y;
		pos.x += offset.x;
		transform.localEulerAngles = pos;
	}
}
