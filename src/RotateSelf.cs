/*
 * After the delay, spins about the up axis at a rate that grows by addSpeed_ per second.
 */
using UnityEngine;

public class RotateSelf : DelayBehavior {

    public float rotateSpeed_ = 10.0f;
    public float addSpeed_ ;
    
    public override void UpdateEffect()
    {
        transform.RotateAround(Vector3.up, Time.deltaTime * rotateSpeed_);
        rotateSpeed_ += addSpeed_ * Time.deltaTime;
    }
}
