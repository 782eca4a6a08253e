/*
 * Base for delayed effects: Update counts delayTime_ down each frame, and once it drops below zero
 * UpdateEffect runs on every later frame.
 */
using UnityEngine;

public class DelayBehavior : MonoBehaviour {

    public float delayTime_ = 0;
    private bool isActive_ ;

    public bool IsActive()
    {
        return isActive_;
    }

    public virtual void UpdateEffect()
    {
        
    }

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {

        if (IsActive())
        {
            UpdateEffect();
        }
        else
        {
            delayTime_ -= Time.deltaTime;
            if (delayTime_ < 0)
            {
                isActive_ = true;
            }
        }
	}
}
