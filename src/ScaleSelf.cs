/*
 * After the delay, scales each axis by 1 + scaleVector_*deltaTime every frame, e.g. 1.02 at 1 and
 * 0.02 s. dragVector_ wears scaleVector_ down, and growth stops once any world-scale axis passes
 * MAX_SCALE.
 */
using UnityEngine;

public class ScaleSelf : DelayBehavior {

    public Vector3 scaleVector_ = Vector3.zero;
    public Vector3 dragVector_ = Vector3.zero;
    public static float MAX_SCALE = 10000f;
    public override void UpdateEffect()
    { 
        if (transform.lossyScale.x > MAX_SCALE || transform.lossyScale.y > MAX_SCALE || transform.lossyScale.z > MAX_SCALE)
        {
            return;
        }

        Vector3 vec = scaleVector_ * Time.deltaTime ;
        vec.x++;
        vec.y++;
        vec.z++;
        transform.localScale = Vector3.Scale(transform.localScale, vec);
        scaleVector_ -= dragVector_ * Time.deltaTime;
    }
}
