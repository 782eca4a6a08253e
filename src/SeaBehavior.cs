/*
 * Each frame copies the target's rotation and its x and z position while keeping this object's own
 * height.
 */
using UnityEngine;

public class SeaBehavior : MonoBehaviour {
	public Transform targetTr;
	
	public void Update() {
		 
		transform.rotation = targetTr.rotation;
		Vector3 pos = new Vector3(targetTr.position.x, transform.position.y, targetTr.position.z);
		transform.position = pos;
	}
}
