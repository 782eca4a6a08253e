/*
 * Counts a lifetime down by frame time and destroys the GameObject once it drops below zero;
 * SetLifeTime replaces the value Awake copied from lifeTime_.
 */
using UnityEngine;

public class AutoDestroy : MonoBehaviour 
{
	public float lifeTime_ = 3.0f;
    float life_;

	void Awake () 
	{
        life_ = lifeTime_;
	}

    public void SetLifeTime(float lifeTime)
    {
        life_ = lifeTime;
    }

	// Update is called once per frame
	void Update () 
	{
        life_ -= Time.deltaTime;
        if(life_ < 0.0f)
        {
            Destroy(gameObject);
        }
	}
}
