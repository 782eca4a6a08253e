/*
 * Turns to face center_ once in Start. After the delay it moves backward along its own forward
 * axis, away from center_, at speed_ units per second.
 */
using UnityEngine;

public class MoveByCenter : DelayBehavior {

    public Transform center_;
    public float speed_ = 10.0f;

    public override void UpdateEffect()
    {
        if (center_ == null)
        {
            return;
        }
        transform.Translate(Vector3.forward * Time.deltaTime * (-speed_));
    }

	// Use this for initialization
	void Start () {
        if (center_ == null)
        {
            Debug.LogWarning("null move center");
            return;
        }

        transform.LookAt(center_);
	}
}
