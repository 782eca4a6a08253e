/*
 * Start turns each listed transform to face this object. After the delay each one is pushed back
 * along its own forward axis, away from this object, at a shared speed that grows by addSpeed_ per
 * second.
 */
using UnityEngine;

public class Repel : DelayBehavior {

    public Transform[] repelTransForms_;
    public float repelSpeed_;
    public float addSpeed_;

    public override void UpdateEffect()
    {
        for (int i = 0 ; i < repelTransForms_.Length ; i ++)
        {
            repelTransForms_[i].Translate(Vector3.forward * (-repelSpeed_) * Time.deltaTime);
        }
        repelSpeed_ += addSpeed_ * Time.deltaTime;
    }
	void Start () {
        for (int i = 0; i < repelTransForms_.Length; i++)
        {
            repelTransForms_[i].LookAt(transform);
        }
	}
}
