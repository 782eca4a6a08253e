using UnityEngine;

public class EnableWithCamera : MonoBehaviour
{
    private Camera camera_;
    public float near = 50.0f;
    public float far = 500.0f;

	// Use this for initialization
	void Start ()
    {
        camera_ = Camera.current;
	}
	
	// Update is called once per frame
	void Update ()
    {
        // Uses Camera.current when a camera is rendering, else the main camera, every frame; not
        // the camera cached in Start.
        Camera cam = Camera.current != null ? Camera.current : Camera.main;
        if (cam == null)
        {
            return;
        }
        float distance = Vector3.Distance(transform.position, cam.transform.position);
        bool isRender = true;
        // Visible only when the distance is more than near and at most far; at exactly near it is
        // hidden.
        if (distance <= near || distance > far)
        {
            isRender = false;
        }
        SetRender(transform, isRender);
	}

    private void SetRender(Transform parent, bool is_render)
    {
        if (parent.renderer != null)
        {
            // Stops at the first renderer already in the wanted state and skips its children; this
            // assumes a whole subtree always switches together.
            if (parent.renderer.enabled == is_render)
            {
                return;
            }
            parent.renderer.enabled = is_render;
        }

		for (int i = 0; i < parent.childCount; i++)
		{
			Transform child = parent.GetChild(i);
			SetRender(child, is_render);
		}
    }
}
