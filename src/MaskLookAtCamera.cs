using UnityEngine;

public class MaskLookAtCamera : MonoBehaviour 
{

	public Camera camera;
	
	// Update is called once per frame
	void Update () 
	{
		// Copies the camera's forward vector every frame, so camera must be assigned in the
		// inspector.
		Vector3 rot = camera.transform.forward;
		transform.forward = rot;
	}
}
