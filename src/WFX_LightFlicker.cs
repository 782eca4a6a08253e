/*
 * Toggles the required Light on and off in an endless coroutine, holding each state for at least
 * time seconds of summed frame deltas.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

[RequireComponent (typeof(Light))]
public class WFX_LightFlicker : MonoBehaviour 
{
    private float timer = 0;
    public float time = 0.05f;

	void Start()
	{
		// Initialize timer
		timer = time;
		
		// Start coroutine
		StartCoroutine("Flicker");
	}
	
	
	IEnumerator Flicker()
	{
		while(true)
		{
			// Flip light
			light.enabled = !light.enabled;
			
			// Set countdown timer
            do
            {
    	        timer -= Time.deltaTime;
                yield return null;
            }while(timer > 0);
			// Resetting here drops any overshoot, and the do-while holds each state for at least
			// one frame even when time is 0 or less.
			timer = time;
		}
	}
}
